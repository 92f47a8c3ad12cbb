/*
 * Computes a date's week number with the invariant culture's calendar, where weeks start on Monday
 * and week 1 is the week holding January 1.
 */
using System;
using System.Globalization;

namespace Ralrotix.Utility
{
    /// <summary>
    /// 日期时间
    /// </summary>
    public static class DateTimeManage
    {
        /// <summary>
        /// 日期在当年的第几周（周一为一周的第一天）
        /// </summary>
        /// <param name="dateTime">日期</param>
        public static int getWeekOfYear(DateTime dateTime)
        {
            // Under the FirstDay rule, if January 1 is a Sunday, week 1 is that single day and
            // Monday January 2 starts week 2.
            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(dateTime, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
        }
    }
}
