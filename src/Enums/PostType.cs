/*
 * The listing state a PostInfo comes from, as the published and draft listings set it.
 */
namespace LiteBlog.Common.Enums
{
    public enum PostType
    {
        Draft,
        Schedule,
        Published
    }
}
