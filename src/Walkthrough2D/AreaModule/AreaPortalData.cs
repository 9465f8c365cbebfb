namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// Hands the preferences' kinds of area and layers to the area module.
    /// </summary>
    public static class AreaPortalData
    {
        public static void InitializeFromUserPreference()
        {
            MainSystem.areaGroups.SetPreferences(MainSystem.userPrefs.areaTypes, MainSystem.userPrefs.layerTypes);
        }
    }
}
