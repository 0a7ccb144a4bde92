/*
 * Answers scoring lookups for pairs of people from two-dimensional tables held in Util.DBUtil. The
 * public getters turn the caller's one-based row and column numbers into zero-based array indices.
 * Blood-type and sex lookups index the same way with the enums' integer values, so those values
 * are expected to start at 1; a value of 0 would index -1 and throw. The marriage lookups instead
 * scan mariageTable row by row, parsing its text cells to match a marriage number and a love
 * number. A separate set of private helpers reads single rows from the SQLite file by id, creating
 * a new SqliteDatabase for each query.
 */
using System;
using System.Data;
using UnityEngine;

namespace WELROFEN.Data
{
    public static class DBManager
    {
        /// <summary>
        /// File name passed to SqliteDatabase by every direct query below.
        /// </summary>
        private const string databaseName = "japanese.db";

        //--------------------------------
        //  DBTableName
        //--------------------------------
        private const string loveRateTableName = "LoveRate";
        private const string BloodLoveRateTableName = "BloodLoveRate";
        private const string kabblahTableName = "Kabblah";
        private const string loveCommentTableName = "LoveComment";
        private const string loveHelpTableName = "LoveHelp";
        private const string enthusiasmTableName = "Enthusiasm";
        private const string bloodEnthusiasmTableName = "BloodEnthusiasm";
        private const string sexEnthusiasmTableName = "SexEnthusiasm";
        private const string leadingPowerTableName = "LeadingPower";
        private const string bloodLeadingPowerTableName = "BloodLeadingPower";
        private const string sexLeadingPowerTableName = "SexLeadingPower";
        private const string takeControlOfSexTableName = "TakeControlOfSex";
        private const string bloodTakeControlOfSexTableName = "BloodTakeControlOfSex";
        private const string sexTakeControlOfSexTableName = "SexTakeControlOfSex";

        private const string maturityTableName = "Maturity";
        private const string troubleWindTableName = "TroubleWind";

        //--------------------------------
        //  BD操作
        //--------------------------------
        private static int GetIntegerFromDatabase(int row, int column, string tableName)
        {
            DataRow dr = GetDataRowFromDatabase(row, tableName);
            // The column number is used as a column name, so column 3 reads the column literally
            // named "3"; the cell must hold a boxed int or the cast throws InvalidCastException.
            return (int)dr[column.ToString()];
        }

        private static string GetStringFromDatabase(int row, int column, string tableName)
        {
            DataRow dr = GetDataRowFromDatabase(row, tableName);
            // Same column-name lookup as above; the cell must already be a string or the cast
            // throws.
            return (string)dr[column.ToString()];
        }

        private static DataRow GetDataRowFromDatabase(int row, string tableName)
        {
            SqliteDatabase _sqlDB = new SqliteDatabase(databaseName);
            // Selects the row whose id equals the row number, e.g. table LoveRate with row 4
            // becomes select * from LoveRate where id = 4.
            String sql = "select * from {0} where id = {1}";
            String query = string.Format(sql, tableName, row);
            DataTable dataTable = _sqlDB.ExecuteQuery(query);
            // Only the first matching row is returned; if no row has that id, Rows[0] throws
            // IndexOutOfRangeException.
            return dataTable.Rows[0];
        }

        //血液型
        private static DataRow GetDataRowFromBloodTypeDatabase(DataDefine.BloodType ownBloodType, string tableName)
        {
            SqliteDatabase _sqlDB = new SqliteDatabase(databaseName);
            String sql = "select * from {0} where id = {1}";
            // The own blood type's integer value is the row id, so each blood type has its own row
            // in the table.
            String query = string.Format(sql, tableName, (int)ownBloodType);
            DataTable dataTable = _sqlDB.ExecuteQuery(query);
            return dataTable.Rows[0];
        }
        private static float GetFloatFromBloodTypeDatabase(DataDefine.BloodType ownBloodType, DataDefine.BloodType otherBloodType, string tableName)
        {
            var dr = GetDataRowFromBloodTypeDatabase(ownBloodType, tableName);
            // The other blood type picks the column through DataDefine.ConvertBloodType, and
            // Convert.ToSingle turns the numeric cell into a float.
            return Convert.ToSingle(dr[DataDefine.ConvertBloodType(otherBloodType)]);
        }

        //性別
        private static DataRow GetDataRowFromSexTypeDatabase(DataDefine.SexType ownSexType, string tableName)
        {
            SqliteDatabase _sqlDB = new SqliteDatabase(databaseName);
            String sql = "select * from {0} where id = {1}";
            // Same one-row-per-value scheme as the blood-type query, keyed on the own sex type.
            String query = string.Format(sql, tableName, (int)ownSexType);
            DataTable dataTable = _sqlDB.ExecuteQuery(query);
            return dataTable.Rows[0];
        }
        private static float GetFloatFromSexTypeDatabase(DataDefine.SexType ownSexType, DataDefine.SexType otherSexType, string tableName)
        {
            var dr = GetDataRowFromSexTypeDatabase(ownSexType, tableName);
            // The other sex type chooses the column via DataDefine.ConvertSexType.
            return Convert.ToSingle(dr[DataDefine.ConvertSexType(otherSexType)]);
        }

