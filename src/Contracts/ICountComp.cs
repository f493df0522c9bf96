/*
 * Contract to raise or lower a count by id, reporting success.
 */
namespace LiteBlog.XmlLayer.Contracts
{
    #region Usings

    #endregion

    public interface ICountComp
    {
        bool Increment(string id);

        bool Decrement(string id);
    }
}
