/*
 * Returns the current time converted into the time zone given by the settings at the data path.
 */
using System;

namespace LiteBlog.XmlLayer.Helpers
{
    class DateTimeHelper
    {

        internal static DateTime Now
        {
            get
            {
                SettingsData settingsData = new SettingsData(DataContext.DataPath);
                TimeZoneInfo timeZoneInfo = settingsData.TimeZoneInfo;

                // DateTime.Now is Local-kind, so ConvertTime shifts it from the machine's zone
                // into the configured zone.
                return TimeZoneInfo.ConvertTime(DateTime.Now, timeZoneInfo);
            }
        }
    }
}
