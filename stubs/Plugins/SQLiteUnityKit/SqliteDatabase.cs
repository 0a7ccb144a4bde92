// Stand-in for SqliteDatabase of SQLiteUnityKit (not shipped with the scripts; the real one calls the
// native sqlite3 library): the database file dbName in Application.persistentDataPath, copied there
// first from Application.streamingAssetsPath when it ships there. The work is done by
// Microsoft.Data.Sqlite; results come back as the project's DataTable and failures as its
// SqliteException (src/DataTable.cs).
using System;
using System.IO;
using UnityEngine;

public class SqliteDatabase
{
    readonly string m_Path;

    public SqliteDatabase(string dbName)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        m_Path = Path.Combine(Application.persistentDataPath, dbName);
        string shipped = Path.Combine(Application.streamingAssetsPath, dbName);
        if (!File.Exists(m_Path) && File.Exists(shipped))
        {
            File.Copy(shipped, m_Path);
        }
    }

    /// <summary>
    /// Runs query and returns its columns and rows: integer values as int, real as double, text as
    /// string, blob as byte[], NULL as null.
    /// </summary>
    public DataTable ExecuteQuery(string query)
    {
        return Run(query, command =>
        {
            DataTable table = new DataTable();
            using (Microsoft.Data.Sqlite.SqliteDataReader reader = command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    table.Columns.Add(reader.GetName(i));
                }
                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    for (int i = 0; i < values.Length; i++)
                    {
                        object value = reader.GetValue(i);
                        // sqlite3_column_int keeps the low 32 bits, as the native kit reads integers.
                        values[i] = value is DBNull ? null : value is long ? unchecked((int)(long)value) : value;
                    }
                    table.AddRow(values);
                }
            }
            return table;
        });
    }

    public void ExecuteNonQuery(string query)
    {
        Run(query, command => command.ExecuteNonQuery());
    }

    T Run<T>(string query, Func<Microsoft.Data.Sqlite.SqliteCommand, T> work)
    {
        Microsoft.Data.Sqlite.SqliteConnectionStringBuilder source = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder();
        source.DataSource = m_Path;
        // No pooling: the file is closed after each call, as the native kit closes it.
        source.Pooling = false;
        try
        {
            using (Microsoft.Data.Sqlite.SqliteConnection connection = new Microsoft.Data.Sqlite.SqliteConnection(source.ToString()))
            {
                connection.Open();
                using (Microsoft.Data.Sqlite.SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = query;
                    return work(command);
                }
            }
        }
        catch (Microsoft.Data.Sqlite.SqliteException e)
        {
            throw new SqliteException(e.Message);
        }
    }
}
