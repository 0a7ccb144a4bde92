/*
 * Serializable record of one person's birth date, sex and blood type. The date is kept as a
 * "yyyy-MM-dd" string and reparsed on every read of BirthDatetime, so the time of day is dropped
 * and the string must keep exactly that format.
 */
using System;
using UnityEngine;

namespace WELROFEN.Data
{
    [Serializable]
    public class InputData
    {
        public string BirthDatetimeString;
        public DataDefine.BloodType BloodType;
        public DataDefine.SexType SexType;

        public InputData(int year, int month, int day, DataDefine.SexType sexType, DataDefine.BloodType bloodType)
        {
            // An impossible date such as month 2, day 30 throws ArgumentOutOfRangeException here,
            // before any field is set.
            BirthDatetimeString = new DateTime(year, month, day).ToString("yyyy-MM-dd");
            SexType = sexType;
            BloodType = bloodType;
        }

        public DateTime BirthDatetime => DateTime.ParseExact(BirthDatetimeString,"yyyy-MM-dd",null);

        public override string ToString()
        {
            return $"year : {BirthDatetime.Year}{Environment.NewLine}"
                + $"month : {BirthDatetime.Month}{Environment.NewLine}"
                + $"day : {BirthDatetime.Day}{Environment.NewLine}"
                + $"sex type : {SexType.ToString()}{Environment.NewLine}"
                + $"blood type : {BloodType.ToString()}";


        }
    }
}
