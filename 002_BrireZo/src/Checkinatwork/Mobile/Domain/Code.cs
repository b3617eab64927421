/*
 * Base class for scan codes. Subclasses supply a Label and set CodeType, and the two properties
 * below classify a code by that type alone.
 */
namespace Checkinatwork.Mobile.Domain
{
    public abstract class Code
    {
        public string Name { get; set; }

        public abstract string Label { get; }

        public CodeType CodeType { get; set; }

        public bool IsWorkPlace
        {
            get
            {
                // CodeType.Invalid, and any type not listed in either property, is neither a
                // workplace nor a person. CodeExtractor rejects such codes.
                return (CodeType == CodeType.WorkPlaceOfficial) ||
                       (CodeType == CodeType.WorkPlaceOriginal) ||
                       (CodeType == CodeType.WorkPlaceShortCode);
            }
        }

        public bool IsPerson
        {
            get
            {
                return (CodeType == CodeType.PersonShortCode) ||
                       (CodeType == CodeType.RrnOriginal) ||
                       (CodeType == CodeType.LimosaOriginal) ||
                       (CodeType == CodeType.LimosaOfficial) ||
                       (CodeType == CodeType.BadgeCode);
            }
        }
    }
}
