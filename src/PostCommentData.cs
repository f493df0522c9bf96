/*
 * Reads and writes the copies of approved comments held inside each post's content file, under a
 * Comments element. The root's Comments attribute holds that post's comment count. Each write
 * method resolves the post file from a FileID into _path on every call, so one instance can serve
 * different posts. CommentData calls Create, Update and Delete after changing its own store, while
 * Get works on a post element the caller has already loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteBlog.XmlLayer.Common;
using LiteBlog.XmlLayer.Framework;
using LiteBlog.Common.Enums;
using System.Xml.Linq;
using LiteBlog.XmlLayer.Contracts;
using LiteBlog.XmlLayer.Helpers;
using System.Web;
using System.Globalization;
using LiteBlog.Common.Entities;

namespace LiteBlog.XmlLayer
{
    public class PostCommentData : DataAccess
    {
        public PostCommentData(IDataContext context, IXmlHelper xmlHelper)
            : base(context, xmlHelper)
        {
        }

        /// <summary>
        /// Post-side elements carry no FileID or approval flag, so FileID comes from the caller and
        /// IsApproved is left at its default. A post without a Comments element yields an empty
        /// list.
        /// </summary>
        internal List<Comment> Get(XElement postElem, string fileId)
        {
            List<Comment> comments = new List<Comment>();
            XElement commentsElem = postElem.Element("Comments");
            if (commentsElem != null)
            {
                foreach (XElement elem in commentsElem.Elements("Comment"))
                {
                    Comment comment = new Comment();
                    comment.FileID = fileId;
                    comment.ID = elem.Attribute("ID").Value;
                    comment.Name = elem.Attribute("Name").Value;
                    comment.Text = HttpUtility.HtmlDecode(_xmlHelper.GetInnerXml(elem));
                    comment.Url = elem.Attribute("Url").Value;
                    comment.Time = DateTime.ParseExact(elem.Attribute("Time").Value, Constants.DateTimeFormat, CultureInfo.InvariantCulture);
                    comment.Ip = elem.Attribute("Ip").Value;
                    if (elem.Attribute("IsAuthor") != null)
                        comment.IsAuthor = bool.Parse(elem.Attribute("IsAuthor").Value);
                    comments.Add(comment);
                }
            }

            return comments;
        }

        /// <summary>
        /// The root's Comments count is raised whether or not a Comments element exists to receive
        /// the comment. New copies go first, matching the order of the central store.
        /// </summary>
        internal void Create(Comment comment)
        {
            _path = _context.GetPath(DataStoreType.PostContent, comment.FileID);
            XElement root = _xmlHelper.Load(_path);
            XElement commentsElem = root.Element("Comments");

            if (commentsElem != null)
            {
                XElement elem = new XElement("Comment",
                    new XAttribute("ID", comment.ID),
                    new XAttribute("Name", comment.Name),
                    new XAttribute("Url", comment.Url ?? string.Empty),
                    new XAttribute("Time", comment.Time.ToString(Constants.DateTimeFormat, CultureInfo.InvariantCulture)),
                    new XAttribute("Ip", comment.Ip),
                    new XAttribute("IsAuthor", comment.IsAuthor));
                elem.Value = comment.Text;

                commentsElem.AddFirst(elem);
            }

            int totalComments = int.Parse(root.Attribute("Comments").Value);
            root.SetAttributeValue("Comments", ++totalComments);
            _xmlHelper.Save(root, _path);
        }

        internal void Update(Comment comment)
        {
            _path = _context.GetPath(DataStoreType.PostContent, comment.FileID);
            XElement root = _xmlHelper.Load(_path);

            // Single throws if the post holds no copy with this id.
            XElement elem = root.Element("Comments").Elements("Comment").Single(e => (string)e.Attribute("ID") == comment.ID);
            elem.SetAttributeValue("Name", comment.Name);
            elem.SetAttributeValue("Url", comment.Url ?? string.Empty);
            elem.SetAttributeValue("IsAuthor", comment.IsAuthor);
            elem.Value = comment.Text;

            _xmlHelper.Save(root, _path);
        }

        /// <summary>
        /// A missing copy is tolerated through SingleOrDefault, but the count is lowered in either
        /// case, for example from 3 to 2.
        /// </summary>
        internal void Delete(string id, string fileId)
        {
            _path = _context.GetPath(DataStoreType.PostContent, fileId);
            XElement root = _xmlHelper.Load(_path);

            XElement elem = root.Element("Comments").Elements("Comment").SingleOrDefault(e => (string)e.Attribute("ID") == id);
            if (elem != null)
                elem.Remove();

            int totalComments = int.Parse(root.Attribute("Comments").Value);
            root.SetAttributeValue("Comments", --totalComments);
            _xmlHelper.Save(root, _path);
        }
    }
}
