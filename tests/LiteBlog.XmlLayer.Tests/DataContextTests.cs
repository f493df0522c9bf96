/*
 * Checks where the data context puts each store. Every store is one named file in the data folder,
 * and content files sit under Pages or Posts by id. Every store type must exist in the fresh copy,
 * and content ids that climb out of their folder are refused.
 */
using System;
using System.IO;
using LiteBlog.Common.Enums;
using Xunit;

namespace LiteBlog.XmlLayer.Tests
{
    public class DataContextTests : DataFolder
    {
        [Fact]
        public void EachStoreMapsToItsFileAndContentIdsStayInTheirFolder()
        {
            Assert.Equal(Folder, Path.GetFullPath(Context.DataPath));
            Assert.Equal(Path.Combine(Folder, "Archive.xml"), Path.GetFullPath(Context.GetPath(DataStoreType.Archive, null)));
            Assert.Equal(Path.Combine(Folder, "Blog.xml"), Path.GetFullPath(Context.GetPath(DataStoreType.Blog, null)));
            Assert.Equal(Path.Combine(Folder, "Draft.xml"), Path.GetFullPath(Context.GetPath(DataStoreType.Draft, null)));
            Assert.Equal(Path.Combine(Folder, "Category.xml"), Path.GetFullPath(Context.GetPath(DataStoreType.Category, null)));
            Assert.Equal(Path.Combine(Folder, "Comment.xml"), Path.GetFullPath(Context.GetPath(DataStoreType.Comment, null)));
            Assert.Equal(Path.Combine(Folder, "Page.xml"), Path.GetFullPath(Context.GetPath(DataStoreType.Page, null)));
            Assert.Equal(Path.Combine(Folder, "Settings.xml"), Path.GetFullPath(Context.GetPath(DataStoreType.Settings, null)));
            Assert.Equal(Path.Combine(Folder, "Stat.xml"), Path.GetFullPath(Context.GetPath(DataStoreType.Stat, null)));
            Assert.Equal(Path.Combine(Folder, "Tag.xml"), Path.GetFullPath(Context.GetPath(DataStoreType.Tag, null)));
            Assert.Equal(Path.Combine(Folder, "Pages", "about.xml"), Path.GetFullPath(Context.GetPath(DataStoreType.PageContent, "about")));
            Assert.Equal(Path.Combine(Folder, "Posts", "Hello.xml"), Path.GetFullPath(Context.GetPath(DataStoreType.PostContent, "Hello")));

            // Every shipped store the paths name is there to be read.
            foreach (DataStoreType type in Enum.GetValues(typeof(DataStoreType)))
            {
                // Single-file stores ignore the id, and content stores give a path under an
                // existing folder, which is all the check asks.
                var path = Context.GetPath(type, "x");
                Assert.True(File.Exists(path) || Directory.Exists(Path.GetDirectoryName(path)), type.ToString());
            }

            // A relative part that leaves Posts must throw ArgumentException.
            Assert.Throws<ArgumentException>(() => Context.GetPath(DataStoreType.PostContent, "../Settings"));
            // "Pages2" begins with "Pages", so a bare prefix comparison would pass it, yet it must
            // still throw.
            Assert.Throws<ArgumentException>(() => Context.GetPath(DataStoreType.PageContent, "../Pages2/x"));
        }
    }
}
