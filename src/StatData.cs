/*
 * Loads and saves site statistics from the stat XML store: visits, hits, per-day feed counts and
 * monthly views. Per-post view counts are merged in from BlogData, which must be assigned before
 * either call. Load and Save belong together in that order on the same Stat. Load strips feed
 * entries from the file and makes sure the last MonthlyViews entry is the current month. Save then
 * re-adds recent feed entries and writes into that last entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteBlog.XmlLayer.Contracts;
using LiteBlog.XmlLayer.Common;
using LiteBlog.XmlLayer.Framework;
using LiteBlog.Common.Enums;
using System.Xml.Linq;
using LiteBlog.Common.Entities;
using LiteBlog.XmlLayer.Helpers;

namespace LiteBlog.XmlLayer
{
    public class StatData : DataAccess, IStatData, ILoadComp<Stat>
    {
        private BlogData _blogData = null;
        public BlogData BlogData
        {
            get { return _blogData; }
            set { _blogData = value; }
        }

        public StatData(IDataContext context, IXmlHelper xmlHelper) : base(context, xmlHelper)
        {
            _path = context.GetPath(DataStoreType.Stat, null);
        }

        public Stat Load()
        {
            Stat stat = new Stat();

            XElement root = _xmlHelper.Load(_path);
            stat.Path = _path;

            List<XElement> traffics = new List<XElement>();

            stat.Visits = int.Parse(root.Element("Summary").Element("Visits").Attribute("Count").Value);
            stat.Hits = int.Parse(root.Element("Summary").Element("Hits").Attribute("Count").Value);

            stat.Feeds = new Dictionary<string, int>();

            // Only entries whose id passes Stat.IsFeedKey are kept, and those same elements are
            // removed from the file below, so feed counts live only in memory between Load and
            // Save.
            foreach (XElement elem in root.Element("Feeds").Elements("Stat"))
            {
                string id = elem.Attribute("id").Value;
                int count = int.Parse(elem.Attribute("Count").Value);
                if (Stat.IsFeedKey(id))
                {
                    traffics.Add(elem);
                    stat.Feeds[id] = count;
                }
            }

            // If there is no month entry, or the last one is not the current UTC month, a new
            // entry with Count 0 is appended and ViewsThisMonth starts at 0. On the first Load of
            // a new month, the previous month's entry stays and the zero entry follows it.
            XElement monthlyViewsElem = root.Element("MonthlyViews");
            XElement lastElem = monthlyViewsElem.Elements("Stat").LastOrDefault();
            string currentMonthKey = Stat.GetMonthKey(DateTime.UtcNow);
            bool monthViewingCreated = true;
            string lastMonthKey;
            if (lastElem != null)
            {
                lastMonthKey = lastElem.Attribute("id").Value;
                if (lastMonthKey == currentMonthKey)
                {
                    stat.ViewsThisMonth = int.Parse(lastElem.Attribute("Count").Value);
                    monthViewingCreated = false;
                }
            }
            if (monthViewingCreated)
            {
                stat.ViewsThisMonth = 0;
                monthlyViewsElem.Add(new XElement("Stat", new XAttribute("id", currentMonthKey), new XAttribute("Count", 0)));
            }

            foreach (XElement elem in traffics)
                elem.Remove();

            _xmlHelper.Save(root, _path);

            // ToDictionary throws if two published posts share a FileID.
            stat.PageVisits = _blogData.GetPublished().OrderByDescending(p => p.Views).ToDictionary(p => p.FileID);
            // This query is deferred, so it runs over the in-memory tree when enumerated and does
            // not re-read the file.
            stat.MonthlyViews = from elem in root.Element("MonthlyViews").Elements("Stat")
                                select new Tuple<string, int>(
                                    Stat.GetMonthFromKey(elem.Attribute("id").Value),
                                    (int)elem.Attribute("Count")
                                );
            return stat;
        }

        /// <summary>
        /// Writes to stat.Path, the path recorded by Load.
        /// </summary>
        public void Save(Stat stat)
        {
            XElement root = _xmlHelper.Load(stat.Path);

            root.Element("Summary").Element("Visits").SetAttributeValue("Count", stat.Visits);
            root.Element("Summary").Element("Hits").SetAttributeValue("Count", stat.Hits);

            DateTime now = DateTimeHelper.Now;
            // Only feed counts keyed for today, yesterday and the day before are written back, so
            // older keys leave the file. No duplicates appear because Load already removed the
            // earlier entries.
            string currentKey = Stat.GetFeedKey(now);
            string yesterdayKey = Stat.GetFeedKey(now.AddDays(-1));
            string dayBeforeYesterdayKey = Stat.GetFeedKey(now.AddDays(-2));

            XElement feeds = root.Element("Feeds");
            foreach (var item in stat.Feeds)
            {
                if (item.Key == currentKey || item.Key == yesterdayKey || item.Key == dayBeforeYesterdayKey)
                {
                    var elem = new XElement("Stat",
                        new XAttribute("id", item.Key),
                        new XAttribute("Count", item.Value));
                    feeds.Add(elem);
                }
            }

            XElement monthlyViewsElem = root.Element("MonthlyViews");
            // Last() relies on the current month entry that Load found or appended still being at
            // the end.
            XElement currentMonthElem = monthlyViewsElem.Elements("Stat").Last();
            currentMonthElem.SetAttributeValue("Count", stat.ViewsThisMonth);

            _xmlHelper.Save(root, stat.Path);

            _blogData.ChangeViews(stat.PageVisits);
        }
    }

}
