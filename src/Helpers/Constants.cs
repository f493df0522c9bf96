namespace LiteBlog.XmlLayer.Helpers
{
    internal class Constants
    {
        /// <summary>
        /// Day, abbreviated month name, four-digit year, then 12-hour time with AM/PM.
        /// </summary>
        internal static readonly string DateTimeFormat = "dd-MMM-yyyy hh:mm tt";
    }
}
