using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace TorneVex
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The member name, e.g. "CA" for StateCode.CA.
        /// </summary>
        public static string ToName(this Enum value) => value.ToString();

        /// <summary>
        /// The [Description] text of the member, or null when it has none.
        /// </summary>
        public static string DescriptionAttr(this Enum value) =>
            Field(value)?.GetCustomAttribute<DescriptionAttribute>()?.Description;

        /// <summary>
        /// The [Description] text, else the [Display] name, else the member name.
        /// </summary>
        public static string GetDescription(this Enum value) =>
            value.DescriptionAttr() ?? Field(value)?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? value.ToName();

        /// <summary>
        /// The highest single flag set in a flags value, 0 when none is set; e.g. 2|8 gives 8.
        /// </summary>
        public static ulong GetMaxSetFlagValue(this Enum value)
        {
            ulong bits = Convert.ToUInt64(value);
            ulong max = 0;
            for (ulong flag = 1; flag != 0 && flag <= bits; flag <<= 1)
                if ((bits & flag) != 0)
                    max = flag;
            return max;
        }

        /// <summary>
        /// Finds the member whose name or [Description] text equals value; numbers are not accepted.
        /// </summary>
        public static bool TryGetEnumValueFromNameOrDescAttr<TEnum>(this string value, out TEnum result, bool ignoreCase = false) where TEnum : struct
        {
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            foreach (var field in typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (value != null && (string.Equals(field.Name, value, comparison) ||
                    string.Equals(field.GetCustomAttribute<DescriptionAttribute>()?.Description, value, comparison)))
                {
                    result = (TEnum)field.GetValue(null);
                    return true;
                }
            }
            result = default(TEnum);
            return false;
        }

        private static FieldInfo Field(Enum value) => value.GetType().GetField(value.ToString());
    }
}
