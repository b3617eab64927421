/*
 * Builds an id from the given first letter, a random string and a two-digit checksum computed over
 * that prefix.
 */
using System;
using System.Text;
using BrireZo.Mobile.Domain;

namespace Timesheetapp.Code
{
    public class UidGenerator
    {
        public string Generate(char firstLetter)
        {
            string uid = Randomizer.RandomString(10);

            //Create a checksum
            uid = firstLetter + uid;

            var checksum = CreateChecksum(uid);
            uid += checksum;

            return uid;
        }

        /// <summary>
        /// Only the first four ASCII bytes of the upper-cased text feed the checksum, read as an
        /// Int32 in machine byte order. ASCII bytes stay below 0x80, so the value is never negative
        /// and the remainder by 97 runs from 0 to 96, padded so 5 becomes 05.
        /// </summary>
        private string CreateChecksum(string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text.ToUpper());
            int value = BitConverter.ToInt32(bytes, 0);
            int result = value % 97;

            if (result < 10)
                return $"0{result}";

            return result.ToString();
        }
    }
}
