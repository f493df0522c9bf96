/*
 * Checks the page store against a fresh data folder. A page saved twice under one id keeps its
 * second version, a save that throws leaves the stored page as it was, and Delete frees the id and
 * removes the page's file.
 */
using System.IO;
using System.Linq;
using LiteBlog.Common.Entities;
using Xunit;

namespace LiteBlog.XmlLayer.Tests
{
    public class PageDataTests : DataFolder
    {
        [Fact]
        public void PagesAreSavedLoadedListedAndDeleted()
        {
            var pages = new PageData(Context, Xml);
            Assert.True(pages.IsUniqueId("about"));
            // The second save reuses the FileId "about", so it must overwrite this page rather
            // than add an entry; GetPages below lists "about" only once.
            pages.Save(new Page { FileId = "about", Title = "About", Body = "<p>Me & you</p>", Published = false, IncludeInHeaderMenu = true });
            pages.Save(new Page { FileId = "about", Title = "About me", Body = "<p>Me</p>", Published = true, IncludeInHeaderMenu = true });
            pages.Save(new Page { FileId = "contact", Title = "Contact" });

            // A second PageData instance reads the page back, so the result does not depend on the
            // instance that saved it.
            var page = new PageData(Context, Xml).Load("about");
            Assert.Equal("About me", page.Title);
            Assert.Equal("<p>Me</p>", page.Body);
            Assert.True(page.Published);
            Assert.True(page.IncludeInHeaderMenu);
            Assert.Equal(new[] { "about", "contact" }, pages.GetPages().Select(p => p.FileId));
            Assert.False(pages.IsUniqueId("about"));

            // A BEL control character is not allowed in XML 1.0, so this save throws an
            // ArgumentException of some kind, and the next line checks that the earlier body
            // survived.
            Assert.ThrowsAny<System.ArgumentException>(() => pages.Save(new Page { FileId = "about", Title = "About me", Body = "Bell \u0007" }));
            Assert.Equal("<p>Me</p>", new PageData(Context, Xml).Load("about").Body);

            pages.Delete("about");
            Assert.True(pages.IsUniqueId("about"));
            Assert.False(File.Exists(Path.Combine(Folder, "Pages", "about.xml")));
            Assert.Equal("contact", pages.GetPages().Single().FileId);
        }
    }
}
