/*
 * Holds tabular data as an ordered list of column names plus a list of rows, where each row is a
 * dictionary keyed by column name. AddRow pairs incoming values with columns by position, and a
 * row's indexer gives null for an absent column instead of throwing. SqliteException only carries
 * a message.
 */
using System;
using System.Collections.Generic;

public class DataRow : Dictionary<string, object> {

    public DataRow() {
    }

    /// <summary>
    /// Because this indexer hides the Dictionary one with new, it applies only when the row is
    /// typed as DataRow; through a Dictionary reference, reading a missing key still throws.
    /// Setting an absent column adds it.
    /// </summary>
    new public object this[string column] {
        get {
            if (this.ContainsKey(column)) {
                return base[column];
            }
            else {
                return null;
            }
        }
        set {
            if (this.ContainsKey(column)) {
                base[column] = value;
            }
            else {
                Add(column, value);
            }
        }
    }
}

public class DataTable {
    public List<string> Columns { get; set; }
    public List<DataRow> Rows { get; set; }

    public DataTable() {
        Columns = new List<string>();
        Rows = new List<DataRow>();
    }

    public DataRow this[int row] {
        get { return Rows[row]; }
    }

    public void AddRow(object[] values) {
        // Values map by index, so for Columns ["id","name"] the input {1,"a"} gives id=1 and
        // name="a". Any length mismatch throws before a row is built.
        if (values.Length != Columns.Count)
            throw new IndexOutOfRangeException("The number of values in the row must match the number of column");
        var dataRow = new DataRow();
        for (int i = 0; i < values.Length; i++)
            dataRow[Columns[i]] = values[i];
        Rows.Add(dataRow);
    }
}


public class SqliteException : Exception {
    public SqliteException(string message)
        : base(message) {
    }
}
