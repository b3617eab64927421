/*
 * Lets an implementer hold an NfcActivityBehavior; NfcExceptionType separates missing from
 * disabled NFC.
 */
namespace AldeVia.AndroidLibrary.Code
{
    public interface IManageNfc
    {
        NfcActivityBehavior NfcActivityBehavior { get; set; }
    }

    public enum NfcExceptionType
    {
        NfcMissing,
        NfcDisabled
    }
}
