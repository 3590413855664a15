/*
 * Turns any Request or Response into the byte-keyed dictionary used on the wire and back, by
 * reflection. Write and Read both take their field list from Fields, which sorts a type's public
 * instance fields by metadata token and caches the array per type. Because both sides number the
 * fields the same way, a key means the same field only while sender and receiver use the same
 * class. To and From are instance shortcuts for Write and Read.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MMO.Common.Operations
{
    /// <summary>
    /// Base of every Request and Response. Travels as a dictionary: each public instance field is
    /// stored under its index in declaration order (an enum as its underlying value).
    /// </summary>
    public class OperationData
    {
        public Dictionary<byte, object> To()
        {
            return Write(this);
        }

        public void From(Dictionary<byte, object> data)
        {
            Read(this, data);
        }

        public static Dictionary<byte, object> Write(object obj)
        {
            var data = new Dictionary<byte, object>();
            var fields = Fields(obj.GetType());
            for (int i = 0; i < fields.Length; ++i)
            {
                var value = fields[i].GetValue(obj);
                // An enum becomes its underlying integral value; for example, a byte-based enum
                // member with value 2 is stored as byte 2.
                if (value is Enum)
                    value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
                data[(byte)i] = value;
            }
            return data;
        }

        /// <summary>
        /// Fields whose key is missing keep their value.
        /// </summary>
        public static void Read(object obj, Dictionary<byte, object> data)
        {
            var fields = Fields(obj.GetType());
            for (int i = 0; i < fields.Length; ++i)
            {
                object value;
                if (!data.TryGetValue((byte)i, out value))
                    continue;

                var type = fields[i].FieldType;
                // A value of another type is converted to the field type: an int 3 read into a
                // byte field becomes byte 3 through Convert.ChangeType, and into an enum field
                // through Enum.ToObject.
                if (value != null && !type.IsInstanceOfType(value))
                    value = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type);
                fields[i].SetValue(obj, value);
            }
        }

        private static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            // The lock guards the static cache shared by all callers; each type's sorted array is
            // built once and then reused.
            lock (s_fields)
            {
                if (!s_fields.TryGetValue(type, out fields))
                {
                    fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                    // GetFields promises no particular order, so sorting by MetadataToken gives
                    // the declaration order that the keys rely on.
                    Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                    s_fields[type] = fields;
                }
            }
            return fields;
        }

        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
    }
}
