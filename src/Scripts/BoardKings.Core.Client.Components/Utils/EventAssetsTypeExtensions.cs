namespace BoardKings.Utils
{
    using BoardKings.Services;
    using MideRel.SaveManger;

    /// <summary>
    /// Extensions for EventAssetsType enum.
    /// </summary>
    public static class EventAssetsTypeExtension
    {
        /// <summary>
        /// Event resources type preferences name
        /// </summary>
        private const string EVENT_RESOURCES_TYPE_PREF_NAME = "EventResourcesType";
        
        /// <summary>
        /// Save given source type to preferences.
        /// </summary>
        /// <param name="eventType">Resource to be saved.</param>
        public static void Save(EventAssetsType? eventType)
        {
            JellySaveManager.SaveEnum(EVENT_RESOURCES_TYPE_PREF_NAME, eventType, false);
        }

        /// <summary>
        /// Load source type from memory.
        /// </summary>
        /// <returns> Loaded source type.</returns>
        public static EventAssetsType Load()
        {
            return JellySaveManager.LoadEnum(EVENT_RESOURCES_TYPE_PREF_NAME, EventAssetsType.Regular);
        }

    }
}
