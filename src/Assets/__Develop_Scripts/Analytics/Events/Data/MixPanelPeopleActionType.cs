namespace BoardKings.Analytics.Events.Data
{
    /// <summary>
    /// The Mixpanel People update operations (sent as "$" + name).
    /// </summary>
    public enum MixPanelPeopleActionType
    {
        set,
        set_once,
        add,
        union
    }
}
