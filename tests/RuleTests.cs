// The rules the jobs rest on: score tables, the birthday table, results, saving, stored input, CSV and SQLite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using WELROFEN.Controller;
using WELROFEN.Data;
using WELROFEN.Util;
using Xunit;
using Blood = WELROFEN.Data.DataDefine.BloodType;
using Sex = WELROFEN.Data.DataDefine.SexType;

namespace Tests
{
    [Serializable]
    public class Note : StoredValueBase
    {
        public string text;
    }

    [Serializable]
    public class Holder
    {
        public Note note;
        public string label;
    }

    /// <summary>
    /// Each fact runs on a fresh instance, so this constructor boots the app once before every
    /// test.
    /// </summary>
    public class RuleTests
    {
        public RuleTests()
        {
            App.Boot();
        }

        /// <summary>
        /// Builds a result for a fixed pair of inputs (1990-01-05 male A, 1990-01-12 female B)
        /// dated day/1/2020. Rate and day vary per call so results can be told apart and ranked by
        /// date, and the lock flag goes through SetLock as real callers would.
        /// </summary>
        public static ResultData Result(int rate, int day, bool locked = false)
        {
            ResultData r = new ResultData(new InputData(1990, 1, 5, Sex.Male, Blood.A), new InputData(1990, 1, 12, Sex.Female, Blood.B),
                rate, "a b c d", 50, 50, 50, "m", "t", "h");
            // These date fields become dateString, e.g. day 3 reads back as "2020-01-03" after a
            // save and load, and they decide which result counts as newest.
            r.year = 2020;
            r.month = 1;
            r.day = day;
            r.SetLock(locked);
            return r;
        }

        /// <summary>
        /// Calls a private two-argument ResultController method by reflection on a throwaway
        /// GameObject. The named method must exist, be an instance method, take two InputData and
        /// return a value that unboxes to int. An exception thrown inside it arrives wrapped in a
        /// TargetInvocationException.
        /// </summary>
        private static int Compute(string method, InputData self, InputData partner)
        {
            ResultController rc = new GameObject("rc").AddComponent<ResultController>();
            try
            {
                return (int)typeof(ResultController).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rc, new object[] { self, partner });
            }
            finally
            {
                // Destroying in finally removes the temporary object whether the call returns or
                // throws.
                UnityEngine.Object.Destroy(rc.gameObject);
            }
        }

        /// <summary>
        /// Each indexed getter takes 1-based numbers and reads cell [first - 1, second - 1], so the
        /// first argument picks the row: (1, 2) gives 63 but (2, 1) gives 44.
        /// </summary>
        [Fact]
        public void DBManagerReadsEachTableAtOneBasedIndexes()
        {
            Assert.Equal(63, DBManager.GetLoveRate(1, 2));
            Assert.Equal(44, DBManager.GetLoveRate(2, 1));
            Assert.Equal(31, DBManager.GetLoveRate(10, 10));
            Assert.Equal(DBUtil.kabblahTable[1, 8], DBManager.GetKabblah(2, 9));
            Assert.Equal(DBUtil.loveCommentTable[1, 8], DBManager.GetLoveComment(2, 9));
            Assert.Equal(DBUtil.loveHelpTable[8, 1], DBManager.GetLoveHelp(9, 2));
            Assert.Equal(DBUtil.enthusiasmTable[2, 4], DBManager.GetEnthusiasm(3, 5));
            Assert.Equal(DBUtil.leadingPowerTable[2, 3], DBManager.GetLeadingPower(3, 4));
            Assert.Equal(DBUtil.takeControlOfSexTable[9, 5], DBManager.GetTakeControlOfSex(10, 6));
            Assert.Equal(DBUtil.maturityTable[0, 4], DBManager.GetMaturity(1, 5));
            Assert.Equal(DBUtil.troubleWindTable[0, 6], DBManager.GetTroubleWind(1, 7));
            // Blood and sex types index by their enum value from 1: own type picks the row.
            Assert.Equal(1.20f, DBManager.GetBloodLoveRate(Blood.A, Blood.O));
            Assert.Equal(1.10f, DBManager.GetBloodLoveRate(Blood.O, Blood.A));
            // The unknown blood type has its own row, and here it gives a neutral 1.00 rather than
            // an error.
            Assert.Equal(1.00f, DBManager.GetBloodLoveRate(Blood.Unknonw, Blood.B));
            Assert.Equal(1.30f, DBManager.GetBloodEnthusiasm(Blood.A, Blood.O));
            Assert.Equal(0.70f, DBManager.GetBloodLeadingPower(Blood.O, Blood.B));
            Assert.Equal(1.50f, DBManager.GetBloodTakeControlOfSex(Blood.B, Blood.A));
            Assert.Equal(0.95f, DBManager.GetSexEnthusiasm(Sex.Male, Sex.Female));
            Assert.Equal(1.05f, DBManager.GetSexLeadingPower(Sex.Female, Sex.Male));
            Assert.Equal(0.75f, DBManager.GetSexTakeControlOfSex(Sex.Male, Sex.Female));
            // Index 0 becomes -1 and 10 falls past the kabbalah table's last column, so
            // out-of-range numbers throw instead of clamping.
            Assert.Throws<IndexOutOfRangeException>(() => DBManager.GetLoveRate(0, 1));
            Assert.Throws<IndexOutOfRangeException>(() => DBManager.GetKabblah(1, 10));
            // Sex.None lies outside the sex tables, so it throws too.
            Assert.Throws<IndexOutOfRangeException>(() => DBManager.GetSexEnthusiasm(Sex.None, Sex.Male));
        }

