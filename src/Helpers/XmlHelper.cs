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
        /// Overwrites the file at path with indented XML. Close flushes it.
        /// </summary>
        public void Save(XElement root, string path)
        {
            var settings = new XmlWriterSettings();
            settings.Indent = true;
            var writer = XmlWriter.Create(path, settings);
            root.Save(writer);
            writer.Close();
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
