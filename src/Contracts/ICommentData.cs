/*
 * Comment CRUD contract with approve and reject operations by comment id.
 */
namespace LiteBlog.XmlLayer.Contracts
{
    #region Usings

    using LiteBlog.Common.Entities;

    #endregion

    public interface ICommentData : ICrudComp<Comment>
    {
        void Approve(string id);

        void Reject(string id);
    }
}
