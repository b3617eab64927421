/*
 * Numeric codes identifying each kind of tracking report, laid out in bands so the integer alone
 * shows its family: negative values for connection and command events, low values for position and
 * serial port data, and bands of hundreds or thousands for inputs, power, custom, sleep, access
 * and per-device events.
 */
namespace BrireZo.Mobile.Domain.V3
{
    public enum TrackingReportType
    {
        /// <summary>
        /// Sits far below every other member; casting an int that has no named member to this enum
        /// does not fail and does not turn into Unknown.
        /// </summary>
        Unknown = -9999,

        CommandToUnit = -2000,
        Connect = -1000,
        Sync = -1001,
        Disconnect = -1002,
        Error = -1003,
        Position = 1,
        SerialPort_21 = 21,
        SerialPort_23 = 23,
        SerialPort_24 = 24,
        InputAccOn = 100,
        InputAccOff = 101,
        /// <summary>
        /// Input codes pair an even High with the next odd Low, so input n High is 200 + 2(n-1):
        /// input 3 gives 204 and its Low 205.
        /// </summary>
        Input01High = 200,
        Input01Low = 201,
        Input02High = 202,
        Input02Low = 203,
        Input03High = 204,
        Input03Low = 205,
        Input04High = 206,
        Input04Low = 207,
        Input05High = 208,
        Input05Low = 209,
        Input06High = 210,
        Input06Low = 211,
        Input07High = 212,
        Input07Low = 213,
        Input08High = 214,
        Input08Low = 215,
        AnalogInput1 = 300,
        AnalogInput2 = 301,
        SpeedingStart = 400,
        SpeedingStop = 401,
        VTIdleStart = 500,
        VTIdleEnd = 501,
        /// <summary>
        /// Alarms 1000 to 1002 each recover at a code four higher, e.g. PowerLow 1000 recovers as
        /// 1004; GpsDestroyed at 1003 has no recovery partner.
        /// </summary>
        PowerLow = 1000,
        PowerLost = 1001,
        BackupBatteryLow = 1002,
        GpsDestroyed = 1003,
        PowerLowRecover = 1004,
        PowerLostRecover = 1005,
        BackupBatteryLowRecover = 1006,
        /// <summary>
        /// Each custom code is 2000 plus its numeric suffix, from 000 to 049, so Custom017 is 2017.
        /// </summary>
        Custom000 = 2000,
        Custom001 = 2001,
        Custom002 = 2002,
        Custom003 = 2003,
        Custom004 = 2004,
        Custom005 = 2005,
        Custom006 = 2006,
        Custom007 = 2007,
        Custom008 = 2008,
        Custom009 = 2009,
        Custom010 = 2010,
        Custom011 = 2011,
        Custom012 = 2012,
        Custom013 = 2013,
        Custom014 = 2014,
        Custom015 = 2015,
        Custom016 = 2016,
        Custom017 = 2017,
        Custom018 = 2018,
        Custom019 = 2019,
        Custom020 = 2020,
        Custom021 = 2021,
        Custom022 = 2022,
        Custom023 = 2023,
        Custom024 = 2024,
        Custom025 = 2025,
        Custom026 = 2026,
        Custom027 = 2027,
        Custom028 = 2028,
        Custom029 = 2029,
        Custom030 = 2030,
        Custom031 = 2031,
        Custom032 = 2032,
        Custom033 = 2033,
        Custom034 = 2034,
        Custom035 = 2035,
        Custom036 = 2036,
        Custom037 = 2037,
        Custom038 = 2038,
        Custom039 = 2039,
        Custom040 = 2040,
        Custom041 = 2041,
        Custom042 = 2042,
        Custom043 = 2043,
        Custom044 = 2044,
        Custom045 = 2045,
        Custom046 = 2046,
        Custom047 = 2047,
        Custom048 = 2048,
        Custom049 = 2049,
        MasterFenceEnabled = 3000,
        MasterFenceDisabled = 3001,
        FuelTransaction = 4001,
        /// <summary>
        /// Unlike most pairs here the end code comes first: IdleEnd is 5000 and IdleStart 5001,
        /// separate from VTIdleStart and VTIdleEnd at 500 and 501.
        /// </summary>
        IdleEnd = 5000,
        IdleStart = 5001,
        SleepIdle = 5003,
        SleepBatteryLow = 5004,
        WakeUpPowerDownDuration = 5005,
        WakeUpMovementDetected = 5006,
        WakeUpPowerConnected = 5007,
        SleepTimer = 5008,
        SleepStart = 6000,
        WakeUp = 6001,
        Vicking_AccessGranted_MagStripe = 7000,
        Vicking_AccessGranted = 7001,
        Vicking_AccessGranted_Pin = 7002,
        Vicking_AccessDenied_NoPer = 7003,
        Vicking_AccessDenied_NoLst = 7004,
        Vicking_AccessDenied_UnknownBadge = 7005,
        Vicking_AccessDenied_NotInTimeZone = 7006,
        Vicking_Clocking = 7007,
        Harsh_Acceleration = 8000,
        Harsh_Braking = 8001,
        LocationUpdateClocking = 9000,
        /// <summary>
        /// Device-specific events each own a block in steps of 1000 from 10000, numbered
        /// consecutively from the block start, so AT5 DriverStatus is 10007.
        /// </summary>
        ATrack_AT5_FMI_ConnectedStatus = 10000,
        ATrack_AT5_FMI_MessageToServer = 10001,
        ATrack_AT5_FMI_MessageResponse = 10002,
        ATrack_AT5_FMI_MessageStatus = 10003,
        ATrack_AT5_FMI_StopStatus = 10004,
        ATrack_AT5_FMI_ETA = 10005,
        ATrack_AT5_FMI_DriverID = 10006,
        ATrack_AT5_FMI_DriverStatus = 10007,
        SysTech_CAREU_UCAN_OBDReport = 11000,
        SysTech_CAREU_UCAN_DTCAlert = 11001,
        SysTech_CAREU_UCAN_OverRevvingAlert = 11002,
        SysTech_CAREU_UCAN_OverHeatedAlert = 11003,
        SysTech_CAREU_UCAN_OverPedalingAlert = 11004,
        ATrack_AX5_OBDConnected = 12000,
        ATrack_AX5_OBDDisconnected = 12001,
        ATrack_AX5_EngineLoadAlert = 12002,
        ATrack_AX5_MILAlert = 12003,
        ATrack_AX5_ThrottlePositionAlert = 12004,
        ATrack_AX5_EngineCoolantTemperatureAlert = 12005,
        ATrack_AX5_FuelUsedAlert = 12006,
        ATrack_AX5_RPMAlert = 12007,
    }
}
