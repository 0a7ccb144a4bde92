// Stand-in for Unity's engine API (JsonUtility): Unity's field rules (public or [SerializeField], not
// static/readonly/[NonSerialized], of supported types; [Serializable] nested classes, arrays, List<T>,
// enums as numbers), text read and written with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            Type type = obj.GetType();
            if (type.IsPrimitive || type.IsEnum || obj is string || obj is IList)
            {
                return "{}";
            }
            MemoryStream ms = new MemoryStream();
            JsonWriterOptions options = new JsonWriterOptions
            {
                Indented = prettyPrint,
                IndentSize = 4,
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            };
            using (Utf8JsonWriter w = new Utf8JsonWriter(ms, options))
            {
                WriteObject(w, obj, 0);
            }
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            object obj = Create(type);
            Populate(obj, Parse(json), 0);
            return obj;
        }

        private static JsonObject Parse(string json)
        {
            JsonNode node;
            try
            {
                node = JsonNode.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            if (!(node is JsonObject o))
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            return o;
        }

        // Objects are made with their parameterless constructor, or without any constructor when they have none.
        private static object Create(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        // The serialized fields, base class first, in declaration order.
        private static List<FieldInfo> SerializedFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            List<FieldInfo> list = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                FieldInfo[] fields = t.GetFields(Fields);
                Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                bool builtIn = t.IsValueType && t.Namespace == "UnityEngine";
                foreach (FieldInfo f in fields)
                {
                    bool marked = builtIn || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (marked && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Supported(f.FieldType, true))
                    {
                        list.Add(f);
                    }
                }
            }
            return list;
        }

        private static bool Supported(Type type, bool allowList)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return type != typeof(IntPtr) && type != typeof(UIntPtr);
            }
            if (type.IsArray)
            {
                return allowList && type.GetArrayRank() == 1 && Supported(type.GetElementType(), false);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowList && Supported(type.GetGenericArguments()[0], false);
            }
            if (type.IsValueType && type.Namespace == "UnityEngine")
            {
                return true;
            }
            return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && type.Assembly != typeof(object).Assembly;
        }

        private static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            if (depth <= MaxDepth)
            {
                foreach (FieldInfo f in SerializedFields(obj.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            }
            w.WriteEndObject();
        }

        /// <summary>
        /// A float or double with a whole-number value is written without a fraction here, for
        /// example 1 for 1f, whereas Unity writes 1.0.
        /// </summary>
        private static void WriteValue(Utf8JsonWriter w, object v, Type type, int depth)
        {
            if (type == typeof(string))
            {
                w.WriteStringValue((string)v ?? string.Empty);
            }
            else if (type == typeof(bool))
            {
                w.WriteBooleanValue((bool)v);
            }
            else if (type.IsEnum)
            {
                w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture));
            }
            else if (type.IsPrimitive)
            {
                // Numbers in their shortest round-trip form, e.g. 0.25 for a float.
                w.WriteRawValue(((IFormattable)v).ToString(null, CultureInfo.InvariantCulture));
            }
            else if (typeof(Object).IsAssignableFrom(type))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o != null ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (type.IsArray || v is IList || (v == null && typeof(IList).IsAssignableFrom(type)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null)
                {
                    foreach (object item in (IList)v)
                    {
                        WriteValue(w, item, element, depth);
                    }
                }
                w.WriteEndArray();
            }
            else
            {
                // Unity has no null for a serializable class: it writes one with default values.
                WriteObject(w, v ?? Create(type), depth);
            }
        }

        private static void Populate(object obj, JsonObject json, int depth)
        {
            if (depth > MaxDepth)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (json.TryGetPropertyValue(f.Name, out JsonNode node))
                {
                    f.SetValue(obj, Read(node, f.FieldType, f.GetValue(obj), depth + 1));
                }
            }
        }

        private static object Read(JsonNode node, Type type, object existing, int depth)
        {
            if (node == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return node is JsonValue sv && sv.TryGetValue(out string s) ? s : node.ToJsonString();
            }
            if (type == typeof(bool))
            {
                return node.GetValue<bool>();
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, Number(node, typeof(long)));
            }
            if (type.IsPrimitive)
            {
                return Number(node, type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return existing;
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                JsonArray items = node.AsArray();
                IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    object item = Read(items[i], element, null, depth);
                    if (type.IsArray)
                    {
                        list[i] = item;
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
            object target = existing ?? Create(type);
            Populate(target, node.AsObject(), depth);
            return target;
        }

        private static object Number(JsonNode node, Type type)
        {
            JsonValue v = node.AsValue();
            if (v.TryGetValue(out long l))
            {
                return Convert.ChangeType(l, type, CultureInfo.InvariantCulture);
            }
            if (v.TryGetValue(out double d))
            {
                return Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(v.ToString(), type, CultureInfo.InvariantCulture);
        }
    }
}
