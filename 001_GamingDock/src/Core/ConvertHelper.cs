using System;
using System.ComponentModel;
using System.Globalization;
using JallaRo;

namespace MilaZa.Core
{
    /// <summary>
    /// 安全类型转换工具类
    /// </summary>
    public static class ConvertHelper
    {
        #region 基础类型转换

        /// <summary>
        /// 对象转 int，快速版（无 TypeConverter 反射开销）
        /// </summary>
        public static int ToInt(this object? input, int defaultValue = 0)
        {
            // DBNull.Value is a single shared instance, so this reference comparison catches every
            // database null.
            if (input == null || input == DBNull.Value)
            {
                return defaultValue;
            }

            if (input is int value)
            {
                return value;
            }

            // Only a boxed int skips parsing; other values go through their text. So 5L gives 5,
            // while 3.7 and "3000000000" fail int.TryParse and return the default rather than
            // being truncated or overflowing.
            return int.TryParse(input.ToString(), out var result) ? result : defaultValue;
        }

        public static long ToLong(this object? input, long defaultValue = 0)
        {
            if (input == null || input == DBNull.Value)
            {
                return defaultValue;
            }

            if (input is long value)
            {
                return value;
            }

            return long.TryParse(input.ToString(), out var result) ? result : defaultValue;
        }

        public static decimal ToDecimal(this object? input, decimal defaultValue = 0)
        {
            if (input == null || input == DBNull.Value)
            {
                return defaultValue;
            }

            if (input is decimal value)
            {
                return value;
            }

            // Parsed with NumberStyles.Any and the invariant culture, so "1,234.5" gives 1234.5
            // and " -2 " gives -2 on any machine.
            return decimal.TryParse(
                input.ToString(),
                NumberStyles.Any,
                CultureInfo.InvariantCulture,
                out var result
            )
                ? result
                : defaultValue;
        }

        public static double ToDouble(this object? input, double defaultValue = 0)
        {
            // ---- RENNOVIA OSD 枚举字符串 → 数值 ----
            if (input is string osdText)
            {
                // Only these five exact strings are mapped; for example, "伽玛3" becomes 2.2. Other
                // text, including different spacing, falls through to normal parsing.
                switch (osdText)
                {
                    case "伽玛1":
                        input = 1.8;
                        break;
                    case "伽玛2":
                        input = 2.0;
                        break;
                    case "伽玛3":
                        input = 2.2;
                        break;
                    case "伽玛4":
                        input = 2.4;
                        break;
                    case "伽玛5":
                        input = 2.6;
                        break;
                }
            }


            if (input == null || input == DBNull.Value)
            {
                return defaultValue;
            }

            // Mapped labels are now boxed doubles, so they return here without parsing.
            if (input is double value)
            {
                return value;
            }

            return double.TryParse(
                input.ToString(),
                NumberStyles.Any,
                CultureInfo.InvariantCulture,
                out var result
            )
                ? result
                : defaultValue;
        }
        /// <summary>
        /// 对象转 bool，支持 "1/0", "true/false", "yes/no", "on/off"
        /// </summary>
        public static bool ToBool(this object? input, bool defaultValue = false)
        {
            if (input == null || input == DBNull.Value)
                return defaultValue;

            if (input is bool b)
                return b;

            var str = input.ToString()?.Trim();

            // 优先尝试标准布尔解析，但需注意：
            // - 在不区分大小写且支持空白符的前提下，"true"/"TRUE"/" True " 都能解析成功
            // - 只有 "1"、"0" 不在此列
            if (bool.TryParse(str, out var parsedBool))
                return parsedBool;

            // Unlike bool.TryParse, this fallback is case-sensitive: "1" and "on" map, but "YES",
            // "On" and "2" return the default.
            return str switch
            {
                "1" => true,
                "0" => false,
                "yes" => true,
                "no" => false,
                "on" => true,
                "off" => false,
                _ => defaultValue,
            };
        }
        /// <summary>
        /// 对象转字符串，自动处理 null 和 DBNull
        /// </summary>
        public static string? ToStr(this object? input, string defaultValue = "")
        {
            if (input == null || input == DBNull.Value)
            {
                return defaultValue;
            }

            // The default is used only for null or DBNull, so an empty string input returns "" as
            // is.
            return input.ToString();
        }

        #endregion 基础类型转换

        #region 复杂类型转换

        /// <summary>
        /// 字符串转 Guid
        /// </summary>
        public static Guid ToGuid(this object? input, Guid? defaultValue = null)
        {
            if (input == null || input == DBNull.Value)
            {
                return defaultValue ?? Guid.Empty;
            }

            if (input is Guid value)
            {
                return value;
            }

            return Guid.TryParse(input.ToString(), out var result)
                ? result
                : (defaultValue ?? Guid.Empty);
        }
        /// <summary>
        /// 对象转 DateTime，快速版
        /// </summary>
        public static DateTime ToDateTime(this object? input, DateTime? defaultValue = null)
        {
            if (input == null || input == DBNull.Value)
            {
                return defaultValue ?? DateTime.MinValue;
            }

            if (input is DateTime value)
            {
                return value;
            }

            // DateTime.TryParse uses the current culture, so the day and month order of a text
            // date depends on the machine's settings.
            return DateTime.TryParse(input.ToString(), out var result)
                ? result
                : (defaultValue ?? DateTime.MinValue);
        }

        /// <summary>
        /// 对象转枚举类型
        /// 示例: "Error".ToEnum<LogLevel>(LogLevel.Info)
        /// </summary>
        public static T ToEnum<T>(this object? input, T defaultValue)
            where T : struct, Enum
        {
            // Only null is checked here; DBNull becomes an empty string, fails parsing and returns
            // the default. Enum.TryParse also accepts numeric text, so "7" yields the value 7 even
            // if no member has it.
            if (input == null)
            {
                return defaultValue;
            }

            if (input is T value)
            {
                return value;
            }

            return Enum.TryParse<T>(input.ToString(), ignoreCase: true, out var result)
                ? result
                : defaultValue;
        }

        #endregion 复杂类型转换
    }
}
