using System;
using System.Xml.Linq;

namespace LiteBlog.XmlLayer
{
    /// <summary>
    /// The blog's settings in Settings.xml; the file is read on every call.
    /// </summary>
    public class SettingsData
    {
        private string _path;

        public SettingsData(string path)
        {
            // Plain concatenation, as in ServiceData: path must end with a separator.
            _path = path + "Settings.xml";
        }

        /// <summary>
        /// The zone named in the TimeZone element, by its system id, such as "UTC".
        /// </summary>
        public TimeZoneInfo TimeZoneInfo
        {
            get
            {
                XElement root = XElement.Load(_path);
                return TimeZoneInfo.FindSystemTimeZoneById(root.Element("TimeZone").Value);
            }
        }
    }
}
