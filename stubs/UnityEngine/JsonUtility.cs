// Stand-in for Unity's JsonUtility, part of the plain stand-in for the Unity engine: the fields Unity serializes, by Unity's rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine;

public static class JsonUtility
{
    public static string ToJson(object obj, bool prettyPrint = false) =>
        obj == null ? "" : Fields(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });

    public static T FromJson<T>(string json)
    {
        // Any type is created here, MonoBehaviour and ScriptableObject subclasses included,
        // whereas Unity's FromJson throws an ArgumentException for those.
        object v = Activator.CreateInstance(typeof(T), true);
        SerializedFields.FillDefaults(v);
        Fill(v, JsonNode.Parse(json) as JsonObject);
        return (T)v;
    }

    static Type Element(Type t) =>
        t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

    // [Serializable] classes and structs (Vector3, Color...) are written as objects of their serialized fields.
    static bool Composite(Type t) =>
        !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);

    static JsonObject Fields(object v, Type t)
    {
        var o = new JsonObject();
        foreach (FieldInfo f in SerializedFields.Of(t))
        {
            JsonNode n = Write(f.GetValue(v), f.FieldType);
            if (n != null) o[f.Name] = n;
        }
        return o;
    }

    static JsonNode Write(object v, Type t)
    {
        if (t == typeof(string)) return JsonValue.Create((string)v ?? "");
        if (t == typeof(bool)) return JsonValue.Create((bool)v);
        if (t == typeof(float)) return JsonValue.Create((float)v);
        if (t == typeof(double)) return JsonValue.Create((double)v);
        if (t.IsEnum || t.IsPrimitive && t != typeof(char)) return JsonValue.Create(Convert.ToInt64(v, CultureInfo.InvariantCulture));
        Type e = Element(t);
        if (e != null)
        {
            var a = new JsonArray();
            if (v != null) foreach (object item in (IEnumerable)v) a.Add(Write(item, e));
            return a;
        }
        // A field whose type derives from UnityEngine.Object is left out of the output, whereas
        // Unity writes such a reference as an object holding an instanceID.
        if (!Composite(t)) return null;
        return Fields(v ?? Activator.CreateInstance(t, true), t);
    }

    static void Fill(object v, JsonObject o)
    {
        if (o == null) return;
        foreach (FieldInfo f in SerializedFields.Of(v.GetType()))
            if (o.TryGetPropertyValue(f.Name, out JsonNode n)) f.SetValue(v, Read(f.FieldType, n, f.GetValue(v)));
    }

    static object Read(Type t, JsonNode n, object current)
    {
        if (n == null) return current;
        if (t == typeof(string)) return n.GetValue<string>();
        if (t == typeof(bool)) return n.GetValue<bool>();
        if (t.IsEnum) return Enum.ToObject(t, (long)n.GetValue<double>());
        if (t.IsPrimitive) return Convert.ChangeType(n.GetValue<double>(), t, CultureInfo.InvariantCulture);
        Type e = Element(t);
        if (e != null)
        {
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
            if (n is JsonArray a)
                foreach (JsonNode item in a) list.Add(Read(e, item, e.IsValueType || Composite(e) ? Activator.CreateInstance(e, true) : null));
            if (!t.IsArray) return list;
            Array array = Array.CreateInstance(e, list.Count);
            list.CopyTo(array, 0);
            return array;
        }
        if (!Composite(t)) return current;
        object v = current ?? Activator.CreateInstance(t, true);
        Fill(v, n as JsonObject);
        return v;
    }
}
