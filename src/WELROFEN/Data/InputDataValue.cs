/*
 * Persists the user's own input, a partner's input and a name as one entry through the Kvs
 * singleton. Callers load an instance with GetValue and change it with the static setters. Each
 * setter changes the instance passed in, then rewrites the whole stored entry from it. Earlier
 * unsaved changes to that instance are therefore saved as well, and the instance should be the one
 * from GetValue.
 */
using System;
using UnityEngine;

namespace WELROFEN.Data
{
    [Serializable]
    [WELROFEN.Util.Dump()]
    public class InputDataValue : StoredValueBase
    {
        private InputData selfInputData;
        private InputData partnerInputData;
        private string nameData;

        public InputDataValue() { }

        public static InputDataValue GetValue()
        {
            
            // When nothing is stored, or DeleteAll has cleared the entry, a new empty instance is
            // returned instead of null.
            return WELROFEN.Util.Singleton<Kvs>.Instance.GetDataSync<InputDataValue>() ?? new InputDataValue();
        }

        public static InputData GetSelfValue(InputDataValue value)
        {
            return value.selfInputData;
        }

        public static InputData GetPartnerValue(InputDataValue value)
        {
            return value.partnerInputData;
        }

        public static string GetNameValue(InputDataValue value)
        {
            return value.nameData;
        }

        public static void SetSelfValue(InputDataValue value,
            int year,
            int month,
            int day,
            DataDefine.SexType sexType,
            DataDefine.BloodType bloodType)
        {
            value.selfInputData = new InputData(year, month, day, sexType, bloodType);
            // InputDataValue derives from StoredValueBase, so SetDataRecursive saves it directly
            // under its type name.
            WELROFEN.Util.Singleton<Kvs>.Instance.SetDataRecursive(value);
        }

        public static void SetPartnerValue(InputDataValue value,
            int year,
            int month,
            int day,
            DataDefine.SexType sexType,
            DataDefine.BloodType bloodType)
        {
            value.partnerInputData = new InputData(year, month, day, sexType, bloodType);
            WELROFEN.Util.Singleton<Kvs>.Instance.SetDataRecursive(value);
        }

        public static void SetNameValue(InputDataValue value, string name)
        {
            value.nameData = name;
            WELROFEN.Util.Singleton<Kvs>.Instance.SetDataRecursive(value);
        }

        public static void DeleteAll()
        {
            // Kvs blanks the entry rather than removing the key, and GetValue then treats it as
            // absent.
            WELROFEN.Util.Singleton<Kvs>.Instance.Delete<InputDataValue>();
        }
    }
}
