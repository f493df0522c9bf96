namespace LiteBlog.Common.Entities
{
    using System;
    using System.Collections.Generic;

    using LiteBlog.Common.Enums;

    /// <summary>
    /// A post's entry in the listing of published posts or of drafts.
    /// </summary>
    public class PostInfo
    {
        public string FileID { get; set; }

        public string Title { get; set; }

        public string Author { get; set; }

        public DateTime Time { get; set; }

        public string FormattedTime { get; set; }

        public PostType Type { get; set; }

        public List<Category> Categories { get; set; }

        public int Views { get; set; }
    }
}
