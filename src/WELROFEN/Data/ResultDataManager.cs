/*
 * Keeps the in-memory list of saved results behind static methods, backed by one scene instance
 * that registers itself in Awake. Every static method needs that Awake to have run first. Adding
 * to a list of MAX_DATA_COUNT entries evicts the oldest unlocked entry. Entries are found by a
 * random id that is drawn to be unique within the list.
 */
using WELROFEN.Util;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WELROFEN.Data
{
    public class ResultDataManager : MonoBehaviour
    {
        private static ResultDataManager _S;

        private List<ResultData> resultDatas = new List<ResultData>();

        public const int MAX_DATA_COUNT = 30;

        public const int MAX_LOCK_COUNT = 4;

        private void Awake()
        {
            S = this;
        }

        public static bool IsResultDatasExist()
        {
            return (S.resultDatas != null && S.resultDatas.Count > 0);
        }

        public static ResultData[] GetResultDatas()
        {
            return S.resultDatas.ToArray();
        }

        public static int GetResultDataId()
        {
            // Random.Range with int bounds excludes the upper bound, so ids fall from 1 to
            // int.MaxValue - 1 and 0 never occurs.
            var id = UnityEngine.Random.Range(1, int.MaxValue);

            if (S.resultDatas == null || !S.resultDatas.Any())
                return id;

            // Redraws until the id is unused; each check scans the whole list.
            while (S.resultDatas.Select(x => x.id).Contains(id))
            {
                id = UnityEngine.Random.Range(1, int.MaxValue);
            }
            return id;
        }

        public static void AddResultData(ResultData resultData)
        {
            // A result whose id is already present is ignored, so adding the same object twice
            // keeps a single copy.
            if (!S.resultDatas.Exists(x => x.id == resultData.id))
            {
                if(S.resultDatas.Count >= MAX_DATA_COUNT)
                {
                    //古くてロックされていないものを削除
                    var oldestData = S.resultDatas.Where(x => !x.isLock).OrderBy(x => x.date).FirstOrDefault();
                    S.resultDatas.Remove(oldestData);
                }
                S.resultDatas.Add(resultData);
            }
        }

        public static ResultData GetNewestResultData()
        {
            // Latest date first; ties in the same second keep list order, and an empty list gives
            // null.
            return S.resultDatas.OrderByDescending(x => x.date).FirstOrDefault();
        }

        public static ResultData UpdateResultData(ResultData _resultData, string name)
        {
            // Matches by id, so the argument may be a different object from the stored one; if no
            // entry has that id, the next line throws NullReferenceException.
            var resultData = S.resultDatas.FirstOrDefault(x => x.id == (_resultData.id));

            resultData.nameData = name;

            return resultData;
        }

        public static void UpdateLockData(ResultData _resultData, bool isLock)
        {
            var resultData = S.resultDatas.FirstOrDefault(x => x.id == (_resultData.id));

            resultData.SetLock(isLock);
        }

        public static void DeleteResultData(int id)
        {
            S.resultDatas.RemoveAll(x => x.id == id);
        }

        internal static void LoadDataFromSaveFile(SaveFile saveFile)
        {
            // Replaces the list with a copy of the save file's results, discarding anything held
            // before.
            S.resultDatas = saveFile.resultDatas.ToList();
        }

        internal static void ClearData()
        {
            S.resultDatas.Clear();
        }

        internal static void DeleteOldestData()
        {
            // Unlike AddResultData, this ignores locks and removes the oldest entry overall; on an
            // empty list nothing is removed.
            S.resultDatas.Remove(S.resultDatas.OrderBy(x => x.date).FirstOrDefault());
        }

        private static ResultDataManager S
        {
            get
            {
                if (_S == null)
                {
                    Debug.LogError("ResultDataManager:S getter - Attempt to get value of S before it has been set.");
                    // Returning null means the static callers fail with NullReferenceException
                    // right after this logged error.
                    return null;
                }
                return _S;
            }
            set
            {
                if (_S != null)
                {
                    Debug.LogError("ResultDataManager:S setter - Attempt to set S when it has already been set.");
                }
                // A second instance's Awake logs an error but still replaces the first.
                _S = value;
            }
        }
    }
}
