/*
 * Maps tags between Tag objects and Tag elements in the tag XML store. Create, read, update and
 * delete work goes to a CrudComp and count changes go to a CountComp, both of which call back into
 * this class to translate elements. Tag elements use an "Id" attribute rather than "ID", so the
 * constructor sets _idName accordingly. GetTags resolves a comma-separated id list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteBlog.XmlLayer.Contracts;
using LiteBlog.XmlLayer.Common;
using LiteBlog.XmlLayer.Framework;
using LiteBlog.Common.Enums;
using System.Xml.Linq;
using LiteBlog.Common.Entities;

namespace LiteBlog.XmlLayer
{
    public class TagData : CountDataAccess, ITagData
    {
        private ICrudComp<Tag> _dataComp = null;

        public TagData(IDataContext context, IXmlHelper xmlHelper) : base(context, xmlHelper)
        {
            _path = context.GetPath(DataStoreType.Tag, null);
            _dataComp = new CrudComp<Tag>(this, context, xmlHelper);
            _countComp = new CountComp(this);
            _elementName = "Tag";
            _idName = "Id";
        }

        /// <summary>
        /// Pieces are trimmed and compared case-sensitively with TagId, and results follow store
        /// order. An empty or comma-only string returns an empty list without loading the store.
        /// </summary>
        internal List<Tag> GetTags(string csvIds)
        {
            List<Tag> tags = new List<Tag>();

            string[] tagIds = csvIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (tagIds.Length > 0)
            {
                tags = Get().Where(t => tagIds.Any(tagId => tagId.Trim().Equals(t.TagId))).ToList();
            }

            return tags;
        }

        /// <summary>
        /// The (int) cast throws when Count is missing, and .Value throws when Id or Name is
        /// missing.
        /// </summary>
        public Tag GetEntity(XElement elem)
        {
            return new Tag
            {
                TagId = elem.Attribute("Id").Value,
                Name = elem.Attribute("Name").Value,
                Count = (int)elem.Attribute("Count")
            };
        }

        public XElement GetElement(Tag item)
        {
            return new XElement("Tag",
                                new XAttribute("Id", item.TagId),
                                new XAttribute("Name", item.Name),
                                new XAttribute("Count", item.Count));
        }

        /// <summary>
        /// Count is left as stored; it changes through Increment and Decrement.
        /// </summary>
        public void UpdateElement(XElement elem, Tag item)
        {
            elem.SetAttributeValue("Id", item.TagId);
            elem.SetAttributeValue("Name", item.Name);
        }

        public string GetId(Tag item)
        {
            return item.TagId;
        }

        public void SetId(Tag tag, string id)
        {
            tag.TagId = id;
        }

        public bool Increment(string id) { return _countComp.Increment(id); }
        public bool Decrement(string id) { return _countComp.Decrement(id); }

        public List<Tag> Get() { return _dataComp.Get(); }
        public Tag Get(string id) { return _dataComp.Get(id); }
        public bool Create(Tag item) { return _dataComp.Create(item); }
        public bool Update(string oldId, Tag item) { return _dataComp.Update(oldId, item); }
        public bool Delete(string id) { return _dataComp.Delete(id); }

        /// <summary>
        /// This is an explicit interface implementation, so Component is reachable only through an
        /// IData&lt;Tag&gt; reference.
        /// </summary>
        ICrudComp<Tag> IData<Tag>.Component { get { return _dataComp; } }

    }
}