        //--------------------------------
        //  データ取得
        //--------------------------------
        public static int GetLoveRate(int row, int column)
        {
            Debug.Log("GetLoveRate " + row + " " + column);
            // Rows and columns are one-based: GetLoveRate(3, 5) reads loveRateTable[2, 4]; 0 or a
            // number past the table size throws IndexOutOfRangeException.
            return Util.DBUtil.loveRateTable[row - 1, column - 1];
        }
        public static float GetBloodLoveRate(DataDefine.BloodType ownBloodType, DataDefine.BloodType otherBloodType)
        {
            // Own type 2 against other type 4 reads bloodLoveRateTable[1, 3]; the table is read
            // own-first, so swapping the arguments reads the transposed cell.
            return Util.DBUtil.bloodLoveRateTable[(int)ownBloodType - 1, (int)otherBloodType - 1];
        }


        public static int GetKabblah(int row, int column)
        {
            Debug.Log("GetKabblah " + row + " " + column);
            return Util.DBUtil.kabblahTable[row - 1, column - 1];
        }

        public static string GetLoveComment(int row, int column)
        {
            return Util.DBUtil.loveCommentTable[row - 1, column - 1];
        }

        public static string GetLoveHelp(int row, int column)
        {
            return Util.DBUtil.loveHelpTable[row - 1, column - 1];
        }

        public static int GetEnthusiasm(int row, int column)
        {
            return Util.DBUtil.enthusiasmTable[row - 1, column - 1];
        }
        public static float GetBloodEnthusiasm(DataDefine.BloodType ownBloodType, DataDefine.BloodType otherBloodType)
        {
            return Util.DBUtil.bloodEnthusiasmTable[(int)ownBloodType - 1, (int)otherBloodType - 1];
        }
        public static float GetSexEnthusiasm(DataDefine.SexType ownSexType, DataDefine.SexType otherSexType)
        {
            return Util.DBUtil.sexEnthusiasmTable[(int)ownSexType - 1, (int)otherSexType - 1];
        }

        public static float GetLeadingPower(int row, int column)
        {
            return Util.DBUtil.leadingPowerTable[row - 1, column - 1];
        }
        public static float GetBloodLeadingPower(DataDefine.BloodType ownBloodType, DataDefine.BloodType otherBloodType)
        {
            return Util.DBUtil.bloodLeadingPowerTable[(int)ownBloodType - 1, (int)otherBloodType - 1];
        }
        public static float GetSexLeadingPower(DataDefine.SexType ownSexType, DataDefine.SexType otherSexType)
        {
            return Util.DBUtil.sexLeadingPowerTable[(int)ownSexType - 1, (int)otherSexType - 1];
        }

        public static float GetTakeControlOfSex(int row, int column)
        {
            return Util.DBUtil.takeControlOfSexTable[row - 1, column - 1];
        }
        public static float GetBloodTakeControlOfSex(DataDefine.BloodType ownBloodType, DataDefine.BloodType otherBloodType)
        {                 
            return Util.DBUtil.bloodTakeControlOfSexTable[(int)ownBloodType - 1, (int)otherBloodType - 1];
        }
        public static float GetSexTakeControlOfSex(DataDefine.SexType ownSexType, DataDefine.SexType otherSexType)
        {
            return Util.DBUtil.sexTakeControlOfSexTable[(int)ownSexType - 1, (int)otherSexType - 1];
        }

        public static string GetMaturity(int row, int column)
        {
            return Util.DBUtil.maturityTable[row - 1, column - 1];
        }

        public static string GetTroubleWind(int row, int column)
        {
            return Util.DBUtil.troubleWindTable[row - 1, column - 1];
        }
        //--------------------------------
        //  結婚
        //--------------------------------
        public static int GetMariageRate(int loveNum, int marNum)
        {
            // Stays 0 when no row matches, so 0 also serves as the not-found result.
            int mariageRate = 0;
            for (int i = 0; i < Util.DBUtil.mariageTable.GetLength(0); i++)
            {
                // Column 0 holds the marriage number and column 1 the love number, both as text;
                // int.Parse throws FormatException on a non-numeric cell.
                if (int.Parse(Util.DBUtil.mariageTable[i, 0]) == marNum && int.Parse(Util.DBUtil.mariageTable[i, 1]) == loveNum)
                {
                    // Column 3 holds the rate; the first matching row wins and later duplicates
                    // are ignored.
                    mariageRate = int.Parse(Util.DBUtil.mariageTable[i, 3]);
                    break;
                }
            }
            return mariageRate;
        }

        public static string GetMariageComment(int loveNum, int marNum)
        {
            for (int i=0;i< Util.DBUtil.mariageTable.GetLength(0); i++)
            {
                if (int.Parse(Util.DBUtil.mariageTable[i, 0]) == marNum && int.Parse(Util.DBUtil.mariageTable[i, 1]) == loveNum)
                {
                    // Column 2 holds the comment text, returned without parsing.
                    return Util.DBUtil.mariageTable[i, 2];
                }
            }
            // No match gives an empty string rather than null.
            return string.Empty;
        }

        public static int GetMatchingPartnerLoveNum(int loveNum, int marNum)
        {
            int matchingPartnerLoveNum = 0;
            for (int i=0;i< Util.DBUtil.mariageTable.GetLength(0); i++)
            {
                if (int.Parse(Util.DBUtil.mariageTable[i, 0]) == marNum && int.Parse(Util.DBUtil.mariageTable[i, 1]) == loveNum)
                {
                    // Column 4 holds the partner's love number; 0 is returned when no row matched.
                    matchingPartnerLoveNum = int.Parse(Util.DBUtil.mariageTable[i, 4]);
                    break;
                }
            }
            return matchingPartnerLoveNum;
        }

    }
}
