/*
 * Maps categories between Category objects and Category elements in the category XML store. All
 * create, read, update and delete work goes to a CrudComp, and count changes go to a CountComp.
 * Both components are built around this instance, so the constructor must set the path and element
 * name before they call back into GetEntity, GetElement, UpdateElement, GetId and SetId.
 * GetCategories resolves a comma-separated id list against the full list.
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
    public class CategoryData : CountDataAccess, ICategoryData
    {
        private ICrudComp<Category> _dataComp = null;
        public CategoryData(IDataContext context, IXmlHelper xmlHelper) : base(context, xmlHelper)
        {
            _path = context.GetPath(DataStoreType.Category, null);
            _dataComp = new CrudComp<Category>(this, context, xmlHelper);
            _countComp = new CountComp(this);
            _elementName = "Category";
        }

        public bool Increment(string catId) { return _countComp.Increment(catId); }
        public bool Decrement(string catId) { return _countComp.Decrement(catId); }

        public List<Category> Get() { return _dataComp.Get(); }
        public Category Get(string id) { return _dataComp.Get(id); }
        public bool Create(Category item) { return _dataComp.Create(item); }
        public bool Update(string oldId, Category item) { return _dataComp.Update(oldId, item); }
        public bool Delete(string id) { return _dataComp.Delete(id); }
        /// <summary>
        /// The (int) casts throw when Count or Order is missing, and .Value throws when ID or Name
        /// is missing, so every stored element must carry all four attributes.
        /// </summary>
        public Category GetEntity(XElement elem)
        {
            return new Category
            {
                CatID = elem.Attribute("ID").Value,
                Name = elem.Attribute("Name").Value,
                Count = (int)elem.Attribute("Count"),
                Order = (int)elem.Attribute("Order"),
            };
        }

        public XElement GetElement(Category item)
        {
            return new XElement("Category",
                                new XAttribute("ID", item.CatID),
                                new XAttribute("Name", item.Name),
                                new XAttribute("Count", item.Count),
                                new XAttribute("Order", item.Order));
        }

        /// <summary>
        /// Count is not written here, so an update keeps the stored count; counts change through
        /// Increment and Decrement instead.
        /// </summary>
        public void UpdateElement(XElement elem, Category item)
        {
            elem.SetAttributeValue("ID", item.CatID);
            elem.SetAttributeValue("Name", item.Name);
            elem.SetAttributeValue("Order", item.Order);
        }

        public string GetId(Category item)
        {
            return item.CatID;
        }

        public void SetId(Category item, string id)
        {
            item.CatID = id;
        }

        public ICrudComp<Category> Component { get { return _dataComp; } }

        /// <summary>
        /// Ids are split on commas with empty pieces dropped, then each piece is trimmed and
        /// compared case-sensitively with CatID. For "a, b,,a" the pieces "a", " b" and "a" match
        /// categories a and b once each, returned in store order rather than input order. An empty
        /// or comma-only string returns an empty list without loading the store.
        /// </summary>
        internal List<Category> GetCategories(string csvIds)
        {
            List<Category> categories = new List<Category>();

            string[] catIds = csvIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (catIds.Length > 0)
            {
                categories = Get().Where(category => catIds.Any(catId => catId.Trim().Equals(category.CatID))).ToList();
            }
            return categories;
        }
    }

}
