/*
 * Contract to load one whole value of T and save it back.
 */
namespace LiteBlog.XmlLayer.Contracts
{
    #region Usings

    #endregion

    public interface ILoadComp<T>
    {
        T Load();

        void Save(T item);
    }
}
