// Stand-in helper (no Unity type): Unity's rules for which fields are serialized, shared by Instantiate and JsonUtility.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The serialized fields of a type and its bases (public or [SerializeField], not
        /// [NonSerialized] or readonly); with objects false, fields holding engine objects are left out.</summary>
        public static List<FieldInfo> Fields(Type type, bool objects)
        {
            var fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        && IsData(f.FieldType, objects))
                    {
                        fields.Add(f);
                    }
                }
            }
            return fields;
        }

        /// <summary>Whether Unity serializes values of this type.</summary>
        public static bool IsData(Type t, bool objects)
        {
            if (typeof(Object).IsAssignableFrom(t))
                return objects;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsData(t.GetElementType(), objects);
            if (IsList(t))
                return IsData(t.GetGenericArguments()[0], objects);
            return IsPlain(t);
        }

        public static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        /// <summary>A [Serializable] class or struct outside the framework (not a delegate, collection or DateTime).</summary>
        public static bool IsPlain(Type t)
        {
            return t.IsSerializable && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
        }

        /// <summary>A new value of the type: its parameterless constructor when it has one, else none runs (as Unity's serializer does).</summary>
        public static object New(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
        }

        /// <summary>As Unity's serializer leaves a new object: null serialized plain classes, arrays and lists made.</summary>
        public static void FillNulls(object obj, int depth = 0)
        {
            if (depth > 7)
                return;
            foreach (FieldInfo f in Fields(obj.GetType(), false))
            {
                Type t = f.FieldType;
                if (f.GetValue(obj) != null || t == typeof(string) || t.IsValueType)
                    continue;
                object value = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
                if (!t.IsArray && !IsList(t))
                    FillNulls(value, depth + 1);
                f.SetValue(obj, value);
            }
        }
    }
}
