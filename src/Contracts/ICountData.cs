/*
 * Store description that also names a count and exposes its counting component.
 */
namespace LiteBlog.XmlLayer.Contracts
{
    #region Usings

    #endregion

    public interface ICountData : IData
    {
        string CountName
        {
            get;
        }

        ICountComp Component
        {
            get;
        }
    }
}
