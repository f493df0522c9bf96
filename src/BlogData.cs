/*
 * Keeps Blog.xml, the listing of published posts. Each entry holds a FileID, title, author,
 * formatted date, comma-separated category ids and views. Every write loads the whole file,
 * changes elements and saves it back, so no XML is cached between calls. Draft ids, scheduling and
 * the draft listing go to a DraftData made on first use. Category names are looked up through
 * CategoryData when reading, so only ids live in the listing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using LiteBlog.Common.Entities;
using LiteBlog.Common.Enums;
using LiteBlog.XmlLayer.Common;
using LiteBlog.XmlLayer.Contracts;
using LiteBlog.XmlLayer.Framework;
using LiteBlog.XmlLayer.Helpers;

namespace LiteBlog.XmlLayer
{
    /// <summary>
    /// The listing of published posts, one Post element each in Blog.xml, newest first. Drafts and
    /// scheduled posts are listed by DraftData, which this class hands their ids to.
    /// </summary>
    public class BlogData : DataAccess, IBlogData
    {
        /// <summary>
        /// Null until Drafts is first read.
        /// </summary>
        private DraftData _draftData;

        public BlogData(IDataContext context, IXmlHelper xmlHelper)
            : base(context, xmlHelper)
        {
            // These base-class fields name the file, element and id attribute that every method
            // here uses.
            _path = context.GetPath(DataStoreType.Blog, null);
            _elementName = "Post";
            _idName = "FileID";
        }

        /// <summary>
        /// Made when first needed, so that work on published posts alone never reads Draft.xml.
        /// </summary>
        private DraftData Drafts
        {
            get { return _draftData ?? (_draftData = new DraftData(_context, _xmlHelper)); }
        }

        public void Create(PostInfo postInfo)
        {
            var root = _xmlHelper.Load(_path);
            // Views is written only here; SetAttributes leaves it alone, so Update keeps the
            // count.
            var elem = new XElement(_elementName, new XAttribute(_idName, postInfo.FileID), new XAttribute("Views", postInfo.Views));
            SetAttributes(elem, postInfo);
            // AddFirst puts the newest entry on top. If "first" is created and then "second",
            // GetPublished returns second, first.
            root.AddFirst(elem);
            _xmlHelper.Save(root, _path);
        }

        /// <summary>
        /// A draft id updates the draft listing; a FileID updates the entry in place, keeping its
        /// views.
        /// </summary>
        public void Update(PostInfo postInfo)
        {
            if (DraftPost.IsDraft(postInfo.FileID))
            {
                Drafts.Update(postInfo);
                return;
            }

            // An unknown FileID changes nothing and leaves the file unsaved.
            ChangeEntry(postInfo.FileID, elem => SetAttributes(elem, postInfo));
        }

        public void Delete(string fileId)
        {
            var root = _xmlHelper.Load(_path);
            // Removes every entry with the id; an unknown id saves the file unchanged.
            root.Elements(_elementName).Where(elem => (string)elem.Attribute(_idName) == fileId).Remove();
            _xmlHelper.Save(root, _path);
        }

        public List<PostInfo> GetPublished()
        {
            var catData = new CategoryData(_context, _xmlHelper);
            var posts = new List<PostInfo>();
            foreach (var elem in _xmlHelper.Load(_path).Elements(_elementName))
            {
                var post = new PostInfo();
                post.FileID = elem.Attribute(_idName).Value;
                post.Title = elem.Attribute("Title").Value;
                post.Author = elem.Attribute("Author").Value;
                post.FormattedTime = elem.Attribute("Date").Value;
                // Parses with the same format and culture SetAttributes writes with; a Date in any
                // other form throws FormatException.
                post.Time = DateTime.ParseExact(post.FormattedTime, Constants.DateTimeFormat, CultureInfo.InvariantCulture);
                // The stored comma-separated ids are turned into categories with their names, as
                // the tests expect ("a,b" gives A, B).
                post.Categories = catData.GetCategories(elem.Attribute("CatID").Value);
                // The explicit int cast throws when the Views attribute is missing.
                post.Views = (int)elem.Attribute("Views");
                post.Type = PostType.Published;
                posts.Add(post);
            }

            return posts;
        }

        public List<PostInfo> GetScheduled()
        {
            return Drafts.GetScheduled();
        }

        /// <summary>
        /// Published posts first, then drafts.
        /// </summary>
        public List<PostInfo> Get()
        {
            var posts = GetPublished();
            // Drafts come after all published entries, so an index past the published count is a
            // draft or scheduled post.
            posts.AddRange(Drafts.Get());
            return posts;
        }

        public void Schedule(string fileId, DateTime publishDate)
        {
            Drafts.Schedule(fileId, publishDate);
        }

        /// <summary>
        /// Writes the views of every listed post that pageVisits holds, keyed by FileID.
        /// </summary>
        public void ChangeViews(Dictionary<string, PostInfo> pageVisits)
        {
            var root = _xmlHelper.Load(_path);
            foreach (var elem in root.Elements(_elementName))
            {
                PostInfo post;
                // Entries missing from pageVisits keep their views, and keys with no entry are
                // ignored.
                if (pageVisits.TryGetValue((string)elem.Attribute(_idName), out post))
                {
                    elem.SetAttributeValue("Views", post.Views);
                }
            }

            _xmlHelper.Save(root, _path);
        }

        public void ChangeAuthor(string fileID, string author)
        {
            ChangeEntry(fileID, elem => elem.SetAttributeValue("Author", author));
        }

        /// <summary>
        /// Replaces the category id in every entry's CatID list; an empty new id drops it.
        /// </summary>
        public void ChangeCategory(string oldCatId, string newCatId)
        {
            var root = _xmlHelper.Load(_path);
            foreach (var elem in root.Elements(_elementName))
            {
                // Ids are compared trimmed. For "a,b", with old "b" and new "", the list becomes
                // "a" and "", and the empty id is dropped below.
                var ids = elem.Attribute("CatID").Value.Split(',').Select(id => id.Trim() == oldCatId ? newCatId : id);
                elem.SetAttributeValue("CatID", string.Join(",", ids.Where(id => !string.IsNullOrEmpty(id))));
            }

            _xmlHelper.Save(root, _path);
        }

        private void ChangeEntry(string fileId, Action<XElement> change)
        {
            var root = _xmlHelper.Load(_path);
            // SingleOrDefault throws InvalidOperationException if two entries share the FileID.
            var elem = root.Elements(_elementName).SingleOrDefault(e => (string)e.Attribute(_idName) == fileId);
            if (elem != null)
            {
                change(elem);
                // Saves only when an entry was found and changed.
                _xmlHelper.Save(root, _path);
            }
        }

        private static void SetAttributes(XElement elem, PostInfo postInfo)
        {
            elem.SetAttributeValue("Title", postInfo.Title);
            // SetAttributeValue with null would remove Author, and GetPublished's .Value on the
            // missing attribute would then throw.
            elem.SetAttributeValue("Author", postInfo.Author ?? string.Empty);
            // Uses the invariant culture, so the text does not depend on machine settings and
            // GetPublished can parse it back.
            elem.SetAttributeValue("Date", postInfo.Time.ToString(Constants.DateTimeFormat, CultureInfo.InvariantCulture));
            // Stored as the comma-separated id list that ChangeCategory and GetPublished split on
            // commas.
            elem.SetAttributeValue("CatID", DraftData.GetCsvIds(postInfo.Categories));
        }
    }
}
