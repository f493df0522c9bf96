/*
 * Keeps the blog's drafts and scheduled posts as Draft elements under one XML root, which is
 * loaded once in the constructor and then held in memory. Reads turn elements into PostInfo
 * objects. Create, Update, Delete and Schedule edit the in-memory tree and then write the whole
 * root back to the same path. Drafts are keyed by their FileID attribute, and OriginalFileId links
 * a draft to the published post it was made from.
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
    public class DraftData : DataAccess
    {
        private XElement _root;

        public DraftData(IDataContext context, IXmlHelper xmlHelper)
            : base(context, xmlHelper)
        {
            this._path = context.GetPath(DataStoreType.Draft, null);
            // The file is read only here, so this instance's tree shows the file as it was at
            // construction plus this instance's own edits.
            this._root = this._xmlHelper.Load(this._path);
        }

        /// <summary>
        /// returns all drafts
        /// </summary>
        internal List<PostInfo> Get()
        {
            var drafts = new List<PostInfo>();

            foreach (var draft in this._root.Elements("Draft"))
            {
                var newDraft = new PostInfo();
                newDraft.Title = draft.Attribute("Title").Value;
                newDraft.FileID = draft.Attribute("FileID").Value;

                // draft is also schedule
                if (draft.Attribute("Scheduled") != null)
                {
                    // A Scheduled attribute takes precedence over Date, so such an element is
                    // reported as PostType.Schedule with the scheduled time.
                    newDraft.FormattedTime = draft.Attribute("Scheduled").Value;
                    // ParseExact with the invariant culture needs the stored text to match
                    // Constants.DateTimeFormat exactly; otherwise a FormatException stops the
                    // whole listing.
                    newDraft.Time = DateTime.ParseExact(draft.Attribute("Scheduled").Value, Constants.DateTimeFormat, CultureInfo.InvariantCulture);
                    newDraft.Type = PostType.Schedule;
                }
                else
                {
                    newDraft.FormattedTime = draft.Attribute("Date").Value;
                    newDraft.Time = DateTime.ParseExact(draft.Attribute("Date").Value, Constants.DateTimeFormat, CultureInfo.InvariantCulture);
                    newDraft.Type = PostType.Draft;
                }

                drafts.Add(newDraft);
            }

            return drafts;
        }

        internal void Create(string draftId, string fileId, string title, List<Category> categories, DateTime? time = null)
        {
            if (!time.HasValue)
            {
                time = DateTimeHelper.Now;
            }

            // The draft gets draftId as its own FileID, and fileId is stored only in
            // OriginalFileId, which is what GetDraftIdForPublishedPost later matches on.
            var newPost = new XElement("Draft", new object[]{
                    new XAttribute  ("FileID",     draftId), // need a new file since this will be a separate post
                    new XAttribute  ("OriginalFileId", fileId), // keep track of original post
                    new XAttribute  ("Title",      title),
                    new XAttribute  ("CatID",      GetCsvIds(categories)),
                    new XAttribute("Date",       time.Value.ToString(Constants.DateTimeFormat, CultureInfo.InvariantCulture))
                });

            // add newpost to the root
            this._root.Add(newPost);

            // save the document            
            this._xmlHelper.Save(this._root, this._path);
        }

        internal void Update(PostInfo postInfo)
        {
            // SingleOrDefault returns null when no draft has this FileID and throws
            // InvalidOperationException when more than one does, so FileIDs must stay unique.
            var draft = (from elem in this._root.Elements("Draft")
                         where (string)elem.Attribute("FileID") == postInfo.FileID
                         select elem).SingleOrDefault();

            if (draft != null)
            {
                // Only Title, Date and CatID are rewritten; Scheduled and OriginalFileId are left
                // alone, so a scheduled draft stays scheduled after an update.
                draft.SetAttributeValue("Title", postInfo.Title);
                draft.SetAttributeValue("Date", postInfo.Time.ToString(Constants.DateTimeFormat, CultureInfo.InvariantCulture));
                draft.SetAttributeValue("CatID", GetCsvIds(postInfo.Categories));
            }

            // The root is saved even when no draft matched, which writes the tree back unchanged.
            this._xmlHelper.Save(this._root, this._path);
        }

        internal void Delete(string draftId)
        {
            var draft = (from elem in this._root.Elements("Draft")
                         where (string)elem.Attribute("FileID") == draftId
                         select elem).SingleOrDefault();

            if (draft != null)
            {
                draft.Remove();
            }

            this._xmlHelper.Save(this._root, this._path);
        }

        /// <summary>
        /// Returns the draft id of the post
        /// with the given fileId
        /// Returns empty if not found
        /// </summary>
        internal string GetDraftIdForPublishedPost(string fileId)
        {
            // Matches on OriginalFileId rather than FileID. Two drafts made from the same
            // published post would make SingleOrDefault throw.
            var draft = (from elem in this._root.Elements("Draft")
                         where (string)elem.Attribute("OriginalFileId") == fileId
                         select elem).SingleOrDefault();

            if (draft == null)
            {
                return string.Empty;
            }

            return draft.Attribute("FileID").Value;
        }

        internal void Schedule(string draftId, DateTime publishDate)
        {
            var draft = (from elem in this._root.Elements("Draft")
                         where (string)elem.Attribute("FileID") == draftId
                         select elem).SingleOrDefault();

            if (draft != null)
            {
                // SetAttributeValue either adds Scheduled or overwrites it, so rescheduling
                // replaces the earlier time, and Get and GetScheduled then report the draft as
                // PostType.Schedule.
                draft.SetAttributeValue("Scheduled", publishDate.ToString(Constants.DateTimeFormat, CultureInfo.InvariantCulture));
            }

            this._xmlHelper.Save(this._root, this._path);
        }

        internal List<PostInfo> GetScheduled()
        {
            var schedules = new List<PostInfo>();

            var drafts = from elem in this._root.Elements("Draft")
                         where elem.Attribute("Scheduled") != null
                         select elem;

            foreach (var draft in drafts)
            {
                var schedulePost = new PostInfo();
                schedulePost.Title = draft.Attribute("Title").Value;
                schedulePost.FileID = draft.Attribute("FileID").Value;
                schedulePost.Time = DateTime.ParseExact(draft.Attribute("Scheduled").Value, LiteBlog.XmlLayer.Helpers.Constants.DateTimeFormat, CultureInfo.InvariantCulture);
                schedulePost.Type = PostType.Schedule;

                schedules.Add(schedulePost);
            }

            return schedules;
        }

        internal static string GetCsvIds(List<Category> categories)
        {
            var ids = string.Empty;
            if (categories != null && categories.Count > 0)
            {
                // Joins the CatIDs with commas, so CatIDs 3, 7 and 9 give "3,7,9" and a single
                // category gives just its id. The guard returns an empty string for null or empty
                // lists, because Aggregate without a seed throws on an empty sequence.
                ids = categories.Select(c => c.CatID).Aggregate(
                        (cur, next) => cur + "," + next);
            }

            return ids;
        }
    }
}
