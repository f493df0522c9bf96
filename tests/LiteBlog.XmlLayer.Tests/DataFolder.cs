using System;
using System.IO;
using System.Xml.Linq;
using LiteBlog.Common.Entities;
using LiteBlog.XmlLayer.Helpers;
using Xunit;
using FrameworkContext = LiteBlog.XmlLayer.Framework.DataContext;

// Several stores keep static fields, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LiteBlog.XmlLayer.Tests
{
    /// <summary>
    /// Lays a fresh copy of the shipped data folder at the configured DataPath for each test.
    /// </summary>
    public abstract class DataFolder
    {
        protected readonly string Folder = Path.GetFullPath(DataContext.DataPath);
        protected readonly XmlHelper Xml = new XmlHelper();
        protected readonly FrameworkContext Context;

        protected DataFolder()
        {
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }

            var shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
            foreach (var dir in Directory.GetDirectories(shipped, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.Combine(Folder, dir.Substring(shipped.Length + 1)));
            }

            foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                File.Copy(file, Path.Combine(Folder, file.Substring(shipped.Length + 1)));
            }

            // Under Mono, the first HttpUtility call hands ConfigurationManager to System.Web, which
            // reads no App.config outside ASP.NET; the setter is how such a caller sets the folder.
            Context = new FrameworkContext { DataPath = DataContext.DataPath };
        }

        /// <summary>
        /// A new PostData, as each request of the blog makes one.
        /// </summary>
        protected PostData Posts()
        {
            return new PostData(Context, Xml, new DraftData(Context, Xml));
        }

        protected string Publish(string title)
        {
            var posts = Posts();
            return posts.Publish((DraftPost)posts.Load(posts.Create(title).DraftID));
        }

        protected XElement Load(string file)
        {
            return XElement.Load(Path.Combine(Folder, file));
        }

        protected void Write(string file, string xml)
        {
            File.WriteAllText(Path.Combine(Folder, file), xml);
        }
    }
}
