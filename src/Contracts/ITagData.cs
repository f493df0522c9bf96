/*
 * Tag store contract, built from shared read, write and count contracts.
 */
namespace LiteBlog.XmlLayer.Contracts
{
    using LiteBlog.Common.Entities;

    public interface ITagData : IData<Tag>, ICrudComp<Tag>, ICountComp
    {
    }
}
