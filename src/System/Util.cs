/*
 * Reflection helpers for enums (listing values, matching by DefaultValue attribute, reading
 * Description), In membership checks, a type's default value, the calling assembly's file version,
 * and UTF-8 conversion between strings and bytes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace System
{
    public static class Util
    {
        public static IEnumerable<TEnum> GetEnumValues<TEnum>()
            where TEnum : struct, IComparable, IFormattable, IConvertible
        {
            return Enum.GetValues(typeof(TEnum)).Cast<TEnum>();
        }

        /// <summary>
        /// Compares each member's DefaultValue attribute value as a string against sValue; a member
        /// without the attribute is compared by its name instead. Returns the first match, or
        /// default(TEnum) (numeric zero) when nothing matches, even if no member has the value
        /// zero.
        /// </summary>
        public static TEnum GetEnumValue<TEnum>(string sValue)
            where TEnum : struct, IComparable, IFormattable, IConvertible
        {
            foreach (var eValue in GetEnumValues<TEnum>())
            {
                if ((eValue as Enum).GetDefaultValue().ToString() == sValue)
                    return eValue;
            }

            return default(TEnum);
        }

        public static string GetDescription(this Enum e)
        {
            var attr = e.GetEnumAnyAttribute(typeof(DescriptionAttribute));
            if (attr != null)
            {
                return (attr as DescriptionAttribute).Description;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the attribute's Value as stored, so its type can differ from the enum's;
        /// GetEnumValue compares it through ToString.
        /// </summary>
        public static object GetDefaultValue(this Enum e)
        {
            var attr = e.GetEnumAnyAttribute(typeof(DefaultValueAttribute));
            if (attr != null)
            {
                return (attr as DefaultValueAttribute).Value;
            }

            return e;
        }

        /// <summary>
        /// Finds the member by its ToString name. A value that is not a single named member, such
        /// as an undefined number or a combined flags value, gives an empty GetMember array, and
        /// indexing [0] then throws.
        /// </summary>
        public static object GetEnumAnyAttribute(this Enum e, Type attrType)
        {
            if (e.GetType().GetMember(e.ToString())[0].GetCustomAttributes(attrType, false).Any())
            {
                return e.GetType().GetMember(e.ToString())[0].GetCustomAttributes(attrType, false)[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Enum.Parse accepts member names or numeric strings and is case-sensitive here. An
        /// unknown name throws ArgumentException.
        /// </summary>
        public static T GetEnum<T>(this string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }

        public static bool In<T>(this T value, T[] values) where T : struct
        {
            return values.Contains<T>(value);
        }

        public static bool In(this string value, params string[] values)
        {
            return values.Contains<string>(value);
        }

        public static bool In(this int value, params int[] values)
        {
            return values.Contains<int>(value);
        }

        /// <summary>
        /// The values are boxed and compared with Equals, so a member of a different enum type with
        /// the same number does not match.
        /// </summary>
        public static bool In(this Enum value, params Enum[] values)
        {
            return values.Contains(value);
        }

        public static bool In<T>(this T value, IEnumerable<T> values) where T : struct
        {
            return values.Contains<T>(value);
        }

        /// <summary>
        /// Activator.CreateInstance on a value type returns its zeroed boxed value (for example, 0
        /// for int); reference types give null.
        /// </summary>
        public static object GetDefault(this Type type)
        {
            if (type.IsValueType)
                return Activator.CreateInstance(type);
            return null;
        }

        /// <summary>
        /// GetCallingAssembly refers to the caller of this method. Any failure while reading the
        /// file version yields an empty string instead of an exception.
        /// </summary>
        public static string GetAssemblyVersion()
        {
            try
            {
                return System.Diagnostics.FileVersionInfo
                  .GetVersionInfo(System.Reflection.Assembly.GetCallingAssembly().Location).FileVersion;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Both directions use UTF-8, so GetString(GetBytes(s)) returns s for strings without
        /// unpaired surrogates.
        /// </summary>
        public static byte[] GetBytes(this string str)
        {
            return System.Text.Encoding.UTF8.GetBytes(str);
        }

        public static string GetString(this byte[] b)
        {
            return System.Text.Encoding.UTF8.GetString(b);
        }
    }
}
