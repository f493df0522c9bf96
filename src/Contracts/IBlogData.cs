/*
 * Contract for post summary lists (published, scheduled or all), plus changing a post's author,
 * moving posts between categories and scheduling a post by file id.
 */
namespace LiteBlog.XmlLayer.Contracts
{
    #region Usings

    using System;
    using System.Collections.Generic;

    using LiteBlog.Common.Entities;

    #endregion

    public interface IBlogData
    {
        void ChangeAuthor(string fileID, string author);

        //oldCategory => newCategory

        void ChangeCategory(string oldCatId, string newCatId);

        List<PostInfo> GetPublished();

        List<PostInfo> GetScheduled();

        List<PostInfo> Get();      

        void Schedule(string fileId, DateTime publishDate);
    }
}
