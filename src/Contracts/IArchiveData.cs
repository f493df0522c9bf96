/*
 * Contract for reading archive months, with counters adjusted by id.
 */
namespace LiteBlog.XmlLayer.Contracts
{
    using System.Collections.Generic;

    using LiteBlog.Common.Entities;
    
    public interface IArchiveData: ICountComp
    {
        List<ArchiveMonth> Get();
    }
}
