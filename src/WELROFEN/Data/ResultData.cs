/*
 * Serializable snapshot of one compatibility result: both people's inputs, an optional name, the
 * computed scores and texts, a lock flag and the creation time. The time is kept as six integer
 * fields and rebuilt by date, which ResultDataManager uses to find the oldest and newest entries.
 */
using System;
using UnityEngine;

namespace WELROFEN.Data
{
    [Serializable]
    public class ResultData
    {
        public int id;

        public InputData selfInputData;
        public InputData partnerInputData;
        public string nameData;

        public int loveRate;
        public string loveComment;
        public int enthusiasm;
        public int leadingPower;
        public int takeControlOfSex;
        public string maturity;
        public string troubleWind;
        public string loveHelp;

        public bool isLock;

        public int year;
        public int month;
        public int day;
        public int hour;
        public int minute;
        public int second;

        

        public ResultData(InputData selfInputData, InputData partnerInputData, int loveRate, string loveComment,
            int enthusiasm, int leadingPower, int takeControlOfSex, string maturity, string troubleWind, string loveHelp)
        {
            // Needs ResultDataManager to have run Awake; before that its S getter returns null and
            // this call throws NullReferenceException.
            id = ResultDataManager.GetResultDataId();

            this.selfInputData = selfInputData;
            this.partnerInputData = partnerInputData;

            this.loveRate = loveRate;
            this.loveComment = loveComment;
            this.enthusiasm = enthusiasm;
            this.leadingPower = leadingPower;
            this.takeControlOfSex = takeControlOfSex;
            this.maturity = maturity;
            this.troubleWind = troubleWind;
            this.loveHelp = loveHelp;

            // Local time is split into fields to the second; milliseconds are dropped, so two
            // results made in the same second get equal dates.
            var nowDate = DateTime.Now;
            year = nowDate.Year;
            month = nowDate.Month;
            day = nowDate.Day;
            hour = nowDate.Hour;
            minute = nowDate.Minute;
            second = nowDate.Second;

            // New results start unlocked, so AddResultData may evict them once the list is full.
            isLock = false;
        }

        public DateTime date => new DateTime(year, month, day, hour, minute, second);

        public string dateString => date.ToString("yyyy-MM-dd");

        public void SetName(string nameData)
        {
            // Not set by the constructor; it stays null until this method or
            // ResultDataManager.UpdateResultData assigns it.
            this.nameData = nameData;
        }

        public void SetLock(bool isLock)
        {
            this.isLock = isLock;
        }

    }
}
