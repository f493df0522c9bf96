/*
 * Stores each post or draft as its own XML file, resolved through the PostContent store by file id
 * or draft id. Load and Save map between that file and Post or DraftPost. The workflow methods
 * move posts between states: Create writes a new draft, EditPublished and Unpublish copy a
 * published post into a draft, and Publish turns a draft into a post file. Drafts are also
 * registered in the injected DraftData, and published posts in a BlogData built on each call. The
 * _path field is overwritten by Load and Delete, so it reflects only the last file they touched.
 */
namespace LiteBlog.XmlLayer
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security;
    using System.Text.RegularExpressions;
    using System.Web;

    using LiteBlog.Common.Entities;
    using LiteBlog.Common.Enums;
    using LiteBlog.XmlLayer.Common;
    using LiteBlog.XmlLayer.Contracts;
    using LiteBlog.XmlLayer.Framework;
    using LiteBlog.XmlLayer.Helpers;

    using Constants = LiteBlog.XmlLayer.Helpers.Constants;
    using System.Xml.Linq;

    #endregion

    public class PostData : DataAccess, IPostData
    {
        /// <summary>
        /// Draft registry beside the files: entries are added by Create, EditPublished and
        /// Unpublish, and removed by Delete for draft ids.
        /// </summary>
        private DraftData _draftData;

        public PostData(IDataContext context, IXmlHelper xmlHelper, DraftData draftData) :
            base(context, xmlHelper)
        {
            _draftData = draftData;
        }

        #region IPostData

        public Post Load(string fileId)
        {
            // The id's own form decides whether a DraftPost is returned and whether draft
            // attributes are read.
            bool isDraft = DraftPost.IsDraft(fileId);
            var post = isDraft ? new DraftPost() : new Post();

            // File.
            _path = GetFilePath(fileId);
            var elem = _xmlHelper.Load(_path);

            // Post.
            post.FileID = elem.Attribute("FileID").Value;
            // FileID, Title, Author, CatID and Time are required: a missing attribute makes .Value
            // throw a NullReferenceException.
            post.Title = elem.Attribute("Title").Value;
            post.Author = elem.Attribute("Author").Value;

            var catId = elem.Attribute("CatID").Value;
            // CatID holds the category ids as one string, which Save writes comma-joined;
            // CategoryData expands it into categories.
            var catData = new CategoryData(this._context, this._xmlHelper);
            post.Categories = catData.GetCategories(catId);

            var tagAttribute = elem.Attribute("TagID");
            if (tagAttribute != null)
            {
                // The catId variable is reused for tag ids; a file without TagID leaves post.Tags
                // as the Post constructor set it.
                catId = tagAttribute.Value;
                var tagData = new TagData(this._context, this._xmlHelper);
                post.Tags = tagData.GetTags(catId);
            }

            // Time must match Constants.DateTimeFormat under the invariant culture or ParseExact
            // throws; Save writes the same format and culture, so a saved time loads back the
            // same.
            post.Time = DateTime.ParseExact(elem.Attribute("Time").Value, Constants.DateTimeFormat, CultureInfo.InvariantCulture);

            var updatedAttribute = elem.Attribute("UpdatedTime");

            if (updatedAttribute != null)
            {
                post.UpdatedTime = DateTime.ParseExact(
                    updatedAttribute.Value,
                    Constants.DateTimeFormat,
                    CultureInfo.InvariantCulture);
            }
            else
            {
                // Without UpdatedTime, the update time falls back to the creation time.
                post.UpdatedTime = post.Time;
            }

            // Draft info.
            if (isDraft)
            {
                var draftPost = post as DraftPost;
                draftPost.DraftID = fileId;
                var draftType = elem.Attribute("Type").Value;
                // Type is parsed case-insensitively from the name Save writes; an unknown name
                // throws.
                draftPost.Type = (DraftType)Enum.Parse(typeof(DraftType), draftType, true);

                // OldCatID is read only for Modified drafts, matching Save, which writes it only
                // for that type; an empty OldCatID still reaches GetCategories.
                if (draftPost.Type == DraftType.Modified && elem.Attribute("OldCatID") != null)
                {
                    catId = elem.Attribute("OldCatID").Value;
                    draftPost.OldCategories = catData.GetCategories(catId);
                }
            }

            // Documents.
            var documentsElement = elem.Element("Documents");

            if (documentsElement != null)
            {
                foreach (var documentElem in documentsElement.Elements("Document"))
                {
                    var doc = new Document();
                    doc.VirtualPath = documentElem.Attribute("Path").Value;
                    // Only the Path attribute is read, and documents are appended to the list the
                    // Post already holds.
                    post.Documents.Add(doc);
                }
            }

            // Contents.
            post.Contents = HttpUtility.HtmlDecode(this._xmlHelper.GetInnerXml(elem.Element("Content")));

            // Meta.
            var meta = elem.Element("Meta");
            // Contents, read just above, is the Content element's inner XML, HTML-decoded: Save
            // stores "<p>" as text, which serializes as "&lt;p&gt;" and decodes back to "<p>".
            // Meta is optional and read as plain text.
            if (meta != null)
            {
                post.Meta = meta.Value;
            }

            // Comments come from the already loaded post element, together with the post's FileID.
            var commentData = new PostCommentData(this._context, this._xmlHelper);
            post.Comments = commentData.Get(elem, post.FileID);

            return post;
        }

        public void Save(Post post)
        {
            // A DraftPost is written under its DraftID and gets draft attributes; any other Post
            // goes under its FileID.
            var draft = post as DraftPost;

            // File.
            string path = GetFilePath(draft == null ? post.FileID : draft.DraftID);

            // Post.
            string content = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            // Title and Author go through SecurityElement.Escape because they are placed inside
            // quoted attribute values in this template. The Comments attribute takes
            // post.Comments.Count, so Comments must not be null.
            content += "<Post Title=\"{0}\" FileID=\"{1}\" Author=\"{2}\" Time=\"{3}\" UpdatedTime=\"{4}\" CatID=\"{5}\" TagID=\"{6}\" Comments=\"{7}\">";
            content += "<Documents></Documents>";
            content += "<Meta></Meta>";
            content += "<Content></Content>";
            content += "<Comments></Comments></Post>";
            var category = String.Empty;

            if (post.Categories != null && post.Categories.Count > 0)
            {
                // Ids are comma-joined, e.g. "a" and "b" give "a,b". The count guard matters
                // because Aggregate without a seed throws on an empty sequence, and a null or
                // empty list leaves CatID empty.
                category = post.Categories.Select(c => c.CatID)
                    .Aggregate((cur, next) => cur + "," + next);
            }

            var tag = String.Empty;

            if (post.Tags != null && post.Tags.Count > 0)
            {
                tag = post.Tags.Select(t => t.TagId)
                    .Aggregate((cur, next) => cur + "," + next);
            }

            content = string.Format(
                content,
                SecurityElement.Escape(post.Title),
                post.FileID,
                SecurityElement.Escape(post.Author),
                post.Time.ToString(Constants.DateTimeFormat, CultureInfo.InvariantCulture),
                post.UpdatedTime.ToString(Constants.DateTimeFormat, CultureInfo.InvariantCulture),
                category, 
                tag,
                post.Comments.Count);

            // Document nodes.
            var root = XElement.Parse(content);
            // Documents are rebuilt from post.Documents, writing only each VirtualPath as Path.
            var documents = root.Element("Documents");

            foreach (var doc in post.Documents)
            {
                var docElem = new XElement(
                    "Document",
                    new XAttribute("Path", doc.VirtualPath));
                documents.Add(docElem);
            }

            // Contents.
            root.Element("Content").Value = post.Contents ?? string.Empty;

            // Meta.
            root.Element("Meta").Value = post.Meta ?? string.Empty;

            // Comment nodes.
            var commentsElement = root.Element("Comments");
            commentsElement.RemoveAll();

            foreach (var comment in post.Comments)
            {
                // Each comment keeps ID, Name, Url, IsAuthor, Time and Ip as attributes and its
                // text as escaped element content. XAttribute rejects null values, so Name, Url
                // and Ip must be set.
                var commentElem = new XElement(
                    "Comment",
                    new XAttribute("ID", comment.ID),
                    new XAttribute("Name", comment.Name),
                    new XAttribute("Url", comment.Url),
                    new XAttribute("IsAuthor", comment.IsAuthor),
                    new XAttribute("Time", comment.Time.ToString(Constants.DateTimeFormat, CultureInfo.InvariantCulture)),
                    new XAttribute("Ip", comment.Ip));
                commentElem.Value = comment.Text;
                commentsElement.Add(commentElem);
            }

            // Draft info.
            if (draft != null)
            {
                // Type is written by name, which Load parses back.
                root.SetAttributeValue("Type", draft.Type.ToString());

                if (draft.Type == DraftType.Modified)
                {
                    category = String.Empty;

                    if (draft.OldCategories != null && draft.OldCategories.Count > 0)
                    {
                        category = draft.OldCategories.Select(c => c.CatID)
                            .Aggregate((cur, next) => cur + "," + next);
                    }

                    // OldCatID is written even when empty, so Load finds the attribute and passes
                    // an empty id string.
                    root.SetAttributeValue("OldCatID", category);
                }
            }

            // The file is replaced as a whole from the post object; nothing from the previous file
            // is merged.
            this._xmlHelper.Save(root, path);
        }

        public DraftPost Create(string title)
        {
            // A new draft has no FileID yet. Its draft id is built from a title slug that no
            // existing post file uses, plus the creation time.
            var post = new DraftPost();
            post.FileID = string.Empty;
            post.Time = post.UpdatedTime = DateTimeHelper.Now;
            post.DraftID = DraftPost.GetNewDraftID(GetUniqueFileID(title), post.Time);
            post.Title = title;
            post.Type = DraftType.New;

            string content = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            // This skeleton holds the same attributes Save writes, with empty author, category and
            // tag ids, zero comments and Type New; {2} fills both Time and UpdatedTime.
            content += "<Post Title=\"{0}\" FileID=\"{1}\" Author=\"\" Time=\"{2}\" UpdatedTime=\"{2}\" CatID=\"\" TagID=\"\" Comments=\"0\" Type=\"New\">";
            content += "<Documents></Documents>";
            content += "<Content></Content>";
            content += "<Meta></Meta>";
            content += "<Comments></Comments></Post>";
            content = string.Format(content, SecurityElement.Escape(title), post.FileID, post.Time.ToString(Constants.DateTimeFormat, CultureInfo.InvariantCulture));
            var root = XElement.Parse(content);

            // Create post.
            var path = GetFilePath(post.DraftID);
            this._xmlHelper.Save(root, path);

            // The file exists before the draft is registered. Unpublish passes the draft time as
            // the last argument, and here it is null.
            _draftData.Create(post.DraftID, string.Empty, title, new List<Category>(), null);

            return post;
        }

        public void Update(PostInfo postInfo)
        {
            // The full post is loaded so only the PostInfo fields below change; contents, tags,
            // documents and comments are kept.
            var post = Load(postInfo.FileID);

            // PostInfo.
            post.Title = postInfo.Title;
            post.Categories = postInfo.Categories;
            post.Time = postInfo.Time;
            post.Author = postInfo.Author;

            // Post.
            Save(post);

            var blogData = new BlogData(_context, _xmlHelper);
            // The post file is saved before its blog-list entry is updated.
            blogData.Update(postInfo);
        }

        public void Delete(string fileId)
        {
            this._path = GetFilePath(fileId);
            // The file goes first, and the XmlHelper shown skips a file that does not exist. Then
            // the registry is chosen by the id's form: draft ids leave DraftData, other ids leave
            // BlogData.
            this._xmlHelper.Delete(_path);

            if (DraftPost.IsDraft(fileId))
            {
                this._draftData.Delete(fileId);
            }
            else
            {
                var blogData = new BlogData(_context, _xmlHelper);
                blogData.Delete(fileId);
            }
        }

        public DraftPost EditPublished(string fileId)
        {
            //we want to get the latest saved version of the post which is why we are calling Load
            var post = Load(fileId);
            // The draft copy gets a new id from the published file id and the current time; its
            // FileID is also passed to the draft registry.
            var draft = new DraftPost(post);
            draft.DraftID = DraftPost.GetNewDraftID(fileId, DateTimeHelper.Now);
            Save(draft);

            _draftData.Create(draft.DraftID, draft.FileID, draft.Title, draft.Categories, null);

            return draft;
        }

        public string GetDraftIdIfDraftExistsForPublishedPost(string fileId)
        {
            // Look for drafts.
            return _draftData.GetDraftIdForPublishedPost(fileId);
        }

        public string Unpublish(string fileId)
        {
             // Load up the post.
             var post = Load(fileId);

             // Convert the post to a draft.
            var draft = new DraftPost(post);
            // Unlike EditPublished, this draft is typed Unpublished and its Time is reset to now
            // before saving.
            draft.DraftID = DraftPost.GetNewDraftID(fileId, DateTimeHelper.Now);
            draft.Type = DraftType.Unpublished;
            draft.Time = DateTimeHelper.Now;
            Save(draft);

            // Delete post data.
            var blogData = new BlogData(_context, _xmlHelper);
            // Only the blog-list entry is removed here, and the post's own file stays in place;
            // the draft is registered with an empty FileID and the new time.
            blogData.Delete(fileId);
            _draftData.Create(draft.DraftID, string.Empty, draft.Title, draft.Categories, draft.Time); 

            return draft.DraftID;
        }

        public string Publish(DraftPost post)
        {
            // Get draft file.
            var path = GetFilePath(post.DraftID);
            // The raw draft XML is used, not Load, so the content is carried over unchanged apart
            // from the attributes changed below.
            var root = XElement.Load(path);

            // Remove draft flag and post updated flag.
            root.Attribute("Type").Remove();
            // Type must be present on a draft file, since removing it just above throws if it is
            // absent; OldCatID is optional.
            var oldCatIdAttribute = root.Attribute("OldCatID");
            if (oldCatIdAttribute != null)
            {
                oldCatIdAttribute.Remove();
            }
            
            // Check the draft type.
            if (post.Type == DraftType.New)
            {
                // Set unique file name for the new post.
                post.FileID = GetUniqueFileID(post.Title);
                // Only new drafts get a permanent FileID here, unique among post files: the title
                // "My Post!" becomes "My-Post", or "My-Post-1" if that file exists.
                root.SetAttributeValue("FileID", post.FileID);
            }

            // Save to the corresponding file.
            path = GetFilePath(post.FileID);
            // The post file is written before Delete removes the draft file and, for an id in
            // draft form, its registry entry. Unpublished posts then have their comments
            // re-created.
            _xmlHelper.Save(root, path);

            // Delete the draft data.
            Delete(post.DraftID);

            // Check if the post is unpublished.
            if (post.Type == DraftType.Unpublished)
            {
                // Refresh comment list.
                Refresh(post.FileID);
            }

            // Get data info.
            var postInfo = post.AsPostInfo();

            // Save blog data.
            var blogData = new BlogData(_context, _xmlHelper);

            // New and Unpublished drafts add a blog-list entry; Modified drafts update the
            // existing one, marked Published.
            if (post.Type != DraftType.Modified)
            {
                blogData.Create(postInfo);
            }
            else
            {
                postInfo.Type = PostType.Published;
                blogData.Update(postInfo);
            }

            return post.FileID;
        }

        #endregion

        #region Private

        /// <summary>
        /// Returns early when there are no comments. Otherwise the post's entries in the comment
        /// store are replaced: every comment is stored again, approved, with newFileId and a fresh
        /// ID from CreateInternal, and the post's copies are saved newest first with those IDs.
        /// </summary>
        private void Refresh(string newFileId)
        {
            //STEP1: get all the comments belonging to newly generated post ordered by time descending
            var newPost = Load(newFileId);
            var comments = newPost.Comments;
            // Newest first: with comments at 10:00 and 09:00, the 10:00 one leads, and this order
            // is also the one saved back.
            comments = comments.OrderByDescending(c => c.Time).ToList();

            //get the first comment
            var newFirstComment = comments.FirstOrDefault();
            // A post without comments returns here, leaving the comment store untouched.
            if (newFirstComment == null)
                return;

            //STEP2
            //get the fileId of the oldFirstComment
            var oldFileId = newFirstComment.FileID;

            //remove the comments (belonging to the oldFirstComment) from the comment store
            var storePath = _context.GetPath(DataStoreType.Comment, null);
            // Only the first comment's FileID selects which stored comments are removed.
            var root = XElement.Load(storePath);

            root.Elements("Comment")
            .Where(elem => String.Equals((string)elem.Attribute("FileID"), oldFileId))
            .Remove();
            
            // The store is saved before any comment is re-created below.
            _xmlHelper.Save(root, storePath);
            
            //STEP3
            //Reassign new commentId to all the comments which belonged to new generated post

            CommentData commentData;
            foreach (var comment in comments)
            {
                comment.FileID = newFileId;
                comment.IsApproved = true;
                commentData = new CommentData(_context, _xmlHelper);
                // Each comment is created through a fresh CommentData, and the returned ID
                // replaces the comment's previous one.
                comment.ID = commentData.CreateInternal(comment);
            }

            
            //STEP4
            //write the comments to the new generated post file
            newPost.Comments = comments;
            Save(newPost);
        }       

        private string GetUniqueFileID(string title)
        {
            // Spaces become hyphens, then every character other than letters, digits, underscore
            // and hyphen is dropped. For example, "C# tips" gives "C-tips", and an all-symbol
            // title gives an empty name.
            var name = Regex.Replace(title.Replace(" ", "-"), "[^\\w-]", String.Empty);
            var path = GetFilePath(name);

            // On a clash, suffixes 1, 2 and so on are tried until no file exists: if my-post and
            // my-post-1 exist, my-post-2 is returned. Uniqueness is judged only by file existence.
            if (File.Exists(path))
            {
                var i = 1;
                var newName = string.Format("{0}-{1}", name, i);
                path = GetFilePath(newName);

                while (File.Exists(path))
                {
                    i++;
                    newName = string.Format("{0}-{1}", name, i);
                    path = GetFilePath(newName);
                }

                name = newName;
            }

            return name;
        }

        private string GetFilePath(string fileID)
        {
            // Posts and drafts both resolve through the PostContent store, so their ids share one
            // path space.
            return this._context.GetPath(DataStoreType.PostContent, fileID);
        }

        #endregion
    }
}