        /// <summary>
        /// Marriage data is found by scanning for the number pair, not by indexing. A pair that is
        /// not present returns 0 or an empty string instead of throwing, unlike the indexed getters
        /// above.
        /// </summary>
        [Fact]
        public void MarriageTableScanFindsThePairOrNothing()
        {
            Assert.Equal(12, DBManager.GetMariageRate(9, 1));
            Assert.Equal(15, DBManager.GetMariageRate(2, 10));
            Assert.Equal(9, DBManager.GetMatchingPartnerLoveNum(2, 10));
            // Only the opening of the comment text is pinned, so the rest of the wording can
            // change.
            Assert.StartsWith("アナタの寛容な心次第", DBManager.GetMariageComment(2, 10));
            Assert.Equal(34, DBManager.GetMariageRate(7, 7));
            Assert.Equal(6, DBManager.GetMatchingPartnerLoveNum(7, 7));
            // 11 is past every number in the table, so the scan finds nothing and each marriage
            // getter falls back to its default.
            Assert.Equal(0, DBManager.GetMariageRate(11, 1));
            Assert.Equal(string.Empty, DBManager.GetMariageComment(11, 1));
            Assert.Equal(0, DBManager.GetMatchingPartnerLoveNum(1, 11));
        }

        [Fact]
        public void LoveRateIsCeiledBloodScaledRatePlusKabbalahNeverBelowZero()
        {
            // 1990-01-05: love 7, kabbalah 7; 1990-01-12: love 4, kabbalah 5; rate table 11, kabbalah table -10.
            // A with B: 11 x 0.75 = 8.25 -> 9, less 10, is below 0; B with O: 11 x 1.2 = 13.2 -> 14, less 10.
            Assert.Equal(0, Compute("ComputeLoveRate", new InputData(1990, 1, 5, Sex.Male, Blood.A), new InputData(1990, 1, 12, Sex.Female, Blood.B)));
            Assert.Equal(4, Compute("ComputeLoveRate", new InputData(1990, 1, 5, Sex.Male, Blood.B), new InputData(1990, 1, 12, Sex.Female, Blood.O)));
        }

        [Fact]
        public void TakeControlUsesItsOwnBloodAndSexFactors()
        {
            // 31 x 1.5 (B with A) x 1.25 (female with male) = 58.125 -> 59.
            Assert.Equal(59, Compute("ComputeTakeControlOfSex", new InputData(2000, 1, 1, Sex.Female, Blood.B), new InputData(1985, 7, 23, Sex.Male, Blood.A)));
        }

        [Fact]
        public void BirthdayTableFollowsItsRulesForKnownDates()
        {
            // The table is built first so the three date lookups below have rows to read.
            DBUtil.CreateBirthdayTable();
            // kabbalah: digit sum of yyyymmdd down to 1..9; marriage: (year - 4) mod 10 + 1; love: days since 1900-01-01 mod 10 + 1.
            int[][] known =
            {
                new[] { 1900, 1, 1, 3, 7, 1 },
                new[] { 1920, 1, 1, 5, 7, 5 },
                new[] { 1985, 7, 23, 8, 2, 10 },
                new[] { 1999, 12, 31, 8, 6, 4 },
                new[] { 2000, 1, 1, 4, 7, 5 },
                new[] { 2040, 12, 31, 4, 7, 10 },
            };
            foreach (int[] k in known)
            {
                // All three numbers are compared at once, so a failure shows the whole triple for
                // that date.
                Assert.Equal(new[] { k[3], k[4], k[5] },
                    new[] { DBUtil.GetKabblah(k[0], k[1], k[2]), DBUtil.GetMarriageNum(k[0], k[1], k[2]), DBUtil.GetLoveNum(k[0], k[1], k[2]) });
            }
        }

