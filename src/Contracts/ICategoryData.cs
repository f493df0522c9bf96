/*
 * Category store contract, built from shared read, write and count contracts.
 */
namespace LiteBlog.XmlLayer.Contracts
{
    using LiteBlog.Common.Entities;

    public interface ICategoryData : IData<Category>, ICrudComp<Category>, ICountComp
    {
    }
}
