/*
 * Checks that scheduled service items load from Service.xml with their last run time, and that
 * saving writes that time back in the same text form the file uses.
 */
using System;
using System.Linq;
using LiteBlog.Common.Enums;
using Xunit;

namespace LiteBlog.XmlLayer.Tests
{
    public class ServiceDataTests : DataFolder
    {
        [Fact]
        public void TasksLoadWithTheirLastRunAndSaveIt()
        {
            Write("Service.xml", "<ServiceItems>" +
                "<ServiceItem ID=\"1\" Type=\"Feeds\" Method=\"Ping\" Frequency=\"Daily\" LastUpdated=\"never\" />" +
                "<ServiceItem ID=\"2\" Type=\"Stats\" Method=\"Save\" Frequency=\"Hourly\" LastUpdated=\"01-Jan-2026 03:30 PM\" />" +
                "</ServiceItems>");

            var items = new ServiceData(DataContext.DataPath).Load();
            // A LastUpdated value that does not parse as a date loads as DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, items[0].LastUpdated);
            Assert.Equal(FrequencyType.Daily, items[0].FrequencyType);
            Assert.Equal("Ping", items[0].Method);
            // "01-Jan-2026 03:30 PM" is read in twelve-hour form, giving 15:30.
            Assert.Equal(new DateTime(2026, 1, 1, 15, 30, 0), items[1].LastUpdated);

            items[0].LastUpdated = new DateTime(2026, 12, 13, 9, 5, 0);
            // Only the first item is passed to Save, but the reload below still finds the second
            // item with its old time, so Save does not drop items missing from the list.
            new ServiceData(DataContext.DataPath).Save(items.Take(1).ToList());

            // A time of 9:05 is written as "09:05 AM", with a zero-padded hour and an AM marker.
            Assert.Equal("13-Dec-2026 09:05 AM", (string)Load("Service.xml").Elements().First().Attribute("LastUpdated"));
            items = new ServiceData(DataContext.DataPath).Load();
            Assert.Equal(new DateTime(2026, 12, 13, 9, 5, 0), items[0].LastUpdated);
            Assert.Equal(new DateTime(2026, 1, 1, 15, 30, 0), items[1].LastUpdated);
        }
    }
}
