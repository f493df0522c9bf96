/*
 * Common description of an XML-backed store: its path, the context resolving paths, the XML
 * helper, and the element and id names of its records.
 */
namespace LiteBlog.XmlLayer.Contracts
{
    #region Usings


    using LiteBlog.XmlLayer.Common;

    #endregion

    public interface IData
    {
        string Path
        {
            get;
        }

        IDataContext DataContext
        {
            get;
        }

        IXmlHelper XmlHelper
        {
            get;
        }

        string ElementName
        {
            get;
        }

        string IdName
        {
            get;
        }
    }
}
