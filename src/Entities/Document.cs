namespace LiteBlog.Common.Entities
{
    /// <summary>
    /// A file attached to a post.
    /// </summary>
    public class Document
    {
        public string VirtualPath { get; set; }
    }
}
