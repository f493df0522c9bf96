/*
 * A full post with its lists, convertible to a listing entry.
 */
namespace LiteBlog.Common.Entities
{
    using System;
    using System.Collections.Generic;

    public class Post
    {
        /// <summary>
        /// Categories is not created here and stays null until set.
        /// </summary>
        public Post()
        {
            Documents = new List<Document>();
            Comments = new List<Comment>();
            Tags = new List<Tag>();
        }

        public string FileID { get; set; }

        public string Title { get; set; }

        public string Author { get; set; }

        public DateTime Time { get; set; }

        public DateTime UpdatedTime { get; set; }

        public List<Category> Categories { get; set; }

        public List<Tag> Tags { get; set; }

        public List<Document> Documents { get; set; }

        public string Contents { get; set; }

        public string Meta { get; set; }

        /// <summary>
        /// The approved comments, copied into the post's file.
        /// </summary>
        public List<Comment> Comments { get; set; }

        /// <summary>
        /// Copies only the listing fields. Views, FormattedTime and Type stay at their defaults,
        /// and Categories is the same list, not a copy.
        /// </summary>
        public PostInfo AsPostInfo()
        {
            return new PostInfo
            {
                FileID = FileID,
                Title = Title,
                Author = Author,
                Time = Time,
                Categories = Categories
            };
        }
    }
}
