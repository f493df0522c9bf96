/*
 * Holds what every XML data class shares: the helper, the context, the store path, the element
 * name and the ID attribute name, fixed as "ID". Path and ElementName stay null until a derived
 * constructor assigns them, and components such as CountComp read them through these properties.
 */
using LiteBlog.XmlLayer.Common;
using LiteBlog.XmlLayer.Contracts;

namespace LiteBlog.XmlLayer.Framework
{
    public class DataAccess : IData
    {
        protected IXmlHelper _xmlHelper;
        protected IDataContext _context;
        protected string _path;
        protected string _idName;
        protected string _elementName;

        public DataAccess(IDataContext context, IXmlHelper xmlHelper)            
        {
            _context = context;
            _xmlHelper = xmlHelper;
            _idName = "ID";
        }

        public IXmlHelper XmlHelper
        {
            get { return _xmlHelper; }
        }

        public IDataContext DataContext
        {
            get { return _context; }
        }

        public string Path
        {
            get { return _path; }
        }

        public string IdName
        {
            get { return _idName; }
        }

        public string ElementName
        {
            get { return _elementName; }
        }
    }
}
