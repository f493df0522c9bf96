namespace LiteBlog.Common.Entities
{
    /// <summary>
    /// The posts of one month. The id is yyyyMM, so 201105 is May 2011.
    /// </summary>
    public class ArchiveMonth
    {
        public ArchiveMonth()
        {
        }

        public ArchiveMonth(int id)
        {
            Id = id;
            Year = id / 100;
            Month = id % 100;
        }

        public int Id { get; set; }

        public int Year { get; set; }

        public int Month { get; set; }

        public int Count { get; set; }
    }
}
