/*
 * Adds count support to DataAccess: the counted attribute is named "Count", and a CountComp bound
 * to this object does the updates; Component is virtual so a subclass can supply its own counter.
 */
using LiteBlog.XmlLayer.Common;
using LiteBlog.XmlLayer.Contracts;

namespace LiteBlog.XmlLayer.Framework
{
    public class CountDataAccess : DataAccess, ICountData
    {
        protected string _countName;
        protected ICountComp _countComp;

        public CountDataAccess(IDataContext context, IXmlHelper xmlHelper)
            : base(context, xmlHelper)
        {
            _countName = "Count";
            _countComp = new CountComp(this);
        }

        public string CountName
        {
            get { return _countName; }
        }

        public virtual ICountComp Component
        {
            get { return _countComp; }
        }
    }
}
