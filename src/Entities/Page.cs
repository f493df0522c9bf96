/*
 * A standalone page: file id, title, body, published state and header-menu flag.
 */
namespace LiteBlog.Common.Entities
{
    public class Page
    {
        public string FileId { get; set; }

        public string Title { get; set; }

        public string Body { get; set; }

        public bool Published { get; set; }

        public bool IncludeInHeaderMenu { get; set; }
    }
}