        [Fact]
        public void MissingBirthDateThrowsAndPartnersShareTheLoveNumber()
        {
            // Dates before 1900, after 2040 or impossible like 2001-02-29 have no row, and each
            // lookup throws NullReferenceException rather than returning a default.
            Assert.Throws<NullReferenceException>(() => DBUtil.GetLoveNum(1899, 12, 31));
            Assert.Throws<NullReferenceException>(() => DBUtil.GetKabblah(2041, 1, 1));
            Assert.Throws<NullReferenceException>(() => DBUtil.GetMarriageNum(2001, 2, 29));
            // Love number 3 sits in column 5 of every returned row. Rows come in date order,
            // 1900-01-03 then 1900-01-13, ten days apart as the love number cycles. 5150 is one
            // tenth of the 51500 rows in birthday2.
            List<int[]> partners = DBUtil.GetMatchingPartnerList(3);
            Assert.Equal(5150, partners.Count);
            Assert.All(partners, p => Assert.Equal(3, p[5]));
            Assert.Equal(new[] { 1900, 1, 3 }, partners[0].Take(3));
            Assert.Equal(new[] { 1900, 1, 13 }, partners[1].Take(3));
            // 0 is outside the love numbers 1..10, so no row matches.
            Assert.Empty(DBUtil.GetMatchingPartnerList(0));
        }

        /// <summary>
        /// The store holds 30 results. 2 + 28 (days 3..30) fills it. Re-adding secondOldest with
        /// its existing id is ignored, so it stays at 30. Adding day 31 then drops the oldest
        /// unlocked entry, day 2, because day 1 is locked.
        /// </summary>
        [Fact]
        public void ResultsKeepThirtyDroppingTheOldestUnlockedAndIgnoreARepeatedId()
        {
            // Starts from an empty store, since DeleteSave also clears the results in memory.
            SaveFileManager.DeleteSave();
            ResultData oldestLocked = Result(10, 1, true);
            ResultData secondOldest = Result(20, 2);
            ResultDataManager.AddResultData(secondOldest);
            ResultDataManager.AddResultData(oldestLocked);
            for (int day = 3; day <= 30; day++)
            {
                ResultDataManager.AddResultData(Result(day, day));
            }
            ResultDataManager.AddResultData(secondOldest);
            Assert.Equal(30, ResultDataManager.GetResultDatas().Length);
            ResultData newest = Result(99, 31);
            ResultDataManager.AddResultData(newest);
            ResultData[] all = ResultDataManager.GetResultDatas();
            Assert.Equal(30, all.Length);
            Assert.Contains(oldestLocked, all);
            Assert.DoesNotContain(secondOldest, all);
            Assert.Contains(newest, all);
            // No id appears twice, so the repeated add left no duplicate behind.
            Assert.Equal(all.Length, all.Select(r => r.id).Distinct().Count());
            SaveFileManager.DeleteSave();
        }

        /// <summary>
        /// b is newest because its day 9 is later than a's day 5, even though a was added after it.
        /// </summary>
        [Fact]
        public void ResultsGiveTheNewestAndUpdateAndDeleteById()
        {
            SaveFileManager.DeleteSave();
            Assert.Null(ResultDataManager.GetNewestResultData());
            ResultData a = Result(30, 5);
            ResultData b = Result(40, 9);
            ResultDataManager.AddResultData(b);
            ResultDataManager.AddResultData(a);
            Assert.Same(b, ResultDataManager.GetNewestResultData());
            // The copy shares only a's id. The update finds the stored entry by id, renames that
            // entry and returns it, so a changes and the copy is not stored.
            ResultData copy = Result(0, 1);
            copy.id = a.id;
            Assert.Same(a, ResultDataManager.UpdateResultData(copy, "Hana"));
            Assert.Equal("Hana", a.nameData);
            ResultDataManager.UpdateLockData(copy, true);
            Assert.True(a.isLock);
            // An id that matches nothing leaves the list unchanged rather than failing.
            ResultDataManager.DeleteResultData(12345);
            Assert.Equal(2, ResultDataManager.GetResultDatas().Length);
            ResultDataManager.DeleteResultData(b.id);
            Assert.Equal(new[] { a }, ResultDataManager.GetResultDatas());
            Assert.True(ResultDataManager.IsResultDatasExist());
            // DeleteSave empties the results as well as the file.
            SaveFileManager.DeleteSave();
            Assert.False(ResultDataManager.IsResultDatasExist());
        }

