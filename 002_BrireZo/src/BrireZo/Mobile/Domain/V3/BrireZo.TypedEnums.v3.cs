namespace BrireZo.Mobile.Domain.V3
{
    /// <summary>
    /// The V3 API uses its own privilege numbering, which has no overlap with PrivilegeEnum. The
    /// values are not contiguous.
    /// </summary>
    public enum Privilege : int
    {
        /// <summary>
        /// Can see location realtime tracking overview
        /// </summary>
        Location_RealtimeTracking = 36,
        /// <summary>
        /// Can see the location day overview of locations
        /// </summary>
        Location_DayOverview = 37,
        /// <summary>
        /// Can see the location trips overview of locations
        /// </summary>
        Location_TripOverview = 38,
        /// <summary>
        /// Can see start/stop overview per day
        /// </summary>
        Location_StartStopOverviewPerDay = 39,
        /// <summary>
        /// Can see start/stop overview per month
        /// </summary>
        Location_StartStopOverviewPerMonth = 40,
        /// <summary>
        /// Can see advanced version of day overview of locations
        /// </summary>
        Location_DayOverview_Advanced = 42,
        /// <summary>
        /// Can see the input overview per month
        /// </summary>
        Location_InputOverviewPerMonth = 53,
        /// <summary>
        /// Can see location realtime tracking overview with Bing services
        /// </summary>
        Location_RealtimeTracking_Bing = 72,
        /// <summary>
        /// Can see location realtime tracking info from external skills
        /// </summary>
        Location_RealtimeTracking_Skills = 81
    }
}
