/*
 * One reader comment, held for moderation and, once approved, copied into its post's file.
 */
namespace LiteBlog.Common.Entities
{
    using System;

    public class Comment
    {
        /// <summary>
        /// Numeric text, one more than the store's TotalComments, as the tests show.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// The post the comment belongs to.
        /// </summary>
        public string FileID { get; set; }

        public string Name { get; set; }

        public string Url { get; set; }

        public string Ip { get; set; }

        public string Text { get; set; }

        public DateTime Time { get; set; }

        public string FormattedTime { get; set; }

        public bool IsApproved { get; set; }

        public bool IsAuthor { get; set; }
    }
}
