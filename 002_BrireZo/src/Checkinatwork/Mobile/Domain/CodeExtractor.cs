/*
 * Turns a scanned text into a typed Code. The private parser tries a fixed sequence of formats:
 * ciaw- prefixed QR codes, Limosa URLs, other http URLs holding 17 digits, and a CheckinAtWork
 * mobile text containing decl=. The first format that matches wins. Extract replaces a null result
 * with InvalidCode. The public methods then return null unless the code is valid and of the
 * requested kind. Only person extraction lets unmatched text become a BadgeCode.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;

namespace Checkinatwork.Mobile.Domain
{
    public class CodeExtractor
    {
        public Code ExtractPerson(string barcode)
        {
            // With unknown badges allowed, any text that matches no format becomes a BadgeCode,
            // which counts as a person.
            Code code = Extract(barcode, true);

            if (code == null || code.CodeType == CodeType.Invalid || !code.IsPerson)
                return null;

            return code;
        }

        public Code ExtractWorkPlace(string barcode)
        {
            // Unknown badges are not allowed here, so unmatched text becomes InvalidCode and this
            // returns null.
            Code code = Extract(barcode);

            if (code == null || code.CodeType == CodeType.Invalid || !code.IsWorkPlace)
                return null;

            return code;
        }

        // preferably set allowUnknownBadge to false if you're using this to detect the badge to scan next
        private Code Extract(string barcode, bool allowUnknownBadge = false)
        {
            var result = GetCodeByQr(barcode, allowUnknownBadge);

            if (result == null)
                return new InvalidCode();

            return result;
        }

        /// <summary>
        /// Matches every non-digit, so replacing its matches leaves only digits.
        /// </summary>
        private static Regex _digitsOnly = new Regex(@"[^\d]");

        private static Regex _limosaRegex = new Regex("(^([0-9]{17})$)");
        private static Regex _qrReaderRRNumberRegex = new Regex(@"^(?<CiawInfo>ciaw-rrn)\|(?<RRNumber>\d{11})\|(?<BTWNumber>\d{9})\|(?<ExtraData>.*)");
        private static Regex _qrReaderLimosaNumberRegex = new Regex(@"^(?<CiawInfo>ciaw-lim)\|(?<LimosaNumber>\d{17})\|(?<ExtraData>.*)");
        public static Regex _qrExtendedLimosa = new Regex(@"(http://limosa.be/q.html?id=)?[0-9]{17}");
        public static string _extendedLimosa = "http://limosa.be/q.html?id";
        public static string _extendedLimosa2 = "http://www.limosa.be/q.html?id";

        /// <summary>
        /// \d* allows an empty short code, as in "ciaw-scp||x".
        /// </summary>
        private static Regex _qrReaderShortCodePersonRegex = new Regex(@"^(?<CiawInfo>ciaw-scp)\|(?<ShortCode>\d*)\|(?<ExtraData>.*)");
        private static Regex _qrReaderShortCodeWorkPlaceRegex = new Regex(@"^(?<CiawInfo>ciaw-scw)\|(?<ShortCode>\d*)\|(?<ExtraData>.*)");
        /// <summary>
        /// DUC is a greedy group, so "ciaw-wp|A|B|C" gives DUC "A|B" and ExtraData "C".
        /// </summary>
        private static Regex _qrReaderWorkPlaceRegex = new Regex(@"^(?<CiawInfo>ciaw-wp)\|(?<DUC>.*)\|(?<ExtraData>.*)");

        /// <summary>
        /// The order of checks matters: a text matching an earlier pattern never reaches a later
        /// one. Person short codes are checked first, and workplace formats come after the Limosa
        /// and http checks.
        /// </summary>
        private Code GetCodeByQr(string barcode, bool allowUnknownBadge = false)
        {
            if (_qrReaderShortCodePersonRegex.IsMatch(barcode))
            {
                var match = _qrReaderShortCodePersonRegex.Match(barcode);
                return new ShortCode(match.Groups["ShortCode"].Value, true) { Name = match.Groups["ExtraData"].Value };
            }

            if (_qrReaderRRNumberRegex.IsMatch(barcode))
            {
                var match = _qrReaderRRNumberRegex.Match(barcode);
                return new RrnCode(match.Groups["RRNumber"].Value, match.Groups["BTWNumber"].Value) { Name = match.Groups["ExtraData"].Value };
            }

            if (_qrReaderLimosaNumberRegex.IsMatch(barcode))
            {
                var match = _qrReaderLimosaNumberRegex.Match(barcode);
                return new LimosaCode(match.Groups["LimosaNumber"].Value, false) { Name = match.Groups["ExtraData"].Value };
            }

            if (barcode.StartsWith(_extendedLimosa) || barcode.StartsWith(_extendedLimosa2))
            {
                NameValueCollection postData = HttpUtility.ParseQueryString(barcode);
                string limosaNumber = string.Empty;

                if (postData.AllKeys.Contains(_extendedLimosa))
                {
                    limosaNumber = postData[_extendedLimosa];
                }

                if (postData.AllKeys.Contains(_extendedLimosa2))
                {
                    limosaNumber = postData[_extendedLimosa2];
                }

                if (!string.IsNullOrEmpty(limosaNumber))
                {
                    LimosaCode result = new LimosaCode(limosaNumber, true);

                    // Extra data
                    string extraPersonFirstInfo = postData["1"];

                    DateTime limosaExpirationDate = DateTime.MinValue;
                    // Field 1 must be exactly 12 characters. Its last six are parsed as day, month
                    // and two-digit year. A failed parse leaves MinValue, so ExpirationDate is not
                    // assigned.
                    if (!string.IsNullOrEmpty(extraPersonFirstInfo) && extraPersonFirstInfo.Length == 12)
                    {
                        DateTime.TryParseExact(extraPersonFirstInfo.Substring(6, 6), "ddMMyy", CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out limosaExpirationDate);
                    }

                    if (limosaExpirationDate != DateTime.MinValue)
                    {
                        result.ExpirationDate = limosaExpirationDate;
                    }

                    string firstName = postData["3"];
                    string lastName = postData["4"];

                    if (!string.IsNullOrEmpty(firstName))
                    {
                        // The name is built as "last first". If only one part is present, that
                        // part is used alone.
                        result.Name = (!string.IsNullOrEmpty(lastName)) ? string.Format("{0} {1}", lastName, firstName) : firstName;
                    }
                    else if (!string.IsNullOrEmpty(lastName))
                    {
                        result.Name = lastName;
                    }

                    string vatNumberType = postData["5"];
                    string vatNumber = postData["6"];

                    if (!string.IsNullOrEmpty(vatNumberType) && !string.IsNullOrEmpty(vatNumber))
                    {
                        // Type 1 or 5 gets a BE prefix when it is missing. Type 2 is kept as
                        // given. Any other type leaves VAT unset.
                        if (vatNumberType == "1" || vatNumberType == "5")
                        {
                            result.VAT = (!vatNumber.StartsWith("BE")) ? string.Format("BE{0}", vatNumber) : vatNumber;
                        }

                        if (vatNumberType == "2")
                        {
                            result.VAT = vatNumber;
                        }
                    }

                    result.VATName = postData["7"];
                    return result;
                }
            }

            if (barcode.ToLower().StartsWith("http"))
            {
                var parts = barcode.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var part in parts)
                {
                    string result = _digitsOnly.Replace(part, string.Empty);
                    if (_limosaRegex.IsMatch(result))
                    {
                        return new LimosaCode(result, true);
                    }
                }
            }

            if (_qrReaderShortCodeWorkPlaceRegex.IsMatch(barcode))
            {
                var match = _qrReaderShortCodeWorkPlaceRegex.Match(barcode);
                return new ShortCode(match.Groups["ShortCode"].Value, false) { Name = match.Groups["ExtraData"].Value };
            }

            if (_qrReaderWorkPlaceRegex.IsMatch(barcode))
            {
                var match = _qrReaderWorkPlaceRegex.Match(barcode);
                return new WorkPlaceCode(match.Groups["DUC"].Value, false) { Name = match.Groups["ExtraData"].Value };
            }

            if (barcode.ToLower().StartsWith("checkinatwork mobile :"))
            {
                // The DUC is the text between "decl=" and the next "&". Without a following "&"
                // there is no match, and the text falls through.
                var match = new Regex("(?<DUC>(?<=decl=)(.*?)(?=&))").Match(barcode);
                if (match.Groups["DUC"].Success)
                {
                    return new WorkPlaceCode(match.Groups["DUC"].Value, true);
                }
            }

            if (allowUnknownBadge)
            {
                return new BadgeCode(barcode) { Name = barcode };
            }

            // Null here becomes InvalidCode in Extract.
            return null;
        }
    }
}
