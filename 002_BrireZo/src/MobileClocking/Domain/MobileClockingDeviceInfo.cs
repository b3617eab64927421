/*
 * Holds the app version, OS version, device name and serial number. Each of the four values has a
 * constant key string named after it.
 */
namespace MobileClocking.Domain
{
	public class MobileClockingDeviceInfo
	{
		//Keys
		public const string APPVERSIONNAME = "ExtraInfo-AppVersion";
		public const string OSVERSIONNAME = "ExtraInfo-OsVersion";
		public const string DEVICENAME = "ExtraInfo-Device";
		public const string SERIALNUMBERNAME = "ExtraInfo-SerialNumber";

		//Actual Data
		public string AppVersion { get; set; }
		public string OsVersion { get; set; }
		public string Device { get; set; }
		public string SerialNumber { get; set; }
	}
}
