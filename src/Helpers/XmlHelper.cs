namespace LiteBlog.XmlLayer.Helpers
{
    #region Usings

    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;

    using LiteBlog.XmlLayer.Common;

    #endregion

    public class XmlHelper : IXmlHelper
    {
        /// <summary>
        /// Writes indented XML into memory, then overwrites the file at path with it, so a write
        /// the writer rejects leaves the file as it was and holds no handle on it.
        /// </summary>
        public void Save(XElement root, string path)
        {
            var settings = new XmlWriterSettings();
            settings.Indent = true;
            var buffer = new System.IO.MemoryStream();
            var writer = XmlWriter.Create(buffer, settings);
            root.Save(writer);
            writer.Close();
            System.IO.File.WriteAllBytes(path, buffer.ToArray());
        }

        public XElement Load(string path)
        {
            return XElement.Load(path);
        }

        /// <summary>
        /// Node strings keep entities escaped, so text "a&lt;b" yields "a&amp;lt;b".
        /// </summary>
        public string GetInnerXml(XElement elem)
        {
            StringBuilder innerXml = new StringBuilder();
            elem.Nodes().ToList().ForEach(node => innerXml.Append(node.ToString()));

            return innerXml.ToString();
        }

        /// <summary>
        /// Deleting a missing file is a no-op.
        /// </summary>
        public void Delete(string path)
        {
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
        }
    }
}
