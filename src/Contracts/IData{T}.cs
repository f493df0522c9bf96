/*
 * Typed store description that converts between entities and XML elements, reads and sets entity
 * ids, and exposes the matching CRUD component.
 */
namespace LiteBlog.XmlLayer.Contracts
{
    #region Usings

    using System.Xml.Linq;

    #endregion

    public interface IData<T> : IData
    {
        T GetEntity(XElement elem);

        XElement GetElement(T item);

        void UpdateElement(XElement elem, T item);

        string GetId(T item);

        void SetId(T item, string id);

        ICrudComp<T> Component
        {
            get;
        }
    }
}
