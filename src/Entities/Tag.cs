namespace LiteBlog.Common.Entities
{
    public class Tag
    {
        public string TagId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// How many posts use the tag.
        /// </summary>
        public int Count { get; set; }
    }
}
