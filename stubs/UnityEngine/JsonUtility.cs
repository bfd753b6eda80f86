// Stand-in for Unity's JsonUtility: real JSON of public and [SerializeField] fields, arrays, lists
// and [Serializable] classes, with Unity's rules (null strings and objects written as empty values,
// enums as numbers, missing keys keep the field's value).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>
    /// Converts objects to and from JSON by reflecting over their public and [SerializeField]
    /// instance fields. Write builds a JsonNode tree, recursing through lists and nested objects.
    /// FromJson makes a fresh instance, then Fill and Read copy back only the keys that are
    /// present, reusing any nested object already in the field.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return Write(obj, obj.GetType()).ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = prettyPrint });
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            object obj = Activator.CreateInstance(type, true);
            Fill(obj, JsonNode.Parse(json).AsObject());
            return obj;
        }

        /// <summary>
        /// Fields of any custom class or struct type are followed whether or not that type carries
        /// [Serializable], unlike Unity, which leaves out fields whose custom type lacks it.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly);
        }

        static bool IsList(Type t) { return t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)); }
        static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

        static JsonNode Write(object value, Type type)
        {
            if (type == typeof(string)) return JsonValue.Create((string)value ?? "");
            if (type == typeof(bool)) return JsonValue.Create((bool)value);
            if (type.IsEnum) return JsonValue.Create(Convert.ToInt32(value));
            if (type == typeof(float)) return JsonValue.Create((float)value);
            if (type == typeof(double)) return JsonValue.Create((double)value);
            if (type.IsPrimitive) return JsonValue.Create(Convert.ToInt64(value));
            if (IsList(type))
            {
                var arr = new JsonArray();
                if (value != null) foreach (var e in (IEnumerable)value) arr.Add(Write(e, ElementType(type)));
                return arr;
            }
            var o = new JsonObject();
            if (value == null) value = Activator.CreateInstance(type, true);
            foreach (var f in Fields(type)) o[f.Name] = Write(f.GetValue(value), f.FieldType);
            return o;
        }

        static void Fill(object obj, JsonObject json)
        {
            foreach (var f in Fields(obj.GetType()))
                if (json.TryGetPropertyValue(f.Name, out JsonNode node) && node != null)
                    f.SetValue(obj, Read(node, f.FieldType, f.GetValue(obj)));
        }

        static object Read(JsonNode node, Type type, object current)
        {
            if (type == typeof(string)) return node is JsonValue sv && sv.TryGetValue(out string s) ? s : node.ToJsonString();
            if (node is JsonValue v)
            {
                if (v.TryGetValue(out string text))
                {
                    if (type == typeof(bool)) return bool.Parse(text);
                    return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                }
                if (type == typeof(bool)) return v.GetValue<bool>();
                double d = v.GetValue<double>();
                return type.IsEnum ? Enum.ToObject(type, (int)d) : Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
            }
            if (IsList(type))
            {
                Type et = ElementType(type);
                var items = node.AsArray().Select(n => n == null ? null : Read(n, et, null)).ToList();
                if (type.IsArray)
                {
                    var arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var i in items) list.Add(i);
                return list;
            }
            object obj = current ?? Activator.CreateInstance(type, true);
            Fill(obj, node.AsObject());
            return obj;
        }
    }
}
