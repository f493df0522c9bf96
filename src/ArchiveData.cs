/*
 * Keeps per-month counts in an XML store of ArchiveMonth elements. Increment and Decrement first
 * hand off to the inherited count component, which only edits an element that already exists.
 * Increment then creates a missing month with Count 1, and Decrement removes a month once its
 * count reaches zero. Every step reloads and saves the whole file, and Component returns this
 * instance so callers get these create and delete rules.
 */
using LiteBlog.Common.Entities;
using LiteBlog.Common.Enums;
using LiteBlog.XmlLayer.Common;
using LiteBlog.XmlLayer.Contracts;
using LiteBlog.XmlLayer.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace LiteBlog.XmlLayer
{
    public class ArchiveData : CountDataAccess, IArchiveData, ICountComp
    {
        public ArchiveData(IDataContext context, IXmlHelper xmlHelper)
            : base(context, xmlHelper)
        {
            // CountComp reads Path and ElementName from this object on every call, so values
            // assigned here, after the base constructor ran, still reach it.
            _path = context.GetPath(DataStoreType.Archive, null);
            _elementName = "ArchiveMonth";
        }

        public virtual bool Increment(string archiveId)
        {
            // False means no element has this ID yet; the ID must then parse as a positive
            // integer, so "12" creates a month with Count 1 while "abc" or "0" returns false.
            var isSuccess = _countComp.Increment(archiveId);
            if (isSuccess == false)
            {
                var archiveMonth = GetArchiveMonth(archiveId);
                isSuccess = archiveMonth != null;
                if (isSuccess)
                {
                    archiveMonth.Count = 1;
                    Create(archiveMonth);
                }
            }

            return isSuccess;
        }

        public virtual bool Decrement(string archiveId)
        {
            var isSuccess = _countComp.Decrement(archiveId);
            if (isSuccess)
            {
                // Reloads the file so the count just saved by the component is seen; a month taken
                // from 1 to 0 is then removed.
                var archives = this.Get();
                var archiveMonth = archives.SingleOrDefault(am => { return am.Id.ToString().Equals(archiveId); });

                if (archiveMonth != null)
                {
                    if (archiveMonth.Count == 0)
                    {
                        this.Delete(archiveMonth.Id);
                    }
                }
            }

            return isSuccess;
        }

        public List<ArchiveMonth> Get()
        {
            var archiveMonths = new List<ArchiveMonth>();
            var rootElem = _xmlHelper.Load(_path);
            // Each explicit int cast throws if its attribute is missing.
            foreach (var elem in rootElem.Elements("ArchiveMonth"))
            {
                var am = new LiteBlog.Common.Entities.ArchiveMonth();
                am.Id = (int)elem.Attribute("ID");
                am.Month = (int)elem.Attribute("Month");
                am.Year = (int)elem.Attribute("Year");
                am.Count = (int)elem.Attribute("Count");

                archiveMonths.Add(am);
            }
            return archiveMonths;
        }

        /// <summary>
        /// ArchiveData implements ICountComp itself, so this returns its own Increment and
        /// Decrement rather than the plain component.
        /// </summary>
        public override ICountComp Component
        {
            get { return this; }
        }

        internal void Create(ArchiveMonth archiveMonth)
        {
            var rootElem = _xmlHelper.Load(_path);
            var xmlnode = new XElement("ArchiveMonth",
                new XAttribute("ID", archiveMonth.Id),
                new XAttribute("Year", archiveMonth.Year),
                new XAttribute("Month", archiveMonth.Month),
                new XAttribute("Count", archiveMonth.Count));

            // Keeps elements in descending ID order: with IDs 30 and 10 present, a new 20 goes
            // before 10, and the smallest ID or an empty file falls through to an append.
            var isLast = true;
            foreach (var ele in rootElem.Elements("ArchiveMonth"))
            {
                int archiveId = (int)ele.Attribute("ID");
                if (archiveMonth.Id > archiveId)
                {
                    ele.AddBeforeSelf(xmlnode);

                    isLast = false;
                    break;
                }
            }

            if (isLast)
            {
                rootElem.Add(xmlnode);
            }

            _xmlHelper.Save(rootElem, _path);
        }

        internal void Delete(int archiveId)
        {
            var rootElem = _xmlHelper.Load(_path);
            // SingleOrDefault throws if two elements share the ID; the file is saved even when
            // nothing was removed.
            var xmlnode = rootElem.Elements(ElementName)
                           .SingleOrDefault(elem => (int)elem.Attribute(IdName) == archiveId);
            if (xmlnode != null)
            {
                xmlnode.Remove();
            }

            _xmlHelper.Save(rootElem, _path);
        }

        private ArchiveMonth GetArchiveMonth(string id)
        {
            ArchiveMonth archiveMonth = null;

            var archiveMonthId = 0;
            // TryParse leaves 0 on failure, so non-numeric, zero and negative IDs all yield null.
            int.TryParse(id, out archiveMonthId);
            if (archiveMonthId > 0)
            {
                archiveMonth = new ArchiveMonth(archiveMonthId);
            }

            return archiveMonth;
        }
    }
}
