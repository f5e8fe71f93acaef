// Stand-in for Unity (not the engine itself): JsonUtility.FromJsonOverwrite fills an object's public (and
// [SerializeField]) fields from JSON, as the host does when it loads the game's data assets.
using System;
using System.Collections;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only string, bool, int, float, enum, array, list and nested object fields are read in this
    /// stub, whereas Unity's JsonUtility also reads other primitive field types such as double and
    /// long.
    /// </summary>
    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using var doc = JsonDocument.Parse(json);
            Fill(doc.RootElement, objectToOverwrite);
        }

        static void Fill(JsonElement element, object target)
        {
            foreach (var property in element.EnumerateObject())
            {
                var field = target.GetType().GetField(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field == null || (!field.IsPublic && !field.IsDefined(typeof(SerializeField)))) continue;
                field.SetValue(target, Read(property.Value, field.FieldType, field.GetValue(target)));
            }
        }

        static object Read(JsonElement value, Type type, object existing)
        {
            if (type == typeof(string)) return value.GetString();
            if (type == typeof(bool)) return value.GetBoolean();
            if (type == typeof(int)) return value.GetInt32();
            if (type == typeof(float)) return value.GetSingle();
            if (type.IsEnum) return Enum.ToObject(type, value.GetInt32());
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                var itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(itemType));
                foreach (var item in value.EnumerateArray()) list.Add(Read(item, itemType, null));
                if (!type.IsArray) return list;
                var array = Array.CreateInstance(itemType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            var target = existing ?? Activator.CreateInstance(type, true);
            Fill(value, target);
            return target;
        }
    }
}
