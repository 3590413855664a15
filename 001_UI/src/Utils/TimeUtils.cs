using System;

namespace Utils
{
    public static class TimeUtils
    {
        /// <summary>
        /// Seconds as "m:ss", or "h:mm:ss" from an hour on.
        /// </summary>
        public static string Time2Str(int seconds)
        {
            return TimeSpanToFormatString(TimeSpan.FromSeconds(Math.Max(0, seconds)));
        }

        /// <summary>
        /// "m:ss", or "h:mm:ss" from an hour on; with showDays, whole days apart as "2d 3:04:05".
        /// </summary>
        public static string TimeSpanToFormatString(TimeSpan span, bool showDays = false)
        {
            var hours = showDays ? span.Hours : (int)span.TotalHours;
            var text = hours > 0 ? string.Format("{0}:{1:00}:{2:00}", hours, span.Minutes, span.Seconds) : string.Format("{0}:{1:00}", span.Minutes, span.Seconds);
            return showDays && span.Days > 0 ? string.Format("{0}d {1}", span.Days, text) : text;
        }
    }
}
