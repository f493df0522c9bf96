namespace LiteBlog.Common.Entities
{
    public class Category
    {
        public string CatID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// How many posts use the category.
        /// </summary>
        public int Count { get; set; }

        public int Order { get; set; }
    }
}
