namespace LiteBlog.Common.Enums
{
    /// <summary>
    /// The stores that DataContext.GetPath maps to a file.
    /// </summary>
    public enum DataStoreType
    {
        Archive,
        Blog,
        Draft,
        Category,
        Comment,
        PageContent,
        Page,
        PostContent,
        Settings,
        Stat,
        Tag
    }
}
