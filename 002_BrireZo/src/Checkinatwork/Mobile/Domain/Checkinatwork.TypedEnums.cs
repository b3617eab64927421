/*
 * Defines the Checkinatwork mobile enumerations, all with explicit numbers so stored and
 * transmitted values stay fixed.
 */
using System;

namespace Checkinatwork.Mobile.Domain
{
    public enum CiawConnectionType : short
	{
		Disabled = 0,
		Simulation = 1,
		Production = 2,
	}
    /// <summary>
    /// Resolve and Resolving alternate in pairs, 0 and 1 for person and 2 and 3 for workplace,
    /// before 4 and 5; 6 and 7 are invalid outcomes and 8 is Done.
    /// </summary>
    public enum ClientType : int
	{
		ResolvePerson = 0,
		ResolvingPerson = 1,
		ResolveWorkplace = 2,
		ResolvingWorkplace = 3,
		ReadyForDistribution = 4,
		Distributing = 5,
		InvalidPerson = 6,
		InvalidWorkplace = 7,
		Done = 8,
	}
    public enum CodeStatus : int
	{
		WaitingForDistribution = 0,
		Pending = 1,
		Failed = 2,
		Success = 3,
		Duplicate = 4,
		NotApproved = 5,
	}
    public enum CodeType : int
	{
		/// <summary>
		/// Invalid is 0, so an unset CodeType reads as Invalid.
		/// </summary>
		Invalid = 0,
		WorkPlaceOriginal = 1,
		WorkPlaceOfficial = 2,
		WorkPlaceShortCode = 3,
		PersonShortCode = 4,
		RrnOriginal = 5,
		LimosaOriginal = 6,
		LimosaOfficial = 7,
		BadgeCode = 8,
	}
    /// <summary>
    /// This country numbering differs from BrireZo.Mobile.Domain.Country, where Belgium is 0
    /// instead of 1.
    /// </summary>
    public enum Country : int
	{
		Unknown = 0,
		Belgium = 1,
		Cyprus = 2,
		Denmark = 3,
		Germany = 4,
		Estland = 5,
		Finland = 6,
		France = 7,
		Greece = 8,
		Hungary = 9,
		Ireland = 10,
		Italy = 11,
		Latvia = 12,
		Lithuania = 13,
		Luxembourg = 14,
		Malta = 15,
		Netherlands = 16,
		Austria = 17,
		Poland = 18,
		Portugal = 19,
		Slovenia = 20,
		Slovakia = 21,
		Spain = 22,
		Czechia = 23,
		UnitedKingdom = 24,
		Sweden = 25,
		Bulgaria = 26,
		Romania = 27,
		Switzerland = 28,
		Croatia = 29,
	}
    /// <summary>
    /// Each code has the same number as the matching Country member, so casting through int maps
    /// between them: Belgium 1 is BE 1, Greece 8 is EL 8, UnitedKingdom 24 is GB 24.
    /// </summary>
    public enum CountryCode : int
	{
		Unknown = 0,
		BE = 1,
		CY = 2,
		DK = 3,
		DE = 4,
		EE = 5,
		FI = 6,
		FR = 7,
		EL = 8,
		HU = 9,
		IE = 10,
		IT = 11,
		LV = 12,
		LT = 13,
		LU = 14,
		MT = 15,
		NL = 16,
		AT = 17,
		PL = 18,
		PT = 19,
		SI = 20,
		SK = 21,
		ES = 22,
		CZ = 23,
		GB = 24,
		SE = 25,
		BG = 26,
		RO = 27,
		CH = 28,
		HR = 29,
	}
    public enum DeviceMode : int
	{
		Shared = 0,
		StaffOnly = 1,
		Everyone = 2,
	}
    public enum NotifiableType : int
	{
		NotNotifiable = 0,
		Notifiable = 1,
	}
    public enum PersonType : int
	{
		RRN = 0,
		Limosa = 1,
	}
    /// <summary>
    /// Every member but None is a distinct power of two, so statuses combine with |, e.g.
    /// InvalidPerson | InvalidWorkplace = 6; test single bits with &amp; or HasFlag rather than ==,
    /// and HasFlag(None) is always true. The largest bit, 2048, fits the short backing type.
    /// </summary>
    [Flags]
    public enum QueueStatus : short
	{
		None = 0,
		Valid = 1,
		InvalidPerson = 2,
		InvalidWorkplace = 4,
		NotApproved = 8,
		Rejected = 16,
		Error = 32,
		InvalidBtw = 64,
		InactivePerson = 128,
		InvalidCode = 256,
		BTWNotReported = 512,
		AwaitingToBeLisa = 1024,
		UnknownTimeregistration = 2048,
	}
    public enum RegistrationCancelationReason : short
	{
		HOLIDAY = 0,
		DISEASE = 1,
		C32A = 2,
		PLANNING = 3,
	}
    public enum RegistrationResultGroupingType : int
	{
		None = 0,
		ByWorkPlace = 1,
		ByContracter = 2,
		BySource = 3,
		ByStatus = 4,
		ByNotifiable = 5,
		ByQueueStatus = 6,
	}
    public enum RegistrationStatus : int
	{
		Pending = 0,
		SuccessFull = 1,
		Failed = 2,
		CancelPending = 3,
		Canceled = 4,
		CancelFailed = 5,
		Duplicate = 6,
	}
    /// <summary>
    /// Backed by short and numbered 0 to 19 without gaps.
    /// </summary>
    public enum SourceType : short
	{
		Manual = 0,
		SMS = 1,
		Ivr = 2,
		Badge = 3,
		QR = 4,
		BrireZo = 5,
		WebService = 6,
		Planning = 7,
		SecondBadge = 8,
		TimeRegistrationContact = 9,
		TimeRegistrationPersonSync = 10,
		TimeRegistrationPanel = 11,
		ConstruBadge = 12,
		VickingTimeclock = 13,
		EId = 14,
		CustomBarcode = 15,
		AnyBadge = 16,
		ToBeLisa = 17,
		TimesheetApp = 18,
		CiawApp = 19,
	}
    public enum StaffType : int
	{
		OwnStaff = 0,
		OtherStaff = 1,
	}
}
