namespace LiteBlog.Common.Entities
{
    using System;

    using LiteBlog.Common.Enums;

    /// <summary>
    /// A task that runs on a schedule: the Method of the Type named, every FrequencyType.
    /// </summary>
    public class ServiceItem
    {
        public string Id { get; set; }

        public string Type { get; set; }

        public string Method { get; set; }

        public DateTime LastUpdated { get; set; }

        public FrequencyType FrequencyType { get; set; }

        /// <summary>
        /// The file the task was read from.
        /// </summary>
        public string Path { get; set; }
    }
}
