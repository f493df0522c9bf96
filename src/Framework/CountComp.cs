/*
 * Moves the count attribute of one XML element up or down by one. The path, element name, ID
 * attribute name and count attribute name come from the ICountData it was built with and are read
 * again on each call.
 */
using LiteBlog.XmlLayer.Common;
using LiteBlog.XmlLayer.Contracts;
using System.Linq;
using System.Xml.Linq;

namespace LiteBlog.XmlLayer.Framework
{
    internal class CountComp : ICountComp
    {
        ICountData _data;
        IDataContext _context;
        IXmlHelper _xmlHelper;

        public CountComp(ICountData data)
        {
            _data = data;
            _context = data.DataContext;
            _xmlHelper = data.XmlHelper;
        }

        public bool Increment(string id)
        {
            var rootElem = _xmlHelper.Load(_data.Path);
            // IDs compare as exact strings, so "5" does not match "05"; a duplicate ID makes
            // SingleOrDefault throw.
            var xmlnode = rootElem.Elements(_data.ElementName)
                           .SingleOrDefault(elem => (string)elem.Attribute(_data.IdName) == id);

            if (xmlnode != null)
            {
                var count = (int)xmlnode.Attribute(_data.CountName);
                xmlnode.SetAttributeValue(_data.CountName, ++count);

                _xmlHelper.Save(rootElem, _data.Path);
            }

            // The file is saved only when the element exists; false tells the caller that nothing
            // changed, which ArchiveData uses to create the entry.
            return xmlnode != null;
        }

        public bool Decrement(string id)
        {
            var rootElem = _xmlHelper.Load(_data.Path);
            var xmlnode = rootElem.Elements(_data.ElementName)
                           .SingleOrDefault(elem => (string)elem.Attribute(_data.IdName) == id);

            if (xmlnode != null)
            {
                var count = (int)xmlnode.Attribute(_data.CountName);
                xmlnode.SetAttributeValue(_data.CountName, --count);

                _xmlHelper.Save(rootElem, _data.Path);
            }

            return xmlnode != null;
        }
    }
}
