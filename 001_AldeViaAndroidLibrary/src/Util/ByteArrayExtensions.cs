/*
 * Turns a byte array into an uppercase hex string with the bytes in reverse order, two digits per
 * byte.
 */
using System.Linq;
using Java.IO;
using Java.Nio;
using Java.Nio.Channels;
using Android.Content;
using Java.Lang;

namespace AldeVia.AndroidLibrary.Util
{
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Extension to convert bytearray to hex string
        /// </summary>
        /// <param name="ba"></param>
        /// <returns></returns>
        public static string GetString(this byte[] ba)
        {
	        // Reversing puts the last byte first, so {0x01, 0xAB} becomes "ab01" and then "AB01".
	        var bytes = ba.Reverse();
            var hex = new System.Text.StringBuilder(bytes.Count() * 2);

            foreach (var b in bytes)
            {
                hex.AppendFormat("{0:x2}", b);
            }

            return hex.ToString().ToUpper();
        }
	}
}
