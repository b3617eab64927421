/*
 * String helpers for display and parsing: shortening with an ellipsis, pulling the first GUID out
 * of text, making up to two initials, and deriving a six-digit hex color from a name by hashing
 * its characters.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Brirezo.Mobile.Domain.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Accepts 32 hex digits, with optional dashes after the 8th, 12th, 16th and 20th digits
        /// and optional braces or parentheses around them.
        /// </summary>
        private static Regex _matchGuidRegex = new Regex(@"[{(]?[0-9a-fA-F]{8}[-]?([0-9a-fA-F]{4}[-]?){3}[0-9a-fA-F]{12}[)}]?", RegexOptions.Compiled);

        public static string Ellipsis(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value))
            {
                // Null and empty both give null, not an empty string.
                return null;
            }

            // When the text is longer, the ellipsis follows maxLength characters, so the result is
            // maxLength + 1 long: abcdef with 3 gives abc….
            if (value.Length <= maxLength)
            {
                return value;
            }
            else
                return value.Substring(0, maxLength) + "…";
        }

        /// <summary>
        /// Extracts a guid from a string
        /// </summary>
        public static Guid? ExtractGuid(this string value)
        {
            // Only the first match is used; a null value makes Match throw ArgumentNullException.
            var m = _matchGuidRegex.Match(value);
            if (m.Success)
            {
                return new Guid(m.Value);
            }

            return null;
        }

        public static string GetInitials(this string name)
        {
            string intials = string.Empty;

            if(!string.IsNullOrWhiteSpace(name))
            {
                var names = name.Trim().Split(' ');

                switch (names.Length)
                {
                    case 0:
                        intials = string.Empty;
                        break;
                    case 1:
                        // A single word gives its first two letters, or one letter if that is all
                        // there is: anna gives AN.
                        intials = $"{names[0][0]}{(names[0].Length > 1 ? names[0][1].ToString() : string.Empty)}";
                        break;
                    default:
                        // Several words use the first letters of the first and last words: red
                        // green blue gives RB.
                        intials = $"{names.First()[0]}{names.Last()[0]}";
                        break;
                }
            }
            return intials.ToUpperInvariant();
        }

        public static string GetColorFromName(this string name)
        {
            int hash = 0;

            try
            {
                if(string.IsNullOrWhiteSpace(name?.Trim()))
                {
                    return null;
                }
                // Convert the string to a value.

                for (var i = 0; i < name.Length; i++)
                {
                    // Computes hash * 31 + character code, written as a shift and a subtraction;
                    // int arithmetic wraps on overflow.
                    hash = name[i] + ((hash << 5) - hash);
                    hash = hash & hash;
                }

                // Represent this value as a hex value.
                string hexColor = string.Empty;

                for (var k = 0; k < 3; k++)
                {
                    // Takes the low three bytes, lowest first, as two hex digits each: a hash of
                    // 0x00123456 gives 563412.
                    var value = (hash >> (k * 8)) & 0xFF;
                    var text = "00" + value.ToString("X");
                    hexColor += text.Substring(Math.Max(0, text.Length - 2));
                }

                return hexColor;
            }
            catch
            {
                return null;
            }
        }
    }
}
