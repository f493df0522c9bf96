/*
 * Generic create, read, update and delete over one XML file, with IData<T> supplying the path,
 * names and mapping between entities and elements. Each operation loads the whole root and finds
 * elements by exact string match on the ID attribute. It then changes the tree and saves it back
 * only when something changed.
 */
using LiteBlog.XmlLayer.Common;
using LiteBlog.XmlLayer.Contracts;
using LiteBlog.XmlLayer.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace LiteBlog.XmlLayer.Framework
{
    internal class CrudComp<T> : ICrudComp<T>
    {
        IData<T> _data;
        IDataContext _context;
        IXmlHelper _xmlHelper;

        public CrudComp(IData<T> data, IDataContext context, IXmlHelper xmlHelper)
        {
            _data = data;
            _context = context;
            _xmlHelper = xmlHelper;
        }

        public List<T> Get()
        {
            var items = new List<T>();
            var rootElem = _xmlHelper.Load(_data.Path);
            foreach (XElement elem in rootElem.Elements(_data.ElementName))
            {
                var item = _data.GetEntity(elem);
                items.Add(item);
            }

            return items;
        }

        public T Get(string id)
        {
            var rootElem = _xmlHelper.Load(_data.Path);
            // With no match, null reaches GetEntity, so the result for an unknown ID depends on
            // that method; duplicate IDs make SingleOrDefault throw.
            var xmlnode = rootElem.Elements(_data.ElementName)
                           .SingleOrDefault(elem => (string)elem.Attribute(_data.IdName) == id);

            return _data.GetEntity(xmlnode);
        }

        public bool Create(T item)
        {
            var rootElem = _xmlHelper.Load(_data.Path);

            var id = _data.GetId(item);
            var xmlnode = rootElem.Elements(_data.ElementName)
                          .SingleOrDefault(elem => (string)elem.Attribute(_data.IdName) == id);
            // An existing ID means no write and a false result; new elements are appended at the
            // end, not sorted.
            var isCreated = xmlnode == null;
            if (isCreated)
            {
                xmlnode = _data.GetElement(item);
                rootElem.Add(xmlnode);

                _xmlHelper.Save(rootElem, _data.Path);
            }

            return isCreated;
        }

        public bool Update(string oldId, T item)
        {
            var rootElem = _xmlHelper.Load(_data.Path);
            // The lookup uses oldId rather than any ID inside item, so UpdateElement receives the
            // element stored under the old key.
            var xmlnode = rootElem.Elements(_data.ElementName)
                          .SingleOrDefault(elem => (string)elem.Attribute(_data.IdName) == oldId);

            if (xmlnode != null)
            {
                _data.UpdateElement(xmlnode, item);

                _xmlHelper.Save(rootElem, _data.Path);
            }

            return xmlnode != null;
        }

        public bool Delete(string id)
        {
            var rootElem = _xmlHelper.Load(_data.Path);
            var xmlnode = rootElem.Elements(_data.ElementName)
                           .SingleOrDefault(elem => elem.Attribute(_data.IdName).Value.Equals(id));
            if (xmlnode != null)
            {
                xmlnode.Remove();

                _xmlHelper.Save(rootElem, _data.Path);
            }

            return xmlnode != null;
        }
    }
}
