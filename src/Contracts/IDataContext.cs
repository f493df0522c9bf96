/*
 * Holds the data root and maps a store type and id to a path.
 */
namespace LiteBlog.XmlLayer.Contracts
{
    using LiteBlog.Common.Enums;

    public interface IDataContext
    {
        string DataPath { get; set; }

        string GetPath(DataStoreType type, string id);
    }
}
