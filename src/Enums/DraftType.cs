namespace LiteBlog.Common.Enums
{
    /// <summary>
    /// New: never published. Modified: an edit of a published post. Unpublished: a post taken
    /// back from the listing.
    /// </summary>
    public enum DraftType
    {
        New,
        Modified,
        Unpublished
    }
}
