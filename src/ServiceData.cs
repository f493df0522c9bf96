/*
 * Reads service items from Service.xml in the data folder and writes their LastUpdated times back.
 * Load builds one item per ServiceItem element. Save reloads the file, updates the elements whose
 * ID matches an item, and saves the file through XmlHelper.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LiteBlog.Common.Entities;
using LiteBlog.XmlLayer.Contracts;
using LiteBlog.XmlLayer.Helpers;

namespace LiteBlog.XmlLayer
{
    public class ServiceData : IServiceData
    {
        /// <summary>
        /// Static, so every instance shares it and the latest constructor call decides which file
        /// all of them use.
        /// </summary>
        private static string _path;

        public ServiceData(string path)
        {
            // Plain concatenation, so the path must end with a separator, as the App_Data fallback
            // does.
            _path = path + "Service.xml";
        }

        public static string Path
        {
            get { return _path; }
        }

        public List<ServiceItem> Load()
        {
            List<ServiceItem> svcList = new List<ServiceItem>();

            XElement root = XElement.Load(_path);
            IEnumerable<XElement> elements = root.Elements("ServiceItem");

            ServiceItem svc;
            foreach (XElement element in elements)
            {
                svc = new ServiceItem();
                svc.Id = element.Attribute("ID").Value;
                svc.Type = element.Attribute("Type").Value;
                svc.Method = element.Attribute("Method").Value;
                // A missing or malformed LastUpdated becomes DateTime.MinValue instead of failing
                // the load.
                try
                {
                    svc.LastUpdated = System.DateTime.ParseExact(element.Attribute("LastUpdated").Value, DataContext.DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                    svc.LastUpdated = System.DateTime.MinValue;
                }
                // Unlike the date, an unknown Frequency name is not caught and aborts the whole
                // load.
                svc.FrequencyType = (LiteBlog.Common.Enums.FrequencyType)System.Enum.Parse(typeof(LiteBlog.Common.Enums.FrequencyType), element.Attribute("Frequency").Value);
                
                svc.Path = _path;
                svcList.Add(svc);
            }

            return svcList;
        }

        public void Save(List<ServiceItem> svcList)
        {
            XElement root = XElement.Load(_path);
            foreach (var item in svcList)
            {
                // Items without a matching ID are skipped, and two elements sharing an ID make
                // SingleOrDefault throw.
                XElement element = root.Elements("ServiceItem").SingleOrDefault(elem => elem.Attribute("ID").Value == item.Id);
                if (element != null)                
                    element.SetAttributeValue("LastUpdated", item.LastUpdated.ToString(DataContext.DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture));                
            }

            new XmlHelper().Save(root, _path);
        }
    }
}
