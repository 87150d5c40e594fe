/*
 * Converts enum values to and from the text in their DescriptionAttribute, falling back to the
 * member name, and adds NumericUpDown extension methods that clamp a value into Minimum..Maximum
 * before assigning it. The NumericUpDown setters check InvokeRequired and re-run themselves on the
 * control's UI thread through a synchronous Invoke.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace PlcConfigurationTool.Helpers
{
    public static class ToolHelper
    {
        public static string GetDescription(Enum value)
        {
            try
            {
                // ToString gives a member name only for defined values; for an undefined value
                // such as (MyEnum)99 GetField returns null, GetCustomAttribute then throws, and
                // the catch returns an empty string.
                var field = value.GetType().GetField(value.ToString());
                var attribute = (System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute));
                // Members without a DescriptionAttribute fall back to their name.
                return attribute?.Description ?? value.ToString();
            }
            catch
            {
                return "";
            }
        }

        public static T GetValueFromDescription<T>(string description) where T : Enum
        {
            var fields = typeof(T).GetFields();
            foreach (var field in fields)
            {
                // A member with a DescriptionAttribute matches only on its description text, and a
                // member without one matches only on its name; comparison is exact and
                // case-sensitive, and the first match in field order is returned.
                var attribute = Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute)) as System.ComponentModel.DescriptionAttribute;
                if (attribute != null)
                {
                    if (attribute.Description == description)
                        return (T)field.GetValue(null);
                }
                else
                {
                    if (field.Name == description)
                        return (T)field.GetValue(null);
                }
            }
            // Reached when no member matches, including for null or empty input.
            throw new ArgumentException("未找到匹配的枚举值: " + description, nameof(description));
        }

        public static string[] GetAllDescriptions<T>() where T : Enum
        {
            // Enum.GetValues orders values by underlying value, and GetDescription returns an
            // empty string for any value it cannot resolve.
            return Enum.GetValues(typeof(T))
                      .Cast<T>()
                      .Select(value => GetDescription(value))
                      .ToArray();
        }

        /// <summary>
        /// 安全设置NumericUpDown值，确保在范围内
        /// </summary>
        public static void SetValueSafely(this NumericUpDown nud, decimal value)
        {
            if (nud.InvokeRequired)
            {
                // Invoke blocks until the call has run on the control's thread, where
                // InvokeRequired is false and the clamping below runs.
                nud.Invoke(new Action<decimal>(nud.SetValueSafely), value);
                return;
            }
            // 确保值在有效范围内
            decimal safeValue = new[] { value }
                .Select(v => Math.Max(nud.Minimum, v))
                .Select(v => Math.Min(nud.Maximum, v))
                .First();
            // Value is clamped rather than rejected: with Minimum 0 and Maximum 100, 150 becomes
            // 100 and -5 becomes 0, so the Value setter's range check is not tripped.
            nud.Value = safeValue;
        }

        /// <summary>
        /// 带默认值的安全设置
        /// </summary>
        public static void SetValueSafely(this NumericUpDown nud, decimal value, decimal defaultValue)
        {
            if (nud.InvokeRequired)
            {
                // Same marshalling as the single-argument overload, carrying both arguments.
                nud.Invoke(new Action<decimal, decimal>(nud.SetValueSafely), value, defaultValue);
                return;
            }
            try
            {
                // An in-range value is used as is; an out-of-range value is replaced by
                // defaultValue, which is then clamped too. With range 0..100 and default 50, 150
                // gives 50; with default 200, 150 gives 100.
                decimal safeValue = new[] { value }
                    .Where(v => v >= nud.Minimum && v <= nud.Maximum)
                    .DefaultIfEmpty(defaultValue)
                    .Select(v => Math.Max(nud.Minimum, Math.Min(nud.Maximum, v)))
                    .First();
                nud.Value = safeValue;
            }
            catch
            {
                // Here defaultValue is assigned without clamping, so if it lies outside the range
                // the Value setter throws ArgumentOutOfRangeException out of this method.
                nud.Value = defaultValue;
            }
        }
    }
}