        [Fact]
        public void SaveFileRoundTripsKeepsResultsWhenMalformedAndIsDeleted()
        {
            // Location of the file that Save writes and Load reads.
            string path = Path.Combine(Application.persistentDataPath, "WELROFEN.save");
            SaveFileManager.DeleteSave();
            ResultData a = Result(61, 3, true);
            a.SetName("Ken");
            ResultDataManager.AddResultData(a);
            ResultDataManager.AddResultData(Result(62, 4));
            SaveFileManager.Save();
            ResultDataManager.DeleteResultData(a.id);
            // After deleting a, one result is left. Load restores two, so it replaces the
            // in-memory list with the file's contents instead of adding to it, which would give
            // three.
            SaveFileManager.Load();
            ResultData back = ResultDataManager.GetResultDatas().Single(r => r.id == a.id);
            Assert.Equal(2, ResultDataManager.GetResultDatas().Length);
            // Name, rate, lock, nested input data and the formatted date all survive the round
            // trip.
            Assert.Equal(("Ken", 61, true, "1990-01-05", Sex.Male, Blood.B, "2020-01-03"),
                (back.nameData, back.loveRate, back.isLock, back.selfInputData.BirthDatetimeString, back.selfInputData.SexType, back.partnerInputData.BloodType, back.dateString));
            // On unparseable file text, Load keeps the results already in memory.
            File.WriteAllText(path, "{ this is not json");
            SaveFileManager.Load();
            Assert.Equal(2, ResultDataManager.GetResultDatas().Length);
            SaveFileManager.DeleteSave();
            // DeleteSave removes the file and clears the list.
            Assert.False(File.Exists(path));
            Assert.Empty(ResultDataManager.GetResultDatas());
        }

        [Fact]
        public void KvsStoresOnlyStoredValuesAndReadsADeletedValueAsNull()
        {
            // The Kvs singleton is shared, so values set here stay visible to later code until
            // deleted.
            Kvs kvs = Singleton<Kvs>.Instance;
            // Both a bare StoredValueBase and a non-stored type are refused with
            // InvalidCastException, and null fails with NullReferenceException.
            Assert.Throws<InvalidCastException>(() => kvs.SetData(new StoredValueBase()));
            Assert.Throws<InvalidCastException>(() => kvs.SetData("text"));
            Assert.Throws<NullReferenceException>(() => kvs.SetData(null));
            // The recursive set walks Holder's fields and stores the Note it finds there, though
            // Holder itself is not a stored value.
            kvs.SetDataRecursive(new Holder { note = new Note { text = "kept" }, label = "x" });
            Assert.Equal("kept", kvs.GetDataSync<Note>().text);
            StoredValueBase.SetValue(new Note { text = "again" });
            Assert.Equal("again", StoredValueBase.GetValue<Note>().text);
            kvs.Delete<Note>();
            Assert.Null(kvs.GetDataSync<Note>());
            // After a delete, GetDataSync yields null but GetValue yields an object whose text is
            // null, so callers of GetValue need not check for null.
            Assert.Null(StoredValueBase.GetValue<Note>().text);
            InputDataValue value = new InputDataValue();
            InputDataValue.SetSelfValue(value, 1991, 2, 3, Sex.Female, Blood.AB);
            Assert.Equal("1991-02-03", InputDataValue.GetSelfValue(InputDataValue.GetValue()).BirthDatetimeString);
            // DeleteAll clears the stored input, so the self value reads back as null.
            InputDataValue.DeleteAll();
            Assert.Null(kvs.GetDataSync<InputDataValue>());
            Assert.Null(InputDataValue.GetSelfValue(InputDataValue.GetValue()));
        }

        [Fact]
        public void InputDataKeepsAnIsoDateAndRejectsImpossibleDates()
        {
            // The birth date is kept as a yyyy-MM-dd string, and BirthDatetime parses it on each
            // read. Changing the string to slashes makes the getter throw FormatException. An
            // impossible date throws when constructed, as DateTime does.
            InputData d = new InputData(2000, 3, 5, Sex.Female, Blood.O);
            Assert.Equal("2000-03-05", d.BirthDatetimeString);
            Assert.Equal(new DateTime(2000, 3, 5), d.BirthDatetime);
            Assert.Throws<ArgumentOutOfRangeException>(() => new InputData(2001, 2, 29, Sex.Male, Blood.A));
            d.BirthDatetimeString = "2000/03/05";
            Assert.Throws<FormatException>(() => d.BirthDatetime);
        }

