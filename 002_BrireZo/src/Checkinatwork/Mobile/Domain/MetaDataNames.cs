/*
 * Fixed key strings for stored preferences. They cover login details, the chosen workplace and
 * person, a mode key alongside kiosk, personal and manual mode names, and a kiosk camera state
 * key.
 */
namespace Checkinatwork.Mobile.Domain
{
    public class MetaDataNames
    {
        public const string LoginCompany = "logincompanypreference";
        public const string LoginAccount = "loginaccountpreference";
        public const string LoginPassword = "loginpasswordpreference";
        public const string WorkPlace = "workplacepreference";
        public const string Person = "personpreference";
        public const string Mode = "modepreference";
        public const string KioskMode = "kioskmode";
        public const string PersonalMode = "personalmode";
        public const string ManualMode = "manualmode";
        public const string KioskCameraState = "kioskcamerastate";
    }
}
