/*
 * Exercises CommentData against a post the constructor publishes. Comments go into Comment.xml
 * with ids counted from its TotalComments. Only approved ones are copied into the post's file,
 * whose Comments attribute counts them. The tests cover moderation, repeated approval, updating
 * both copies, delete and reject, text the XML writer refuses, and markup round trips. Each step
 * uses a new CommentData, so every assertion reads what the files hold.
 */
using System;
using System.IO;
using System.Linq;
using LiteBlog.Common.Entities;
using Xunit;

namespace LiteBlog.XmlLayer.Tests
{
    public class CommentDataTests : DataFolder
    {
        private readonly string _fileId;

        public CommentDataTests()
        {
            // Each test gets its own published post, so the approved count starts at zero.
            _fileId = Publish("Discussed");
        }

        private Comment NewComment(string text, bool approved = false)
        {
            return new Comment { FileID = _fileId, Name = "Ann", Url = "http://example.org/", Ip = "::1", Text = text, Time = new DateTime(2026, 3, 4, 17, 5, 0), IsApproved = approved };
        }

        private int PostCount()
        {
            // The Comments attribute on the post file's root counts the approved copies.
            return (int)Load(Path.Combine("Posts", _fileId + ".xml")).Attribute("Comments");
        }

        [Fact]
        public void UnapprovedCommentWaitsInModerationOnly()
        {
            // Starting the total at 41 shows that a new id is the total plus one.
            Write("Comment.xml", "<Comments TotalComments=\"41\" />");
            var comment = NewComment("Hi");
            Assert.True(new CommentData(Context, Xml).Create(comment));

            Assert.Equal("42", comment.ID);
            var stored = new CommentData(Context, Xml).Get("42");
            Assert.Equal("Hi", stored.Text);
            Assert.Equal(_fileId, stored.FileID);
            Assert.False(stored.IsApproved);
            Assert.Equal(new DateTime(2026, 3, 4, 17, 5, 0), stored.Time);
            Assert.Equal("42", new CommentData(Context, Xml).Get().Single().ID);
            Assert.Empty(Posts().Load(_fileId).Comments);
            Assert.Equal(0, PostCount());
        }

        [Fact]
        public void ApproveCopiesTheCommentIntoThePostOnce()
        {
            new CommentData(Context, Xml).Create(NewComment("Hi"));

            new CommentData(Context, Xml).Approve("1");
            // A second approval must not add another copy, so the count stays 1.
            new CommentData(Context, Xml).Approve("1");

            var copy = Posts().Load(_fileId).Comments.Single();
            Assert.Equal("1", copy.ID);
            Assert.Equal("Hi", copy.Text);
            Assert.Equal(1, PostCount());
            Assert.True(new CommentData(Context, Xml).Get("1").IsApproved);
        }

        [Fact]
        public void ApprovedCommentIsCopiedUnderItsNewId()
        {
            new CommentData(Context, Xml).Create(NewComment("Waiting"));
            var reply = NewComment("Thanks", true);
            reply.IsAuthor = true;

            new CommentData(Context, Xml).Create(reply);

            // The waiting comment took id 1, so the reply gets 2 and its copy in the post keeps
            // that id.
            Assert.Equal("2", reply.ID);
            var copy = Posts().Load(_fileId).Comments.Single();
            Assert.Equal("2", copy.ID);
            Assert.True(copy.IsAuthor);
            Assert.Equal(1, PostCount());
        }

        [Fact]
        public void UpdateChangesTheStoreAndTheApprovedCopy()
        {
            new CommentData(Context, Xml).Create(NewComment("Typo", true));
            var comment = new CommentData(Context, Xml).Get("1");
            comment.Name = "Anna";
            comment.Url = "http://example.com/";
            comment.Text = "Fixed";

            // Update must reach both the moderation store and the copy in the post.
            Assert.True(new CommentData(Context, Xml).Update("1", comment));

            var stored = new CommentData(Context, Xml).Get("1");
            var copy = Posts().Load(_fileId).Comments.Single();
            Assert.Equal("Anna|http://example.com/|Fixed", stored.Name + "|" + stored.Url + "|" + stored.Text);
            Assert.Equal("Anna|http://example.com/|Fixed", copy.Name + "|" + copy.Url + "|" + copy.Text);
        }

        [Fact]
        public void DeleteLeavesBothStoresAndRejectOnlyModeration()
        {
            new CommentData(Context, Xml).Create(NewComment("Kept", true));
            new CommentData(Context, Xml).Create(NewComment("Deleted", true));
            new CommentData(Context, Xml).Create(NewComment("Spam"));
            // Two approved comments give two copies; the third waits unapproved.
            Assert.Equal(2, PostCount());

            Assert.True(new CommentData(Context, Xml).Delete("2"));
            // Reject removes comment 3 from moderation only; it was never copied into the post.
            new CommentData(Context, Xml).Reject("3");

            Assert.Equal("1", new CommentData(Context, Xml).Get().Single().ID);
            Assert.Equal("1", Posts().Load(_fileId).Comments.Single().ID);
            Assert.Equal(1, PostCount());
            // Comment 3 is gone, so deleting it throws instead of returning false.
            Assert.ThrowsAny<InvalidOperationException>(() => new CommentData(Context, Xml).Delete("3"));

            new CommentData(Context, Xml).Create(NewComment("Next"));
            // Ids are not reused: after 3 the next is 4, even though two comments were removed.
            // First() being the newest shows new comments go to the top.
            Assert.Equal("4", new CommentData(Context, Xml).Get().First().ID);
        }

        [Fact]
        public void TextTheWriterRejectsLeavesTheStoreAsItWas()
        {
            new CommentData(Context, Xml).Create(NewComment("Kept"));

            // U+0007 cannot be written as XML text, so saving throws. The store must keep only the
            // earlier comment, and the next create must still work.
            Assert.ThrowsAny<ArgumentException>(() => new CommentData(Context, Xml).Create(NewComment("Bell \u0007")));

            Assert.Equal("Kept", new CommentData(Context, Xml).Get().Single().Text);
            new CommentData(Context, Xml).Create(NewComment("Next"));
            Assert.Equal(2, new CommentData(Context, Xml).Get().Count);
        }

        [Fact]
        public void MarkupInTheTextComesBackAsWritten()
        {
            // Tags, a bare ampersand, an already escaped entity and quotes must come back
            // unchanged from both stores.
            const string text = "<b>bold</b> & a<b &amp; \"quoted\"";
            new CommentData(Context, Xml).Create(NewComment(text, true));

            Assert.Equal(text, new CommentData(Context, Xml).Get("1").Text);
            Assert.Equal(text, Posts().Load(_fileId).Comments.Single().Text);
        }
    }
}
