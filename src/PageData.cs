/*
 * Stores each site page as its own XML content file holding the title and body, while the
 * publication and menu flags live in a separate metadata store handled by PageMetaData. Save
 * updates the metadata first and then rewrites the content file. Load reads the file and merges in
 * the flags, and the listing and uniqueness checks use only the metadata.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

using LiteBlog.Common.Entities;
using LiteBlog.Common.Enums;
using LiteBlog.XmlLayer.Common;
using LiteBlog.XmlLayer.Contracts;
using LiteBlog.XmlLayer.Framework;

namespace LiteBlog.XmlLayer
{
    public class PageData : DataAccess, IPageData
    {
        private static string _dataPath;

        private PageMetaData _pageMeta;

        private static string _path = string.Empty;

        public PageData(IDataContext context, IXmlHelper xmlHelper) : base(context, xmlHelper)
        {
            _dataPath = context.DataPath;
            _pageMeta = new PageMetaData(context, xmlHelper);
        }

        /// <summary>
        /// Loads the page from file
        /// with given id
        /// </summary>
        public Page Load(string fileId)
        {
            var path = GetPath(fileId);
            var page = new Page();
            page.FileId = fileId;

            var doc = XDocument.Load(string.Format(path, fileId));
            var root = doc.Root;
            page.Title = (string)root.Attribute("Title");
            page.Body = root.Value;

            var pageMeta = this._pageMeta.Get(fileId);
            page.Published = pageMeta.Published;
            page.IncludeInHeaderMenu = pageMeta.IncludeInHeaderMenu;

            return page;
        }

        /// <summary>
        /// Saves the given page in a file
        /// with same name as Page Id
        /// </summary>
        public void Save(Page page)
        {
            // Whether a page is new is decided by its metadata entry, not by whether its content
            // file exists.
            var savedPageMeta = _pageMeta.Get(page.FileId);
            // create a new page if it doesn't exist
            if (savedPageMeta == null)
            {
                this._pageMeta.Create(page);
            }
            else
            {
                // update the page
                this._pageMeta.Update(page);
            }

            // The content file is rebuilt from scratch on every save, and a null Body is stored as
            // empty text.
            var doc = XDocument.Parse("<Page></Page>");
            doc.Root.SetAttributeValue("FileId", page.FileId);
            doc.Root.SetAttributeValue("Title", page.Title);
            doc.Root.SetValue(page.Body ?? string.Empty);
            _xmlHelper.Save(doc.Root, GetPath(page.FileId));
        }

        public List<Page> GetPages()
        {
            return this._pageMeta.Get();
        }

        public void Delete(string fileId)
        {
            // GetPath can throw for an id outside the Pages folder before anything is deleted. A
            // missing file is skipped, and the metadata entry is still removed.
            var path = GetPath(fileId);
            // delete the file
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            // remove from meta
            this._pageMeta.Delete(fileId);
        }

        public bool IsUniqueId(string fileId)
        {
            // An id counts as unique when the metadata has no entry for it, even if a content file
            // with that name exists.
            return this._pageMeta.Get(fileId) == null;
        }

        private string GetPath(string id)
        {
            return this._context.GetPath(DataStoreType.PageContent, id);
        }
    }
}
