/*
 * Workplace scan code holding the DUC, which is upper-cased on construction. The caller chooses
 * official or original type, and the label falls back to the DUC when Name is empty or "null".
 */
namespace Checkinatwork.Mobile.Domain
{
    public class WorkPlaceCode : Code
    {
        public WorkPlaceCode(string duc, bool isOfficial)
        {
            CodeType = (isOfficial ? CodeType.WorkPlaceOfficial : CodeType.WorkPlaceOriginal);
            DUC = duc.ToUpper();
        }

        public string DUC { get; set; }

        public override string Label
        {
            get
            {
                if (string.IsNullOrEmpty(Name) || Name == "null")
                    return DUC;

                return Name;
            }
        }
    }
}
