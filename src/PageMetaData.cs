/*
 * Keeps a page index in one XML file, with a Page element per page carrying FileId, Title,
 * Published and IncludeInHeaderMenu attributes. Each method loads the file again from disk, so the
 * resolved path is the only state kept between calls. Each write rewrites the whole file through
 * the XML helper. Create adds a record only for a new FileId, and Update changes one only if it
 * exists. Lookups by id read the full list and filter it.
 */
namespace LiteBlog.XmlLayer
{
    #region Usings

    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using LiteBlog.Common.Entities;
    using LiteBlog.XmlLayer.Common;
    using LiteBlog.XmlLayer.Contracts;
    using LiteBlog.XmlLayer.Framework;

    #endregion

    internal class PageMetaData: DataAccess
    {
        internal PageMetaData(IDataContext context, IXmlHelper xmlHelper)
            : base(context, xmlHelper)
        {
            // The path is resolved once with a null id and reused by every method below.
            this._path = context.GetPath(LiteBlog.Common.Enums.DataStoreType.Page, null);
        }

        internal void Create(Page page)
        {
            var root = XElement.Load(_path);

            // SingleOrDefault throws if the file already holds two Page elements with this FileId,
            // so duplicates make Create, Update and Delete fail.
            var pageElem = root.Elements("Page")
                .SingleOrDefault(elem => (string)elem.Attribute("FileId") == page.FileId);

            // An existing entry is left as it is, so Create never overwrites; the file is still
            // saved either way.
            if (pageElem == null)
            {
                pageElem = new XElement(
                    "Page",
                    new XAttribute("FileId", page.FileId),
                    new XAttribute("Title", page.Title),
                    new XAttribute("Published", page.Published),
                    new XAttribute("IncludeInHeaderMenu", page.IncludeInHeaderMenu));
                root.Add(pageElem);
            }

            _xmlHelper.Save(root, _path);
        }

        internal void Update(Page page)
        {
            var root = XElement.Load(_path);

            var pageElem = root.Elements("Page")
                .SingleOrDefault(elem => (string)elem.Attribute("FileId") == page.FileId);

            // An unknown FileId changes nothing, though the file is still rewritten.
            if (pageElem != null)
            {
                pageElem.SetAttributeValue("Title", page.Title);
                pageElem.SetAttributeValue("Published", page.Published);
                pageElem.SetAttributeValue("IncludeInHeaderMenu", page.IncludeInHeaderMenu);
            }

            _xmlHelper.Save(root, _path);
        }

        internal void Delete(string fileId)
        {
            var root = XElement.Load(_path);

            var pageElem = root.Elements("Page")
                .SingleOrDefault(elem => (string)elem.Attribute("FileId") == fileId);

            if (pageElem != null)
            {
                pageElem.Remove();
            }

            _xmlHelper.Save(root, _path);
        }

        internal List<Page> Get()
        {
            var root = XElement.Load(_path);

            var pages = new List<Page>();

            foreach (var pageElem in root.Elements("Page"))
            {
                var page = new Page();
                page.Title = (string)pageElem.Attribute("Title");
                page.FileId = (string)pageElem.Attribute("FileId");
                // The bool casts throw when an attribute is missing, while the string casts above
                // yield null instead.
                page.Published = (bool)pageElem.Attribute("Published");
                page.IncludeInHeaderMenu = (bool)pageElem.Attribute("IncludeInHeaderMenu");
                pages.Add(page);
            }

            return pages;
        }

        internal Page Get(string fileId)
        {
            // Each lookup reads the whole index first; no match returns null, and two matches
            // throw.
            return this.Get().SingleOrDefault(p => p.FileId == fileId);
        }
    }
}
