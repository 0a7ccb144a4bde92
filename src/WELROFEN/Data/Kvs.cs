/*
 * Key-value store over PlayerPrefs in which each StoredValueBase subclass owns one entry, keyed by
 * its full type name and holding the text produced by SerializeUtil. Reads return null for a
 * missing or empty entry, and deletes write an empty string. SetDataRecursive lets a caller save
 * every stored value reachable from an object graph.
 */
using WELROFEN.Util;
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace WELROFEN.Data
{
    public class Kvs : Singleton<Kvs>
    {
        public T GetDataSync<T>() where T : StoredValueBase,new()
        {
            var key = typeof(T).ToString();
            var stringValue = PlayerPrefs.GetString(key, string.Empty);
            
            if (string.IsNullOrEmpty(stringValue)) {
                // Missing and deleted entries look the same here: both read as empty, and null is
                // returned.
                return null;
            }

            return SerializeUtil.DeserializeObject<T>(stringValue);
        }

        public void SetData(object obj)
        {
            if (obj == null) { throw new NullReferenceException("オブジェクトがないよ。"); }
            
            var type = obj.GetType();
            // IsSubclassOf is false for StoredValueBase itself, so only derived types pass this
            // check.
            if (!type.IsSubclassOf(typeof(StoredValueBase))) {
                string str = string.Format("{0}はPrefBaseを継承していません", obj.GetType().ToString());
                throw new InvalidCastException(str); 
            }

            PlayerPrefs.SetString(type.ToString(), SerializeUtil.SerializeObject(obj));
        }

        public void Delete(Type t)
        {
            PlayerPrefs.SetString(t.ToString(), string.Empty);
        }

        public void Delete<T>() where T:StoredValueBase,new()
        {
            PlayerPrefs.SetString(typeof(T).ToString(), string.Empty);
        }

        /// <summary>
        /// 親オブジェクトがStoredValueBaseじゃないときはこっち呼ぶと便利。単体ならsetdataとかでいい
        /// </summary>
        public void SetDataRecursive(object obj)
        {
            if(obj == null) { return; }

            // A stored value is saved whole, and its own fields are not searched further.
            if (obj.GetType().IsSubclassOf(typeof(StoredValueBase)))
            {
                SetData(obj); 
            }
            else if (obj.GetType().IsArray) {
                var array = (System.Array)obj;
                var enumerable = array.Cast<object>();
                // Each element is handled on its own; elements of the same stored type share one
                // key, so the last one saved is what remains.
                enumerable.ForEach(o => SetDataRecursive(o));
            }
            else
            {
                // GetFields without flags returns the public fields only; null, primitive and
                // string values are skipped, and every other value is searched in turn.
                var fieldInfos = obj.GetType().GetFields();
                var fields = fieldInfos.Select(f => f.GetValue(obj));

                fields.Where(v => v != null &&
                    !v.GetType().IsPrimitive &&
                        !(v.GetType() == typeof(string)))
                      .ForEach(v => SetDataRecursive(v));
            }
        }
    }
}
