namespace LiteBlog.Common.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// The site's traffic: totals, feed reads by day, views by month and views by post.
    /// </summary>
    public class Stat
    {
        private const string FeedKeyFormat = "yyyyMMdd";

        private const string MonthKeyFormat = "yyyyMM";

        public string Path { get; set; }

        public int Visits { get; set; }

        public int Hits { get; set; }

        /// <summary>
        /// Feed reads keyed by day (GetFeedKey).
        /// </summary>
        public Dictionary<string, int> Feeds { get; set; }

        public int ViewsThisMonth { get; set; }

        /// <summary>
        /// Published posts keyed by FileID, with their Views.
        /// </summary>
        public Dictionary<string, PostInfo> PageVisits { get; set; }

        /// <summary>
        /// Pairs of month name (GetMonthFromKey) and views.
        /// </summary>
        public IEnumerable<Tuple<string, int>> MonthlyViews { get; set; }

        /// <summary>
        /// 13 Dec 2026 gives "20261213".
        /// </summary>
        public static string GetFeedKey(DateTime day)
        {
            return day.ToString(FeedKeyFormat, CultureInfo.InvariantCulture);
        }

        public static bool IsFeedKey(string key)
        {
            DateTime day;
            return DateTime.TryParseExact(key, FeedKeyFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out day);
        }

        /// <summary>
        /// 13 Dec 2026 gives "202612".
        /// </summary>
        public static string GetMonthKey(DateTime day)
        {
            return day.ToString(MonthKeyFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "202612" gives "Dec 2026".
        /// </summary>
        public static string GetMonthFromKey(string key)
        {
            var month = DateTime.ParseExact(key, MonthKeyFormat, CultureInfo.InvariantCulture);
            return month.ToString("MMM yyyy", CultureInfo.InvariantCulture);
        }
    }
}
