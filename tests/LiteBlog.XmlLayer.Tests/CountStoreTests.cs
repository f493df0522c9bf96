/*
 * Checks the count stores for categories, tags and archive months. Create refuses a duplicate id,
 * and increment and decrement change the stored count. Update renames and changes fields but keeps
 * the stored count, not the one passed in. Archive months are kept newest first, vanish when their
 * count reaches zero, and refuse keys that are not a stored month.
 */
using System.Linq;
using LiteBlog.Common.Entities;
using Xunit;

namespace LiteBlog.XmlLayer.Tests
{
    public class CountStoreTests : DataFolder
    {
        [Fact]
        public void CategoriesAreCreatedReadUpdatedCountedAndDeleted()
        {
            var categories = new CategoryData(Context, Xml);
            Assert.True(categories.Create(new Category { CatID = "news", Name = "News", Order = 2 }));
            // A duplicate CatID returns false and the first category stays.
            Assert.False(categories.Create(new Category { CatID = "news", Name = "Other" }));

            Assert.True(categories.Increment("news"));
            Assert.True(categories.Increment("news"));
            Assert.True(categories.Decrement("news"));
            // An unknown id returns false instead of adding an entry.
            Assert.False(categories.Increment("none"));

            // The Count of 9 is ignored: two increments and one decrement leave the stored count
            // at 1.
            Assert.True(categories.Update("news", new Category { CatID = "updates", Name = "Updates", Order = 1, Count = 9 }));
            var category = new CategoryData(Context, Xml).Get("updates");
            Assert.Equal("Updates", category.Name);
            Assert.Equal(1, category.Order);
            Assert.Equal(1, category.Count);

            Assert.True(categories.Delete("updates"));
            Assert.False(categories.Delete("updates"));
            Assert.Empty(categories.Get());
        }

        [Fact]
        public void TagsAreCreatedReadUpdatedCountedAndDeleted()
        {
            var tags = new TagData(Context, Xml);
            Assert.True(tags.Create(new Tag { TagId = "xml", Name = "XML" }));
            Assert.False(tags.Create(new Tag { TagId = "xml", Name = "Other" }));

            Assert.True(tags.Increment("xml"));
            Assert.True(tags.Increment("xml"));
            Assert.True(tags.Decrement("xml"));

            Assert.True(tags.Update("xml", new Tag { TagId = "linq", Name = "LINQ", Count = 9 }));
            var tag = new TagData(Context, Xml).Get().Single();
            Assert.Equal("linq", tag.TagId);
            Assert.Equal("LINQ", tag.Name);
            Assert.Equal(1, tag.Count);

            Assert.True(tags.Delete("linq"));
            Assert.Empty(tags.Get());
        }

        [Fact]
        public void ArchiveMonthsAreAddedInDescendingOrderAndLeaveAtZero()
        {
            var archive = new ArchiveData(Context, Xml);
            // Component and the class itself count into the same file, since Get later lists
            // months added through either.
            Assert.True(archive.Component.Increment("202611"));
            Assert.True(archive.Increment("202510"));
            Assert.True(archive.Increment("202612"));
            Assert.True(archive.Increment("202612"));

            var months = new ArchiveData(Context, Xml).Get();
            Assert.Equal(new[] { 202612, 202611, 202510 }, months.Select(m => m.Id));
            Assert.Equal(2, months[0].Count);
            Assert.Equal(2026, months[0].Year);
            Assert.Equal(12, months[0].Month);

            Assert.True(archive.Decrement("202612"));
            Assert.True(archive.Component.Decrement("202611"));
            // 202611 fell to zero and is gone; 202612 drops from 2 to 1.
            Assert.Equal(new[] { 202612, 202510 }, archive.Get().Select(m => m.Id));
            Assert.Equal(1, archive.Get()[0].Count);

            // "May" is not a yyyyMM key and 202001 has no entry, so both return false and nothing
            // is added.
            Assert.False(archive.Increment("May"));
            Assert.False(archive.Decrement("202001"));
            Assert.Equal(2, archive.Get().Count);
        }
    }
}
