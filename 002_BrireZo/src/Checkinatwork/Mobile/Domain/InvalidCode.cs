namespace Checkinatwork.Mobile.Domain
{
    /// <summary>
    /// Use an instance of this class instead of null to catch this in another layer where we care about it.
    /// </summary>
    public class InvalidCode : Code
    {
        /// <summary>
        /// Only the type is set; Name stays null.
        /// </summary>
        public InvalidCode()
        {
            CodeType = CodeType.Invalid;
        }

        public override string Label
        {
            get { return "Invalid code";}
        }
    }
}
