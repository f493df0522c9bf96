namespace LiteBlog.Common.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using LiteBlog.Common.Enums;

    /// <summary>
    /// A post being written. Its file is named by DraftID; FileID is the published post it will
    /// replace, or empty for a new one.
    /// </summary>
    public class DraftPost : Post
    {
        /// <summary>
        /// Published FileIDs hold only word characters and hyphens, so this separator marks a
        /// draft id.
        /// </summary>
        private const char DraftSeparator = '.';

        public DraftPost()
        {
        }

        /// <summary>
        /// A Modified draft of the given post, remembering the post's categories as they were.
        /// </summary>
        public DraftPost(Post post)
        {
            FileID = post.FileID;
            Title = post.Title;
            Author = post.Author;
            Time = post.Time;
            UpdatedTime = post.UpdatedTime;
            Categories = post.Categories == null ? null : new List<Category>(post.Categories);
            Tags = post.Tags;
            Documents = post.Documents;
            Contents = post.Contents;
            Meta = post.Meta;
            Comments = post.Comments;
            Type = DraftType.Modified;
            OldCategories = post.Categories;
        }

        public string DraftID { get; set; }

        public DraftType Type { get; set; }

        public List<Category> OldCategories { get; set; }

        public static bool IsDraft(string id)
        {
            return id != null && id.IndexOf(DraftSeparator) >= 0;
        }

        /// <summary>
        /// "Hello-World" at 13 Dec 2026 10:05:01.250 gives "Hello-World.20261213100501250".
        /// </summary>
        public static string GetNewDraftID(string name, DateTime time)
        {
            return name + DraftSeparator + time.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
        }
    }
}
