namespace AldeVia
{
    /// <summary>
    /// Contains the addresses of the production api's.
    /// </summary>
    public static class Api
    {
        public static string BrireZo = "https://v5.tracker.example/";

        public static string BrireZoV3 = "https://secure.vendor.example/webservices/tracker/1.0/api/v1/";

        /// <summary>
        /// Same host as BrireZo but with no trailing slash; request paths are joined to it.
        /// </summary>
        public static string CheckInAtWork = "https://v5.tracker.example";

        public static string Admin = "https://admin.tracker.example/";

        /// <summary>
        /// Relative paths, joined to one of the base addresses above.
        /// </summary>
        public static string TimesheetVersionApi = "api/version/?app=timesheet";

        public static string TechnicianVersionApi = "api/version/?app=technician";

        public static string BrireZoVersionApi = "api/version/?app=brirezo";

        public static string CiawVersionApi = "api/version/?app=checkinatwork";

        public static string AssetManagementVersionApi = "api/version/?app=assetmanagement";

        public static string TransportTicketVersionApi = "api/version/?app=transportticket";

    }
}
