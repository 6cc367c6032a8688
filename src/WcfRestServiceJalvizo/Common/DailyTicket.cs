/*
 * Converts Unix-second timestamps to UTC DateTime and uses them to decide whether a daily ticket
 * list must be reset, based on the server's current time.
 */
namespace WcfRestServiceJalvizo.Common
{
    using System;

    public class DailyTicket
    {
        public const int ONE_DAY_TIME_SECOND_UNIT = 86400;
        public const int ONE_HOUR_TIME_SECOND_UNIT = 3600;
        public const int ONE_MINUTE_TIME_SECOND = 60;
        public static DateTime FromUnixEpochTime(int unixTime)
        {
            // 1970-01-01 00:00:00 UTC
            DateTime unixRef = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
           
            // now that we have a 1970 UTC DateTime, we can add the given unix time
            unixRef = unixRef.AddSeconds(unixTime);

            return unixRef;
        }

        /// <summary>
        /// Returns the Unix second at the start of the UTC day containing nowSec. For example,
        /// 90000 is 01:00 on day two, the span is 3600, and the result is 86400.
        /// </summary>
        public static int getDtimeSecFromNowSec(int nowSec)
        {
            DateTime nowDateTime = FromUnixEpochTime(nowSec);
            DateTime beginOfDays = new DateTime(nowDateTime.Year, nowDateTime.Month, nowDateTime.Day);
            TimeSpan span = nowDateTime.Subtract(beginOfDays);
            int DiffSec = nowSec - Convert.ToInt32(span.TotalSeconds);
            return DiffSec;
        }

        /// <summary>
        /// True once the last check lies strictly before the start of today's UTC day.
        /// </summary>
        public static bool NeedToResetTicketList(int lastTicketCheckTime)
        {
            int dtimesec = getDtimeSecFromNowSec(SystemManager.Instance.serverTime.CurrentServerTime);            
            return (dtimesec > lastTicketCheckTime);
        }
    }
}
