/*
 * Finds the folder holding the XML data files, caching it after the first non-empty lookup, and
 * writes a new folder to web.config.
 */
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Configuration;
using System.Xml.XPath;

namespace LiteBlog.XmlLayer
{
    public class DataContext
    {
        /// <summary>
        /// Shared pattern for writing and parsing LastUpdated, with a 12-hour clock and an AM/PM
        /// marker.
        /// </summary>
        internal static string DateTimeFormat = "dd-MMM-yyyy hh:mm tt";

        private static string dataPath = string.Empty;

        public static string DataPath
        {
            get
            {
                if (!string.IsNullOrEmpty(dataPath))
                    return dataPath;

                dataPath = ConfigurationManager.AppSettings["DataPath"];
                // A missing setting, or one naming a folder that does not exist, falls back to
                // App_Data only during a web request; otherwise the setting is returned as it is.
                if (string.IsNullOrEmpty(dataPath) || (!Directory.Exists(dataPath)) )
                {
                    if (HttpContext.Current != null)
                        dataPath = HttpContext.Current.Server.MapPath("~/App_Data/");
                }

                return dataPath;
            }
            set
            {
                // Writes the DataPath key into the root web.config, adding it where it is absent.
                System.Configuration.Configuration rootWebConfig = WebConfigurationManager.OpenWebConfiguration("~");
                rootWebConfig.AppSettings.Settings.Remove("DataPath");
                rootWebConfig.AppSettings.Settings.Add("DataPath", value.ToString());
                rootWebConfig.Save();
            }
        }
    }
}
