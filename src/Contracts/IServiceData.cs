/*
 * Declares loading of service items and saving a changed list back.
 */
using System.Collections.Generic;
using LiteBlog.Common.Entities;

namespace LiteBlog.XmlLayer.Contracts
{
    public interface IServiceData
    {
        List<ServiceItem> Load();
        void Save(List<ServiceItem> svcItems);
    }
}
