namespace LiteBlog.Common.Enums
{
    /// <summary>
    /// How often a service task runs; Service.xml names it in the Frequency attribute.
    /// </summary>
    public enum FrequencyType
    {
        Hourly,
        Daily,
        Weekly,
        Monthly
    }
}
