/*
 * Carries one registration scan through processing: short codes, labels, raw QR texts, badge
 * number, client type, status and timestamp. New instances start as WaitingForDistribution, and
 * CodeHandler.Trigger sets them to Pending.
 */
using System;

namespace Checkinatwork.Mobile.Domain
{
    public class RegistrationCode
    {
        /// <summary>
        /// The label is the third argument, while the workplace label is last and optional.
        /// Timestamp is left at its default value.
        /// </summary>
        public RegistrationCode(string personShortCode, string workPlaceShortCode, string label, string workPlaceLabel = null)
        {
            Label = label;
            PersonShortCode = personShortCode;
            WorkPlaceLabel = workPlaceLabel;
            WorkPlaceShortCode = workPlaceShortCode;
            Status = CodeStatus.WaitingForDistribution;
        }

        public ClientType ClientType { get; set; }

        public string Label { get; set; }

        public string PersonShortCode { get; set; }

        public string PersonQr { get; set; }

        public string WorkPlaceQr { get; set; }

        public string WorkPlaceLabel { get; set; }

        public string WorkPlaceShortCode { get; set; }

        public string BadgeNr { get; set; }

        public CodeStatus Status { get; set; }

        public DateTime Timestamp { get; set; }
    }
}
