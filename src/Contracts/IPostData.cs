/*
 * Declares the post storage contract: loading and saving posts, creating and editing drafts,
 * updating, deleting, publishing and unpublishing, with most operations keyed by a file id.
 */
using LiteBlog.Common.Entities;

namespace LiteBlog.XmlLayer.Contracts
{
    public interface IPostData
    {
        Post Load(string fileId);

        void Save(Post post);

        DraftPost Create(string title);

        DraftPost EditPublished(string fileId);

        void Update(PostInfo post);

        void Delete(string fileId);

        string Publish(DraftPost post);

        string Unpublish(string fileId);

        string GetDraftIdIfDraftExistsForPublishedPost(string fileId);
    }
}
