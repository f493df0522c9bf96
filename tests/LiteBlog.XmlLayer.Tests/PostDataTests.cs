/*
 * Exercises the post store through the Posts and Publish helpers, checking both the post files
 * under Posts and the listing that BlogData returns. Each step uses a fresh PostData, as each
 * request of the blog does, so no test relies on one instance lasting between calls. The tests
 * follow a draft through create, save, update and publish, then through editing a published post,
 * unpublishing a post with comments, deleting, and a round trip of text that needs XML escaping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LiteBlog.Common.Entities;
using LiteBlog.Common.Enums;
using Xunit;

namespace LiteBlog.XmlLayer.Tests
{
    public class PostDataTests : DataFolder
    {
        [Fact]
        public void CreateMakesAListedDraftDatedInTheBlogsZoneThatSavesAndUpdates()
        {
            // Settings.xml is replaced with only a time zone, so the draft's time must come from
            // that zone and not from the machine's zone.
            Write("Settings.xml", "<Settings><TimeZone>Asia/Tokyo</TimeZone></Settings>");
            // Category "a" must exist so that the Update below can name it by CatID alone and the
            // load can resolve its Name "A".
            new CategoryData(Context, Xml).Create(new Category { CatID = "a", Name = "A" });
            var draftId = Posts().Create("First draft").DraftID;

            var listed = new BlogData(Context, Xml).Get().Single();
            Assert.Equal(draftId, listed.FileID);
            Assert.Equal(PostType.Draft, listed.Type);
            var draft = (DraftPost)Posts().Load(draftId);
            Assert.Equal(DraftType.New, draft.Type);
            Assert.Equal("First draft", draft.Title);
            var tokyo = TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById("Asia/Tokyo"));
            // Tokyo runs nine hours ahead of UTC, so a draft dated in UTC would be about 540
            // minutes off. The window of 0 to 2 minutes allows only for the time the test takes.
            Assert.InRange((tokyo - draft.Time).TotalMinutes, 0, 2);

            draft.Contents = "Body";
            Posts().Save(draft);
            var time = new DateTime(2026, 5, 1, 9, 0, 0);
            // Update carries only listing fields, so the Contents saved just before it must
            // survive.
            Posts().Update(new PostInfo { FileID = draftId, Title = "Renamed", Author = "Ann", Time = time, Categories = new List<Category> { new Category { CatID = "a" } } });

            var post = Posts().Load(draftId);
            Assert.Equal("Renamed", post.Title);
            Assert.Equal("Body", post.Contents);
            Assert.Equal("A", post.Categories.Single().Name);
            listed = new BlogData(Context, Xml).Get().Single();
            Assert.Equal("Renamed", listed.Title);
            Assert.Equal(time, listed.Time);
        }

        [Fact]
        public void PublishOfANewDraftListsItUnderAFileIdFromItsTitle()
        {
            // The "!" is dropped and the space becomes a hyphen, and a second post with the same
            // title gets the suffix "-1".
            Assert.Equal("Hello-World", Publish("Hello World!"));
            Assert.Equal("Hello-World-1", Publish("Hello World!"));

            // The listing returns the newer post first.
            Assert.Equal(new[] { "Hello-World-1", "Hello-World" }, new BlogData(Context, Xml).Get().Select(p => p.FileID));
            // After publishing, Draft.xml holds no entries and only the two published files remain
            // under Posts.
            Assert.Empty(Load("Draft.xml").Elements());
            Assert.Equal(2, Directory.GetFiles(Path.Combine(Folder, "Posts"), "*.xml").Length);
            var post = Posts().Load("Hello-World");
            Assert.IsNotType<DraftPost>(post);
            Assert.Equal("Hello World!", post.Title);
        }

        [Fact]
        public void EditPublishedMakesAModifiedDraftThatPublishesInPlace()
        {
            var fileId = Publish("Original");
            Publish("Other");
            // An empty string, not null, means that no draft is editing this post.
            Assert.Equal(string.Empty, Posts().GetDraftIdIfDraftExistsForPublishedPost(fileId));

            // EditPublished makes a Modified draft linked back to the published FileID, so the
            // lookup on the next line now finds it.
            var draft = Posts().EditPublished(fileId);
            Assert.Equal(DraftType.Modified, draft.Type);
            Assert.Equal(draft.DraftID, Posts().GetDraftIdIfDraftExistsForPublishedPost(fileId));

            var edited = (DraftPost)Posts().Load(draft.DraftID);
            Assert.Equal(fileId, edited.FileID);
            edited.Title = "Edited";
            edited.Contents = "New text";
            Posts().Save(edited);
            // Publishing a Modified draft returns the original FileID, so the post keeps its file
            // name even though its title changed.
            Assert.Equal(fileId, Posts().Publish(edited));

            // Exactly two entries remain. The draft's own listing entry is gone, and the published
            // entry now carries the new title.
            Assert.Equal(new[] { "Other:Other", fileId + ":Edited" }, new BlogData(Context, Xml).Get().Select(p => p.FileID + ":" + p.Title));
            Assert.Equal("New text", Posts().Load(fileId).Contents);
            Assert.Equal(string.Empty, Posts().GetDraftIdIfDraftExistsForPublishedPost(fileId));
        }

        [Fact]
        public void UnpublishedPostComesBackWithItsCommentsStoredOnce()
        {
            var fileId = Publish("Commented");
            var comments = new CommentData(Context, Xml);
            comments.Create(new Comment { FileID = fileId, Name = "Ann", Ip = "::1", Text = "First", Time = new DateTime(2026, 1, 1, 8, 0, 0) });
            comments.Create(new Comment { FileID = fileId, Name = "Bob", Ip = "::1", Text = "Second", Time = new DateTime(2026, 1, 2, 8, 0, 0) });
            // The strings "1" and "2" are the IDs the test expects the store to give the first two
            // comments in this data folder.
            comments.Approve("1");
            comments.Approve("2");

            // Unpublish turns the post into a draft, so nothing stays published and the only
            // listing entry is the draft.
            var draftId = Posts().Unpublish(fileId);
            Assert.Empty(new BlogData(Context, Xml).GetPublished());
            var draft = (DraftPost)Posts().Load(draftId);
            Assert.Equal(DraftType.Unpublished, draft.Type);
            Assert.Equal(draftId, new BlogData(Context, Xml).Get().Single().FileID);

            // Republishing an Unpublished draft brings the post back under its old FileID.
            Assert.Equal(fileId, Posts().Publish(draft));
            Assert.Equal(fileId, new BlogData(Context, Xml).Get().Single().FileID);
            var copies = Posts().Load(fileId).Comments;
            // The comments come back newest first, because "Second" is dated a day after "First".
            Assert.Equal(new[] { "Second", "First" }, copies.Select(c => c.Text));
            var stored = new CommentData(Context, Xml).Get();
            // The post's comment IDs match the stored IDs one for one, so republishing added no
            // duplicate comment records.
            Assert.Equal(copies.Select(c => c.ID).OrderBy(id => id), stored.Select(c => c.ID).OrderBy(id => id));
            Assert.All(stored, c => Assert.True(c.IsApproved));
            Assert.All(stored, c => Assert.Equal(fileId, c.FileID));
            // The Comments attribute on the post file holds the count of its comments, which is 2
            // here.
            Assert.Equal(2, (int)Load(Path.Combine("Posts", fileId + ".xml")).Attribute("Comments"));
        }

        [Fact]
        public void DeleteRemovesTheFileAndTheListingEntry()
        {
            var fileId = Publish("Gone");
            var draftId = Posts().Create("Draft").DraftID;

            // Delete accepts a draft ID as well as a published FileID. Both must leave no listing
            // entry and no file behind.
            Posts().Delete(draftId);
            Posts().Delete(fileId);

            Assert.Empty(new BlogData(Context, Xml).Get());
            Assert.Empty(Directory.GetFiles(Path.Combine(Folder, "Posts"), "*.xml"));
        }

        [Fact]
        public void LoadReturnsWhatSaveWrote()
        {
            new CategoryData(Context, Xml).Create(new Category { CatID = "a", Name = "A" });
            new CategoryData(Context, Xml).Create(new Category { CatID = "b", Name = "B" });
            new TagData(Context, Xml).Create(new Tag { TagId = "x", Name = "X" });
            var draftId = Posts().Create("Plain").DraftID;

            var post = Posts().Load(draftId);
            // Apostrophes, quotes, ampersands and angle brackets must come back after the save and
            // load exactly as they were set.
            post.Title = "Tom's \"best\" & <worst>";
            post.Author = "A & \"B\"";
            post.Categories = new List<Category> { new Category { CatID = "b" } };
            post.Tags = new List<Tag> { new Tag { TagId = "x" } };
            post.Documents.Add(new Document { VirtualPath = "/files/a b.pdf" });
            post.Meta = "m & n";
            // Contents holds an unmatched "<", a bare "&" and an "&amp;" entity. Load must return
            // it character for character, so the entity is neither decoded nor escaped again.
            post.Contents = "<p>a<b & c &amp; d</p>";
            Posts().Save(post);

            var loaded = Posts().Load(draftId);
            Assert.Equal(post.Title, loaded.Title);
            Assert.Equal(post.Author, loaded.Author);
            Assert.Equal("B", loaded.Categories.Single().Name);
            Assert.Equal("X", loaded.Tags.Single().Name);
            Assert.Equal("/files/a b.pdf", loaded.Documents.Single().VirtualPath);
            Assert.Equal("m & n", loaded.Meta);
            Assert.Equal("<p>a<b & c &amp; d</p>", loaded.Contents);
        }
    }
}
