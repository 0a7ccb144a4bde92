/*
 * Base for values saved in Kvs: GetValue loads the stored T or returns a new one, and SetValue
 * saves through SetDataRecursive.
 */
using System;
using WELROFEN.Util;

namespace WELROFEN.Data
{
    [Serializable]
    public class StoredValueBase
    {
        public StoredValueBase() { }

        public static T GetValue<T>() where T:StoredValueBase,new()
        {
            return WELROFEN.Util.Singleton<Kvs>.Instance.GetDataSync<T>() ?? new T();
        }

        public static void SetValue<T>(T storedValue) where T:StoredValueBase
        {
            WELROFEN.Util.Singleton<Kvs>.Instance.SetDataRecursive(storedValue);
        }
    }
}
