/*
 * Scan codes that identify a person: national number with BTW, short code, Limosa number and
 * badge. Each constructor stores the scanned value and sets CodeType, which Code.IsPerson and
 * Code.IsWorkPlace read. Labels prefer Name and fall back to the raw value when Name is empty or
 * the literal text "null". ShortCode serves both persons and workplaces, depending on its
 * constructor flag.
 */
using BrireZo.Mobile.Domain;
using System;
using System.Xml.Serialization;

namespace Checkinatwork.Mobile.Domain
{
    public class RrnCode : Code
    {
        public RrnCode(string rrn, string btw)
        {
            // Both strings come from CodeExtractor's regex groups of exactly 11 and 9 digits.
            Rrn = rrn.ToLong();
            Btw = btw.ToLong();
            CodeType = CodeType.RrnOriginal;
        }

        public long Rrn { get; set; }

        public long Btw { get; set; }

        public override string Label
        {
            get
            {
                // Name comes from the QR's trailing data, which can be the text "null". That text
                // is treated as no name.
                if (string.IsNullOrEmpty(Name) || Name == "null")
                    return Rrn.ToString();

                return Name;
            }
        }
    }

    public class ShortCode : Code
    {
        public ShortCode(string shortCode, bool isPerson)
        {
            Code = shortCode;
            // This flag decides whether IsPerson or IsWorkPlace is true, so it must match the
            // code's source.
            CodeType = isPerson ? CodeType.PersonShortCode : CodeType.WorkPlaceShortCode;
        }

        public string Code { get; set; }

        public override string Label
        {
            get
            {
                if (string.IsNullOrEmpty(Name) || Name == "null")
                    return Code.ToString();

                return Name;
            }
        }
    }

    public class LimosaCode : Code
    {
        public LimosaCode(string limosaNumber, bool isOffical)
        {
            LimosaNumber = limosaNumber.ToLong();
            // CodeExtractor passes true for Limosa URLs and false for ciaw-lim QR codes.
            CodeType = (isOffical ? CodeType.LimosaOfficial : CodeType.LimosaOriginal);
        }

        public long LimosaNumber { get; set; }

        public DateTime ExpirationDate { get; set; }

        public string VAT { get; set; }

        public string VATName { get; set; }

        public override string Label
        {
            get
            {
                if (string.IsNullOrEmpty(Name) || Name == "null")
                    return LimosaNumber.ToString();

                return Name;
            }
        }
    }

    public class BadgeCode : Code
    {
        public BadgeCode(string badgeNr)
        {
            CodeType = CodeType.BadgeCode;
            BadgeNr = badgeNr;
        }

        public string BadgeNr { get; set; }

        public override string Label
        {
            get
            {
                // A badge label always shows the raw badge value and ignores Name.
                return BadgeNr;
            }
        }
    }
}
