/*
 * Stat store contract: loading only, with no members of its own.
 */
namespace LiteBlog.XmlLayer.Contracts
{
    using LiteBlog.Common.Entities;

    public interface IStatData : ILoadComp<Stat>
    {
    }
}
