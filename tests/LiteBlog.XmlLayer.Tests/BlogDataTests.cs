/*
 * Checks BlogData over a fresh data folder. Published entries come back newest first, with
 * category names, time and type. A scheduled draft appears in the scheduled list and after the
 * published posts. Author and category changes rewrite the stored entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteBlog.Common.Entities;
using LiteBlog.Common.Enums;
using Xunit;

namespace LiteBlog.XmlLayer.Tests
{
    public class BlogDataTests : DataFolder
    {
        [Fact]
        public void ListingPublishesSchedulesAndChangesEntries()
        {
            new CategoryData(Context, Xml).Create(new Category { CatID = "a", Name = "A" });
            new CategoryData(Context, Xml).Create(new Category { CatID = "b", Name = "B" });
            var blog = new BlogData(Context, Xml);
            blog.Create(new PostInfo { FileID = "first", Title = "First", Author = "Ann", Time = new DateTime(2026, 1, 2, 10, 0, 0), Categories = new List<Category> { new Category { CatID = "a" }, new Category { CatID = "b" } } });
            // Created after "first", so it is listed first, since Create adds entries at the top.
            blog.Create(new PostInfo { FileID = "second", Title = "Second", Author = "Ann", Time = new DateTime(2026, 2, 2, 10, 0, 0) });
            var draftId = Posts().Create("Later").DraftID;

            // A new instance, so reads come from the files rather than from the earlier object.
            blog = new BlogData(Context, Xml);
            var published = blog.GetPublished();
            Assert.Equal(new[] { "second", "first" }, published.Select(p => p.FileID));
            Assert.Equal(new[] { "A", "B" }, published[1].Categories.Select(c => c.Name));
            Assert.Equal(new DateTime(2026, 1, 2, 10, 0, 0), published[1].Time);
            Assert.Equal(PostType.Published, published[1].Type);

            blog.Schedule(draftId, new DateTime(2027, 1, 1, 8, 0, 0));
            var scheduled = new BlogData(Context, Xml).GetScheduled().Single();
            Assert.Equal(draftId, scheduled.FileID);
            Assert.Equal(new DateTime(2027, 1, 1, 8, 0, 0), scheduled.Time);

            var all = new BlogData(Context, Xml).Get();
            Assert.Equal(new[] { "second", "first", draftId }, all.Select(p => p.FileID));
            Assert.Equal(PostType.Schedule, all[2].Type);

            blog.ChangeAuthor("first", "Bob");
            blog.ChangeCategory("a", "c");
            // The new id is empty, so "b" is dropped, and "a" was already renamed, which leaves
            // "c".
            blog.ChangeCategory("b", "");
            var first = Load("Blog.xml").Elements().Single(e => (string)e.Attribute("FileID") == "first");
            Assert.Equal("Bob", (string)first.Attribute("Author"));
            Assert.Equal("c", (string)first.Attribute("CatID"));
            // Index 0 is "second", whose author is unchanged; only "first" was edited.
            Assert.Equal("Ann", new BlogData(Context, Xml).GetPublished()[0].Author);
        }
    }
}
