/*
 * Validates a string argument in place. It trims the string, then checks it against the enabled
 * rules in a fixed order and throws for the first one it breaks. Null either throws
 * ArgumentNullException or skips every other check.
 */
using System;

namespace Ralrotix.Utility.Text
{
    /// <summary>
    /// 参数检查
    /// </summary>
    public static class SecUtility
    {
        /// <summary>
        /// 去掉参数两端空白并检查，不合格时抛出异常
        /// </summary>
        /// <param name="param">参数</param>
        /// <param name="checkForNull">不许为 null</param>
        /// <param name="checkIfEmpty">不许为空</param>
        /// <param name="checkForCommas">不许含逗号</param>
        /// <param name="checkForSql">作为 SQL 片段拼入语句：不许含结束语句的 ; 或注释符</param>
        /// <param name="maxSize">最大长度，0 为不限</param>
        /// <param name="paramName">参数名</param>
        public static void CheckParameter(ref string param, bool checkForNull, bool checkIfEmpty, bool checkForCommas, bool checkForSql, int maxSize, string paramName)
        {
            // When checkForNull is false, a null value passes all checks, even when checkIfEmpty
            // is set, and stays null.
            if (param == null)
            {
                if (checkForNull)
                {
                    throw new ArgumentNullException(paramName);
                }
                return;
            }
            // Trimming happens before the length checks and is written back through ref. For
            // example, "  ab  " with maxSize 2 passes, and the caller receives "ab".
            param = param.Trim();
            // A value made only of spaces is empty after trimming, so it fails here.
            if (checkIfEmpty && param.Length < 1)
            {
                throw new ArgumentException("参数不能为空", paramName);
            }
            // A maxSize of 0 or below turns off the length check.
            if (maxSize > 0 && param.Length > maxSize)
            {
                throw new ArgumentException("参数过长", paramName);
            }
            // The comma check comes after the length check, so a value that is too long and
            // contains a comma reports the length error.
            if (checkForCommas && param.Contains(","))
            {
                throw new ArgumentException("参数不能含逗号", paramName);
            }
            // These are plain substring checks. For example, "a#b" and "x--y" are rejected even
            // when those characters are not meant as SQL.
            if (checkForSql && (param.Contains(";") || param.Contains("--") || param.Contains("#") || param.Contains("/*")))
            {
                throw new ArgumentException("参数不能含 ; 或注释符", paramName);
            }
        }
    }
}
