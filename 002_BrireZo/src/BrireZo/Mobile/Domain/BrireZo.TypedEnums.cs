/*
 * Defines the integer- and short-backed enumerations and a few delegates shared by the mobile
 * domain code. Every member has an explicit number, so values stay fixed when members are added or
 * reordered. Several enums leave gaps or use number ranges to group related members, and integers
 * cast to these types must match these numbers exactly. The delegates are callback signatures
 * carrying a MenuNodeBase, nothing, or a JobStep.
 */
using MobileClocking.Domain;

namespace BrireZo.Mobile.Domain
{
    /// <summary>
    /// Zero is the default of any enum field, so an unset AssetCategory reads as Unique.
    /// </summary>
    public enum AssetCategory : int
	{
		Unique = 0,
		Collection = 1,
	}
    /// <summary>
    /// An unset value reads as CheckinOnly; CheckInOut, 2, is its own member, not a combination of
    /// 0 and 1, because this is not a flags enum.
    /// </summary>
    public enum AssetCheckInOutState : int
	{
		CheckinOnly = 0,
		CheckoutOnly = 1,
		CheckInOut = 2,
	}
    public enum AssetIdentificationType : int
	{
		/// <summary>
		/// The combined kind uses -1, so the single kinds keep 0 and 1 and a default value reads as
		/// ActiveRfid.
		/// </summary>
		ActivePassiveRfid = -1,
		ActiveRfid = 0,
		PassiveRfid = 1,
		Custom = 2,
	}
    public enum AssetManagementState : int
	{
		/// <summary>
		/// None, 0, is what an unset value reads as; the actual states start at 1.
		/// </summary>
		None = 0,
		InService = 1,
		UnderRepair = 2,
		OutOfUse = 3,
		Missing = 4,
		Stolen = 5,
	}
    /// <summary>
    /// Casting between this Country and the Checkinatwork Country by integer changes the country:
    /// value 1 is France here but Belgium there, so convert by name.
    /// </summary>
    public enum Country : int
	{
		Belgium = 0,
		France = 1,
		Netherlands = 2,
		Luxembourg = 3,
	}
    /// <summary>
    /// Backed by short, so int values need an explicit cast; numbers step by ten per area, such as
    /// 10 and 11 for the two Ciaw documents and 20 for asset inspection.
    /// </summary>
    public enum DocumentType : short
	{
		Resource_Thumbnail = 0,
		Ciaw_A1 = 10,
		Ciaw_Limosa = 11,
		Asset_Inspection = 20,
		TransportTicket_Registration = 30,
		/// <summary>
		/// License is an alias with the same value, 30, as TransportTicket_Registration; both
		/// compare equal, and which of the two names ToString or Enum.GetName returns for 30 is not
		/// defined.
		/// </summary>
		License = TransportTicket_Registration,
	}
    public enum FileSyncerExceptionType : int
	{
		InvalidLogin = 0,
		MissingStoragePermission = 1,
	}
    public enum GlobalInspectionState : int
	{
		Valid = 0,
		Warning = 1,
		Error = 2,
	}
    /// <summary>
    /// An unset InspectionState reads as ApprovedNoRemark because that member is 0.
    /// </summary>
    public enum InspectionState : int
	{
		ApprovedNoRemark = 0,
		ApprovedWithRemark = 1,
		Rejected = 2,
	}
    public enum InspectionTypeResponsible : short
	{
		Internal = 0,
		External = 1,
	}
    /// <summary>
    /// Confirmation is 10, not 4, so it does not follow VehicleSelection, 3, by adding one.
    /// </summary>
    public enum JobStep : int
	{
		Dashboard = 0,
		JobNumber = 1,
		UserSelection = 2,
		VehicleSelection = 3,
		Confirmation = 10,
	}
	/// <summary>
	/// Callback signature that receives a MenuNodeBase.
	/// </summary>
	public delegate void NodeChanged(MenuNodeBase node);
	/// <summary>
	/// Numbers are grouped in ranges starting at 1000000, 2000000, 2500000, 3000000, 3600000,
	/// 6000000, 7000000, 7050000 and 9000000; 0 is ZeroPrivilege_NotUsed, so an unset value matches
	/// no real privilege.
	/// </summary>
	public enum PrivilegeEnum : int
	{
		ZeroPrivilege_NotUsed = 0,
		RealtimeTracking = 1000000,
		DayOverview = 1000001,
		StatusPerMonth = 1000002,
		StatusPerDay = 1000003,
		TripOverview = 1000004,
		Hotspots = 1000005,
		Reporting = 1000006,
		OverviewPerPoi = 1000007,
		/// <summary>
		/// These numbers differ from the V3 Privilege enum: Location_DayOverview_Advanced is
		/// 1000008 here but 42 in V3, so the two cannot be cast into each other.
		/// </summary>
		Location_DayOverview_Advanced = 1000008,
		Location_TripOverview_Compare = 1000009,
		ShowPoisOnMap = 1000010,
		Extra_SPWOverview = 1000011,
		Manage_Timesheets = 2000000,
		Manage_Clockings = 2000100,
		Manage_DayPrograms = 2000101,
		Template_Expert = 2000102,
		Manage_PostCalculation = 2000103,
		Manage_AbsenceTypes = 2000104,
		Manage_CompanyCodes = 2000105,
		Manage_CustomMobility = 2000106,
		Manage_Planning = 2000107,
		View_TimesheetOverviewUserPerDay = 2000109,
		View_TimesheetOverviewUserPerMonth = 2000110,
		View_TimesheetOverviewResourcePerDay = 2000111,
		View_TimesheetOverviewResourcePerMonth = 2000112,
		View_ClockingsPerUser = 2000113,
		View_ClockingsPerResource = 2000114,
		ActualMileages = 2000115,
		Ivr_Logging = 2000116,
		Manage_IntegratorConfiguration = 2000117,
		Manage_OvertimeConfiguration = 2000118,
		View_EcoSpeeding = 2500000,
		View_EcoFuelUsage = 2500001,
		Manage_Eco = 2500002,
		View_EcoScore = 2500003,
		Manage_Users = 3000010,
		Manage_UserGroups = 3000011,
		Manage_Vehicles = 3000020,
		Manage_VehicleGroups = 3000021,
		Manage_Roles = 3000030,
		Manage_Pois = 3000040,
		Manage_PoiGroups = 3000041,
		Manage_PoiTypes = 3000042,
		Manage_TrackingDevices = 3000050,
		Manage_Templates = 3000060,
		Manage_TemplateCounters = 3000062,
		Manage_Use_Garmin = 3000070,
		Manage_Assets = 3000080,
		Manage_RFIDTags = 3000090,
		Manage_RFIDTagReaders = 3000100,
		Manage_IoNames = 3000110,
		Manage_Notifications = 3000120,
		Manage_Fleet = 3000130,
		Manage_AccessControl = 3000131,
		Manage_VehicleCounters = 3000132,
		Manage_Sms = 3000133,
		Manage_PowerSaveSchedules = 3000134,
		Manage_PowerSaveSchedules_Advanced = 3000135,
		Manage_HistoryCleanup = 3000136,
		Manage_AssetGroups = 3000137,
		Manage_ActiveRFIDReceivers = 3000138,
		Manage_Ivr = 3000139,
		Manage_TimeClockGroups = 3000140,
		Manage_TimeClocks = 3000141,
		Manage_ReportSchedules = 3000142,
		Manage_CostCenters = 3000143,
		Manage_ClockingImport = 3000144,
		Manage_CustomRoundingRules = 3000145,
		Manage_Fuel = 3000146,
		Manage_FuelControllers = 3000147,
		Manage_FuelTransactions = 3000148,
		Manage_GsmImport = 3000149,
		Manage_Gsms = 3000150,
		Manage_OutputControl = 3000151,
		Manage_PostCalculationManualHours = 3000152,
		Manage_VehicleTypes = 3000153,
		OutputControl = 3000154,
		Manage_MobileClockingDevices = 3000155,
		Manage_Viapass = 3000156,
		Manage_MobileClockingDeviceMenus = 3000157,
		App_AssetManagement_View_Assets = 3600000,
		App_AssetManagement_Manage_AssetIdentifications = 3600001,
		App_AssetManagement_Manage_Inspections = 3600002,
		App_AssetManagement_Manage_Mutations = 3600003,
		App_AssetManagement_Manage_Checkin_Checkout = 3600004,
		App_AssetManagement_Manage_Asset_Status = 3600005,
		ChartBoard_TrackAndTrace = 6000000,
		CheckinAtWork_ManageRegistrations = 7000000,
		CheckinAtWork_Configuration = 7000001,
		CheckinAtWork_App_CreateRegistrations = 7000002,
		CheckinAtWork_App_ViewRegistrations = 7000003,
		CheckinAtWork_App_ManageRegistration = 7000004,
		CheckinAtWork_ReadOnly = 7050001,
		CheckinAtWork_ConfigureWorkplaces = 7050002,
		CheckinAtWork_Planning = 7050003,
		CheckinAtWork_ManageProjectLeads = 7050004,
		CheckinAtWork_ImportBadges = 7050005,
		CheckinAtWork_App_Configuration = 7050006,
		CheckinAtWork_App_ViewDetailedRegistration = 7050007,
		View_Home = 9000000,
	}
    public enum RFIDTagType : int
	{
		Passive1356MhzMifare = 0,
		Passive125KhzProximity = 1,
		HId = 2,
		ActiveTagIngecom = 3,
		Wavetrend_ActiveRfidTag = 4,
		Wavetrend_ActivePassive = 5,
		iButton = 6,
		HIDProx = 7,
	}
    /// <summary>
    /// Backed by short and numbered 0 to 7 without gaps.
    /// </summary>
    public enum ResourceType : short
	{
		User = 0,
		Vehicle = 1,
		TimeClock = 2,
		Asset = 3,
		IvrPhoneNumber = 4,
		CostCenter = 5,
		Workplace = 6,
		MobileClocking = 7,
	}
	/// <summary>
	/// T appears in no parameter, so StackChanged&lt;A&gt; and StackChanged&lt;B&gt; share a
	/// signature but are distinct delegate types.
	/// </summary>
	public delegate void StackChanged<T>();
	public delegate void StepChanged(JobStep step);
    public enum ThumbnailPathType : int
	{
		Small = 0,
		Medium = 1,
		Large = 2,
	}
    /// <summary>
    /// Unknown, CommandToUnit and the Connect to Error group use negative numbers, apart from the
    /// positive report values; Unknown, -9999, lies far below the rest.
    /// </summary>
    public enum TrackingReportType : int
	{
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
		/// Each digital input has a High and Low pair: input n High is 200 + 2(n - 1) and Low is
		/// one more, e.g. Input03High = 204 and Input03Low = 205.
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
		/// Each recovery value is its warning plus 4: PowerLow 1000 to PowerLowRecover 1004,
		/// PowerLost 1001 to 1005, BackupBatteryLow 1002 to 1006.
		/// </summary>
		PowerLow = 1000,
		PowerLost = 1001,
		BackupBatteryLow = 1002,
		GpsDestroyed = 1003,
		PowerLowRecover = 1004,
		PowerLostRecover = 1005,
		BackupBatteryLowRecover = 1006,
		/// <summary>
		/// CustomNNN is 2000 + NNN, so Custom017 = 2017; the range stops at 2049.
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
		/// Here IdleEnd, 5000, comes before IdleStart, 5001, the reverse order of VTIdleStart 500
		/// and VTIdleEnd 501.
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
    /// <summary>
    /// Backed by short, so int values need an explicit cast.
    /// </summary>
    public enum TransportTicketRegistrationQuantityType : short
	{
		Cubic = 0,
		Unit = 1,
		Kgs = 2,
	}
    public enum TransportTicketRegistrationType : int
	{
		StartDay = 0,
		StartPrestation = 1,
		StopPrestation = 2,
		LastRegistration = 3,
		Defect = 4,
		LoadRegistration = 5,
		Unload = 6,
	}
    public enum TransportTicketUserType : int
	{
		Driver = 0,
		Machinist = 1,
		Other = 2,
		TransportTicketCompetitionCompany = 3,
		Standard = 4,
		Office = 5,
		Traineeship = 6,
	}
    public enum VehicleColorDrawType : int
	{
		LabelBorder = 0,
		Icon = 1,
	}
}
