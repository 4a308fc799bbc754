/*
 * Maps one JSON config row onto an object by reflection. JsonToObject walks the row's keys, and
 * FindField or FindProperty picks a writable public instance member for each key. TryConvert then
 * turns the JsonData into that member's type, recursing into arrays, and Raw first unwraps a
 * scalar into its CLR value. Each column is set on its own, so one bad column logs a warning and
 * leaves the others set.
 */
using System;
using System.Globalization;
using System.Reflection;
using LitJson;
using UnityEngine;

namespace DYConfigLib
{
    /// <summary>
    /// Copies a config row into an object: each column sets the public field or writable property
    /// of the same name (exact name first, then ignoring case), converted to its type. Columns
    /// without a member, null values and values that do not convert are skipped.
    /// </summary>
    public class DataPhaser
    {
        /// <summary>
        /// Fills target from row and returns it (for a struct, the filled boxed copy).
        /// </summary>
        public object JsonToObject(JsonData row, object target)
        {
            // A row that is an array or a scalar is not applied, and the target comes back
            // unchanged.
            if (row == null || target == null || !row.IsObject)
            {
                return target;
            }
            Type type = target.GetType();
            foreach (string key in row.Keys)
            {
                JsonData value = row[key];
                if (value == null)
                {
                    continue;
                }
                FieldInfo field = FindField(type, key);
                // A usable field wins over a property of the same name; properties are searched
                // only when no field qualifies.
                PropertyInfo property = field == null ? FindProperty(type, key) : null;
                if (field == null && property == null)
                {
                    continue;
                }
                Type memberType = field != null ? field.FieldType : property.PropertyType;
                object converted;
                if (!TryConvert(value, memberType, out converted))
                {
                    Debug.LogWarning("DataPhaser>> " + type.Name + "." + key + ": cannot read " + value.ToJson() + " as " + memberType.Name);
                    continue;
                }
                if (field != null)
                {
                    field.SetValue(target, converted);
                }
                else
                {
                    property.SetValue(target, converted, null);
                }
            }
            return target;
        }

        private static FieldInfo FindField(Type type, string name)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            FieldInfo field = type.GetField(name, flags);
            if (field == null)
            {
                try
                {
                    // The case-blind lookup throws AmbiguousMatchException when two fields differ
                    // only in case, such as Grade and grade; the column then falls through to the
                    // property search.
                    field = type.GetField(name, flags | BindingFlags.IgnoreCase);
                }
                catch (AmbiguousMatchException)
                {
                    field = null;
                }
            }
            // Readonly and const fields count as absent, so a column named after one goes on to
            // the property search.
            if (field != null && (field.IsInitOnly || field.IsLiteral))
            {
                return null;
            }
            return field;
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            PropertyInfo property;
            try
            {
                property = type.GetProperty(name, flags) ?? type.GetProperty(name, flags | BindingFlags.IgnoreCase);
            }
            catch (AmbiguousMatchException)
            {
                property = null;
            }
            // Read-only properties and indexers are refused, because the SetValue call passes no
            // index arguments.
            if (property != null && (!property.CanWrite || property.GetIndexParameters().Length > 0))
            {
                return null;
            }
            return property;
        }

        private static bool TryConvert(JsonData value, Type type, out object result)
        {
            result = null;
            try
            {
                if (type == typeof(JsonData))
                {
                    result = value;
                    return true;
                }
                // Arrays are all-or-nothing. For an int[] member, [1, "x"] fails at "x", and the
                // member keeps its old value.
                if (type.IsArray)
                {
                    if (!value.IsArray)
                    {
                        return false;
                    }
                    Type elementType = type.GetElementType();
                    Array array = Array.CreateInstance(elementType, value.Count);
                    for (int i = 0; i < value.Count; i++)
                    {
                        object item;
                        if (value[i] == null || !TryConvert(value[i], elementType, out item))
                        {
                            return false;
                        }
                        array.SetValue(item, i);
                    }
                    result = array;
                    return true;
                }
                // Past this point only scalars convert. An object value, or an array for a
                // non-array member, gets null from Raw and is rejected. Lists and other class
                // types reach the final return false.
                object raw = Raw(value);
                if (raw == null)
                {
                    return false;
                }
                if (type == typeof(string))
                {
                    // Any scalar fits a string member: 3 gives "3", 2.5 gives "2.5" with an
                    // invariant decimal point, and true gives "True".
                    result = Convert.ToString(raw, CultureInfo.InvariantCulture);
                    return true;
                }
                if (type == typeof(object))
                {
                    result = raw;
                    return true;
                }
                if (type == typeof(bool))
                {
                    if (raw is string)
                    {
                        string text = ((string)raw).Trim();
                        double number;
                        // A string is first read as a number, so "0" gives false and "1" or "2.5"
                        // gives true. Otherwise bool.Parse takes "true" or "false" in any case,
                        // and any other text throws and rejects the column.
                        if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                        {
                            result = number != 0;
                            return true;
                        }
                        result = bool.Parse(text);
                        return true;
                    }
                    result = Convert.ToBoolean(raw, CultureInfo.InvariantCulture);
                    return true;
                }
                if (type.IsEnum)
                {
                    if (raw is string)
                    {
                        // Names match ignoring case, and Enum.Parse also accepts a numeric string
                        // such as "2", even when no member has that value.
                        result = Enum.Parse(type, ((string)raw).Trim(), true);
                        return true;
                    }
                    // Numbers pass through Int64, so 1.7 rounds to 2 before it becomes the enum
                    // value.
                    result = Enum.ToObject(type, Convert.ToInt64(raw, CultureInfo.InvariantCulture));
                    return true;
                }
                if (type.IsPrimitive || type == typeof(decimal))
                {
                    if (raw is string)
                    {
                        raw = ((string)raw).Trim();
                    }
                    // An out-of-range value throws, and the catch rejects it; 300 into a byte is
                    // one case. A double into an int is rounded to even, so 2.5 becomes 2.
                    result = Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception)
            {
                result = null;
            }
            return false;
        }

        private static object Raw(JsonData value)
        {
            if (value.IsString)
            {
                return (string)value;
            }
            // IsInt is tested before IsLong, so small whole numbers come out as int and larger
            // ones as long.
            if (value.IsInt)
            {
                return (int)value;
            }
            if (value.IsLong)
            {
                return (long)value;
            }
            if (value.IsDouble)
            {
                return (double)value;
            }
            if (value.IsBoolean)
            {
                return (bool)value;
            }
            return null;
        }
    }
}
