/*
 * Resolves the folder that holds the XML data store and maps each store type to a file path inside
 * it. The folder comes from the DataPath app setting, or from the site's App_Data folder during a
 * web request when that setting is empty or missing on disk. It is cached in a field, and GetPath
 * combines that field with fixed file names, or with a per-id file under a subfolder for page and
 * post content.
 */
using LiteBlog.Common.Enums;
using LiteBlog.XmlLayer.Contracts;
using System;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Configuration;

namespace LiteBlog.XmlLayer.Framework
{
    public class DataContext : IDataContext
    {
        private string dataPath = string.Empty;

        public DataContext()
        {
            // This runs the getter once, because GetPath reads the field directly rather than the
            // property.
            this.dataPath = this.DataPath;
        }

        public string DataPath
        {
            get
            {
                if (!string.IsNullOrEmpty(this.dataPath))
                {
                    return this.dataPath;
                }

                this.dataPath = ConfigurationManager.AppSettings["DataPath"];
                // if the datapath is empty or directory doesn't exist
                if (string.IsNullOrEmpty(this.dataPath) || !Directory.Exists(this.dataPath))
                {
                    var context = HttpContext.Current;
                    // Outside a web request there is no fallback, so the configured value is
                    // returned as is, even when it is empty or names a folder that does not exist.
                    if (context != null)
                    {
                        // use the default app_data folder
                        this.dataPath = context.Server.MapPath("~/App_Data/");
                    }
                }

                return this.dataPath;
            }

            set
            {
                this.dataPath = value;
                var context = HttpContext.Current;
                if (context != null)
                {
                    var config = WebConfigurationManager.OpenWebConfiguration("~");
                    // Removing before adding keeps a single DataPath key, and Save writes it to
                    // the site's web configuration; outside a request only the field changes.
                    config.AppSettings.Settings.Remove("DataPath");
                    config.AppSettings.Settings.Add("DataPath", value.ToString());
                    config.Save();
                }
            }
        }

        public string GetPath(DataStoreType type, string id)
        {
            switch (type)
            {
                case DataStoreType.Archive:
                    return Path.Combine(this.dataPath, "Archive.xml");
                case DataStoreType.Blog:
                    return Path.Combine(this.dataPath, "Blog.xml");
                case DataStoreType.Draft:
                    return Path.Combine(this.dataPath, "Draft.xml");
                case DataStoreType.Category:
                    return Path.Combine(this.dataPath, "Category.xml");
                case DataStoreType.Comment:
                    return Path.Combine(this.dataPath, "Comment.xml");
                case DataStoreType.PageContent:
                    return GetContentPath(Path.Combine(this.dataPath, "Pages"), id);
                case DataStoreType.Page:
                    return Path.Combine(this.dataPath, "Page.xml");
                case DataStoreType.PostContent:
                    return GetContentPath(Path.Combine(this.dataPath, "Posts"), id);
                case DataStoreType.Settings:
                    return Path.Combine(this.dataPath, "Settings.xml");
                case DataStoreType.Stat:
                    return Path.Combine(this.dataPath, "Stat.xml");
                case DataStoreType.Tag:
                    return Path.Combine(this.dataPath, "Tag.xml");
                default:
                    // A store type with no case here gets an empty path.
                    return string.Empty;
            }
        }

        private static string GetContentPath(string folder, string id)
        {
            var path = Path.Combine(folder, string.Format("{0}.xml", id));
            // The folder is normalized to a full path ending in exactly one separator, so "Pages"
            // does not also accept a sibling such as "PagesOld". An id whose full path falls
            // outside the folder, such as "..\Blog", throws ArgumentException; the comparison
            // ignores case.
            var baseDir = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(path).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid file id.", "id");
            }

            return path;
        }
    }
}
