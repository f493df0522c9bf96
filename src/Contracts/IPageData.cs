/*
 * Page store contract: load, save, list and delete pages by file id, and check whether a file id
 * is unique.
 */
namespace LiteBlog.XmlLayer.Contracts
{
    #region Usings

    using System.Collections.Generic;

    using LiteBlog.Common.Entities;

    #endregion

    public interface IPageData
    {
        Page Load(string fileId);

        void Save(Page page);

        List<Page> GetPages();

        void Delete(string fileId);

        bool IsUniqueId(string fileId);
    }
}
