namespace LiteBlog.XmlLayer.Common
{
    using System.Xml.Linq;

    /// <summary>
    /// Loads, saves and deletes the XML files of the stores.
    /// </summary>
    public interface IXmlHelper
    {
        void Save(XElement root, string path);

        XElement Load(string path);

        string GetInnerXml(XElement elem);

        void Delete(string path);
    }
}
