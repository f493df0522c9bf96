/*
 * Generic contract to list, fetch, create, update and delete items by string id. Update receives
 * the previous id alongside the item.
 */
namespace LiteBlog.XmlLayer.Contracts
{
    #region Usings

    using System.Collections.Generic;

    #endregion

    public interface ICrudComp<T>
    {
        List<T> Get();

        T Get(string id);

        bool Create(T item);

        bool Update(string oldId, T item);

        bool Delete(string id);
    }
}
