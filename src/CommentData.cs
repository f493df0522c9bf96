/*
 * Keeps blog comments in a single comment XML store, one Comment element per comment, and mirrors
 * approved comments into the content file of their post through PostCommentData. Create, Update,
 * Delete and Approve first change the central store. Only for approved comments do they then
 * repeat the change on the post side, so unapproved comments exist only centrally. New ids come
 * from a TotalComments counter on the root, and reads rebuild Comment objects through
 * GetFromElement.
 */
using System;
using System.Linq;
using LiteBlog.XmlLayer.Common;
using LiteBlog.XmlLayer.Framework;
using System.Xml.Linq;
using System.Collections.Generic;
using LiteBlog.Common.Enums;
using LiteBlog.XmlLayer.Contracts;
using LiteBlog.XmlLayer.Helpers;
using System.Globalization;
using System.Web;
using LiteBlog.Common.Entities;

namespace LiteBlog.XmlLayer
{
    public class CommentData : DataAccess, ICommentData
    {
        private static string _dataPath;

        public CommentData(IDataContext context, IXmlHelper xmlHelper) : base(context, xmlHelper) {
            _path = context.GetPath(DataStoreType.Comment, null);
            _dataPath = context.DataPath;
        }

        /// <summary>
        /// Single throws when no comment or more than one comment carries the id, so a missing id
        /// surfaces as an exception rather than null.
        /// </summary>
        public Comment Get(string id)
        {
            XElement root = XElement.Load(_path);
            XElement commentElem = root.Elements("Comment").Single(elem => (string)elem.Attribute("ID") == id);
            return GetFromElement(commentElem);
        }

        public List<Comment> Get()
        {
            List<Comment> comments = new List<Comment>();
            XElement root = XElement.Load(_path);

            foreach (XElement commentElem in root.Elements("Comment"))
            {
                Comment comment = GetFromElement(commentElem);
                comments.Add(comment);
            }

            return comments;
        }

        public bool Create(Comment comment)
        {
            string commentId = CreateInternal(comment);
            comment.ID = commentId;

            if (comment.IsApproved)
            {
                PostCommentData pcd = new PostCommentData(_context, _xmlHelper);
                pcd.Create(comment);
            }

            return true;
        }

        public bool Update(string commentId, Comment comment)
        {
            UpdateInternal(comment);

            if (comment.IsApproved)
            {
                PostCommentData pcd = new PostCommentData(_context, _xmlHelper);
                pcd.Update(comment);
            }

            return true;
        }
        
        /// <summary>
        /// The comment is read before removal because its approval flag and FileID are needed
        /// afterwards to remove its copy from the post's file.
        /// </summary>
        public bool Delete(string commentId)
        {
            Comment comment = Get(commentId);

            DeleteInternal(commentId);

            if (comment.IsApproved)
            {
                PostCommentData pcd = new PostCommentData(_context, _xmlHelper);
                pcd.Delete(comment.ID, comment.FileID);
            }

            return true;
        }

        /// <summary>
        /// Only a comment not yet approved is changed. The flag is saved first and the comment is
        /// then copied into its post, so approving twice adds no second post entry. The bool cast
        /// throws if the Approved attribute is missing.
        /// </summary>
        public void Approve(string id)
        {
            XElement root = XElement.Load(_path);
            XElement commentElem = root.Elements("Comment").Single(elem => (string)elem.Attribute("ID") == id);
            if (!(bool)commentElem.Attribute("Approved"))
            {
                commentElem.SetAttributeValue("Approved", true);
                _xmlHelper.Save(root, _path);
                Comment comment = GetFromElement(commentElem);

                PostCommentData pcd = new PostCommentData(_context, _xmlHelper);
                pcd.Create(comment);
            }
        }

        /// <summary>
        /// Removes the comment from the central store only; no post file is touched.
        /// </summary>
        public void Reject(string id)
        {
            DeleteInternal(id);
        }

        /// <summary>
        /// The root's TotalComments attribute is raised before use: with 41 stored, the new comment
        /// gets id 42 and the attribute becomes 42. Deleting never lowers it, so ids are not
        /// reused. The id is returned as a string for the caller to set on the comment.
        /// </summary>
        internal string CreateInternal(Comment comment)
        {
            XElement root = _xmlHelper.Load(_path);

            int commentId = int.Parse(root.Attribute("TotalComments").Value);
            root.Attribute("TotalComments").Value = (++commentId).ToString();

            XElement commentElem = new XElement("Comment",
               new XAttribute("ID", commentId),
               new XAttribute("FileID", comment.FileID),
               new XAttribute("Name", comment.Name),
               new XAttribute("Url", comment.Url ?? string.Empty),
               new XAttribute("Ip", comment.Ip),
               new XAttribute("Time", comment.Time.ToString(Constants.DateTimeFormat, CultureInfo.InvariantCulture)),
               new XAttribute("IsAuthor", comment.IsAuthor),
               new XAttribute("Approved", comment.IsApproved));
            // Setting Value stores the text as escaped character content; GetFromElement reads it
            // back through the helper's inner XML and HTML-decodes it.
            commentElem.Value = comment.Text;
            // AddFirst keeps the newest comment at the top of the file.
            root.AddFirst(commentElem);
            _xmlHelper.Save(root, _path);

            return commentId.ToString();
        }

        /// <summary>
        /// IsAuthor is optional and stays at its default when absent. Time is kept both as the raw
        /// stored string in FormattedTime and as a DateTime parsed with the exact invariant format,
        /// which throws on any other layout.
        /// </summary>
        private Comment GetFromElement(XElement commentElem)
        {
            Comment comment = new Comment();
            comment.ID = commentElem.Attribute("ID").Value;
            comment.FileID = commentElem.Attribute("FileID").Value;
            comment.Name = commentElem.Attribute("Name").Value;
            comment.Ip = commentElem.Attribute("Ip").Value;
            comment.Url = commentElem.Attribute("Url").Value;
            comment.Text = HttpUtility.HtmlDecode(_xmlHelper.GetInnerXml(commentElem));
            comment.IsApproved = bool.Parse(commentElem.Attribute("Approved").Value);
            if (commentElem.Attribute("IsAuthor") != null)
                comment.IsAuthor = bool.Parse(commentElem.Attribute("IsAuthor").Value);
            comment.FormattedTime = commentElem.Attribute("Time").Value;
            comment.Time = DateTime.ParseExact(commentElem.Attribute("Time").Value, Constants.DateTimeFormat, CultureInfo.InvariantCulture);
            return comment;
        }

        /// <summary>
        /// Only Name, Url, IsAuthor and the text are changed; the id, FileID, Ip, Time and approval
        /// stay as stored. A null Url becomes an empty string, so the attribute stays present for
        /// GetFromElement.
        /// </summary>
        private void UpdateInternal(Comment comment)
        {
            XElement root = XElement.Load(_path);

            XElement commentElem = root.Elements("Comment").Single(elem => (string)elem.Attribute("ID") == comment.ID);

            commentElem.SetAttributeValue("Name", comment.Name);
            commentElem.SetAttributeValue("Url", comment.Url ?? string.Empty);
            commentElem.SetAttributeValue("IsAuthor", comment.IsAuthor);
            commentElem.Value = comment.Text;

            _xmlHelper.Save(root, _path);
        }

        private void DeleteInternal(string id)
        {
            XElement root = XElement.Load(_path);
            XElement commentElem = root.Elements("Comment").Single(elem => (string)elem.Attribute("ID") == id);

            commentElem.Remove();

            _xmlHelper.Save(root, _path);
        }
    }
}
