/*
 * Declares the enums of the MobileClocking domain: clocking event kinds, menu and menu item kinds,
 * job input modes, device orientation, how the resource and position are chosen, and which
 * identification methods are accepted. Most are plain value lists; only UserIdentification is a
 * bit flag set.
 */
namespace MobileClocking.Domain
{
    public enum ClockingType : int
    {
        Default = 0,
        StartWork = 1,
        StopWork = 2,
        StartActivity = 3,
        StopActivity = 4,
        StartBreak = 5,
        StopBreak = 6,
        StartAbsence = 7,
        StopAbsence = 8,
        /// <summary>
        /// Codes 9 and 10 are not used, so StopActivityBreak jumps to 11.
        /// </summary>
        StopActivityBreak = 11,
        StartMovementDriver = 12,
        StartMovementPassenger = 13,
        StopMovement = 14,
        SwitchActivity = 15,
        FinishActivity = 16
    }

    public enum MenuItemType : int
    {
        #region Submenu

        SubMenu = 0,

        #endregion

        #region Option list

        OptionList = 1,

        #endregion

        #region Multi job list

        MultiJobList = 2,

        #endregion

        #region Predefined clocking

        // 10 - 49

        DefaultClocking = 10,

        /// <summary>
        /// Members without an explicit value count up from DefaultClocking, giving 11 through 19 to
        /// StartPoi; inserting a member here shifts every later value.
        /// </summary>
        StartJobFreeJobNumber,
        StartJobFixedJobNumber,
        StopJob,

        StartPause,
        StopPause,
        StartMobilityDriver,
        StartMobilityPassenger,
        StopMobility,
        StartPoi,

        #endregion

        Seperator = 50
    }

    public enum MenuJobInputType : short
    {
        ScanAndInput,
        InputOnly,
        ScanOnly
    }

    public enum MenuType : int
    {
        TimeRegistration = 0,
        PostCalculation = 1,
        OptionList = 2,
        MultiJobList = 3
    }

    public enum MobileClockingDeviceOrientation : int
    {
        Portrait = 0,
        Landscape = 1,
        LandscapeReversed = 2
    }

    public enum MobileClockingResourceDetection : short
    {
        RemainDevice = 0,
        FixedVehicle = 1,
        UserLastClocking = 2,
        AllAvailableVehicles = 3,
        VehicleList = 4
    }

    public enum PositionType : byte
    {
        GPS = 0,
        VehicleSelection = 1,
        VehicleLastClocking = 2,
        Poi = 3
    }

    [System.Flags()]
    public enum UserIdentification : short
    {
        /// <summary>
        /// Values are powers of two so they combine, e.g. ByBadge | ByUserCode gives 3; None (0)
        /// means no method is set.
        /// </summary>
        None = 0,
        ByBadge = 1,
        ByUserCode = 2,
        ByCiawCode = 4
    }
}
