/*
 * Checks that the stat store loads the visit, hit, feed and monthly counts from Stat.xml, together
 * with per-post views taken from the blog listing, and that saving writes them back. Feed counts
 * are keyed by day, and only a recent window of days is kept on save.
 */
using System;
using System.Linq;
using LiteBlog.Common.Entities;
using Xunit;

namespace LiteBlog.XmlLayer.Tests
{
    public class StatDataTests : DataFolder
    {
        [Fact]
        public void StatsLoadTheMonthAndFeedsAndSaveTheKeptWindow()
        {
            var today = Stat.GetFeedKey(DateTime.UtcNow);
            // This feed key is three days old. It still loads, but it falls outside the window
            // that Save keeps.
            var old = Stat.GetFeedKey(DateTime.UtcNow.AddDays(-3));
            Write("Stat.xml", "<Stat><Summary><Visits Count=\"10\" /><Hits Count=\"20\" /></Summary>" +
                "<Feeds><Stat id=\"" + today + "\" Count=\"4\" /><Stat id=\"" + old + "\" Count=\"6\" /></Feeds>" +
                "<MonthlyViews><Stat id=\"201001\" Count=\"8\" /></MonthlyViews></Stat>");
            // Publishing a post gives PageVisits an entry under its FileID, starting at zero
            // views.
            var fileId = Publish("Counted");

            var stat = new StatData(Context, Xml) { BlogData = new BlogData(Context, Xml) }.Load();
            Assert.Equal(10, stat.Visits);
            Assert.Equal(4, stat.Feeds[today]);
            Assert.Equal(6, stat.Feeds[old]);
            Assert.Equal(0, stat.ViewsThisMonth);
            // The stored key 201001 shows as "Jan 2010". The current month follows it even though
            // the file has no entry for that month, which is why ViewsThisMonth starts at 0.
            Assert.Equal(new[] { "Jan 2010", Stat.GetMonthFromKey(Stat.GetMonthKey(DateTime.UtcNow)) }, stat.MonthlyViews.Select(m => m.Item1));
            Assert.Equal(0, stat.PageVisits[fileId].Views);

            stat.Hits = 21;
            stat.Feeds[today] = 5;
            stat.ViewsThisMonth = 3;
            stat.PageVisits[fileId].Views = 7;
            new StatData(Context, Xml) { BlogData = new BlogData(Context, Xml) }.Save(stat);

            var root = Load("Stat.xml");
            Assert.Equal(21, (int)root.Element("Summary").Element("Hits").Attribute("Count"));
            // Only today's feed count, now 5, is written back; the key from three days ago is
            // dropped.
            Assert.Equal(today + ":5", string.Join(",", root.Element("Feeds").Elements().Select(e => e.Attribute("id").Value + ":" + e.Attribute("Count").Value)));
            // The current month is appended with its new count of 3, after the stored count of 8.
            Assert.Equal(new[] { 8, 3 }, root.Element("MonthlyViews").Elements().Select(e => (int)e.Attribute("Count")));
            // The post's views are saved to the listing that BlogData reads, so the published post
            // now reports 7.
            Assert.Equal(7, new BlogData(Context, Xml).GetPublished().Single().Views);
        }
    }
}