        [Fact]
        public void DataDefineConvertsBloodAndSexTypes()
        {
            // Unknonw maps to "?" and None to an empty string. Any sex value that isn't Male or
            // Female, including the undefined 0, also maps to an empty string.
            Assert.Equal(new[] { "A", "B", "O", "AB", "?", "" },
                new[] { Blood.A, Blood.B, Blood.O, Blood.AB, Blood.Unknonw, Blood.None }.Select(DataDefine.ConvertBloodType));
            Assert.Equal(new[] { "male", "female", "", "" },
                new[] { Sex.Male, Sex.Female, Sex.None, (Sex)0 }.Select(DataDefine.ConvertSexType));
        }

        [Fact]
        public void CsvUtilSplitsOnEveryCommaAndPrintsFieldsWithSpaces()
        {
            // The parser splits on every comma with no quote handling, so a quoted field broken by
            // a comma keeps its quote marks on both pieces. An empty line becomes a single empty
            // field.
            List<string[]> rows = CSVUtil.ParseCSV("sample");
            Assert.Equal(new[] { new[] { "a", "\"b", "c\"", "d" }, new[] { "" }, new[] { "x" } }, rows);
            // PrintCSV writes each field followed by one space and ends each row with a newline,
            // so the empty row prints as a lone space.
            Assert.Equal("a \"b c\" d " + Environment.NewLine + " " + Environment.NewLine + "x " + Environment.NewLine, CSVUtil.PrintCSV(rows));
            Assert.Equal(51500, CSVUtil.ParseCSV("birthday2").Count);
            // A missing resource throws NullReferenceException rather than returning no rows.
            Assert.Throws<NullReferenceException>(() => CSVUtil.ParseCSV("no-such-file"));
        }

        [Fact]
        public void DataTableAddRowNeedsOneValuePerColumn()
        {
            DataTable t = new DataTable();
            t.Columns.AddRange(new[] { "id", "name" });
            // AddRow needs one value per column and throws on fewer. Reading an unknown column
            // name yields null.
            Assert.Throws<IndexOutOfRangeException>(() => t.AddRow(new object[] { 1 }));
            t.AddRow(new object[] { 1, "one" });
            Assert.Equal("one", t[0]["name"]);
            Assert.Null(t[0]["missing"]);
        }

        [Fact]
        public void FromCsvToDbInsertsRowsThatPrintDbLogs()
        {
            // Works on the on-disk test.db and clears birthday first, so row order and counts
            // start fresh.
            SqliteDatabase db = new SqliteDatabase("test.db");
            db.ExecuteNonQuery("delete from birthday");
            // Only the first six values are stored: the extra value is dropped and the columns
            // come out as Field1..Field6 holding numbers.
            DBUtil.FromCSVToDB(new List<string[]> { new[] { "1990", "1", "5", "7", "7", "7", "extra" }, new[] { "2000", "1", "1", "4", "7", "5" } }, "birthday");
            DataTable t = db.ExecuteQuery("select * from birthday");
            Assert.Equal(new[] { "Field1", "Field2", "Field3", "Field4", "Field5", "Field6" }, t.Columns);
            Assert.Equal(new object[] { 1990, 1, 5, 7, 7, 7 }, t.Rows[0].Values);
            DBUtil.PrintDB("birthday");
            // PrintDB writes each row to the log as "FieldN value" pairs separated by four spaces.
            Assert.Contains("Field1 2000    Field2 1    Field3 1    Field4 4    Field5 7    Field6 5", App.Log());
            // A row shorter than the table's columns throws IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => DBUtil.FromCSVToDB(new List<string[]> { new[] { "1", "2" } }, "birthday"));
            DBUtil.FromCSVToDB(new List<string[]> { new[] { "O'Hara", "2", "3", "4", "5", "6" } }, "birthday");
            // A value containing an apostrophe is inserted and read back unchanged as text, next
            // to numeric columns.
            Assert.Equal("O'Hara", db.ExecuteQuery("select Field1 from birthday where Field2 = 2").Rows[0]["Field1"]);
            // Querying an unknown table raises SqliteException.
            Assert.Throws<SqliteException>(() => db.ExecuteQuery("select * from nowhere"));
            // Clears the table again so the shared file keeps no test rows.
            db.ExecuteNonQuery("delete from birthday");
        }
    }
}
