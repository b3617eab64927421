/*
 * Builds random codes from 34 upper-case letters and digits using one shared, clock-seeded Random.
 */
using System;

namespace BrireZo.Mobile.Domain
{
	public class Randomizer
	{
		/// <summary>
		/// Seeded once per process from the clock ticks, cut to an int by the cast.
		/// </summary>
		static Random random = new Random((int)DateTime.Now.Ticks);

		public static string RandomString(int length)
		{
			char[] charArray = new char[]
			{
				// 0 and O are ambiguous so they are left out
				'1', '2', '3', '4', '5', '6', '7', '8', '9', 
				'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 
				'K', 'L', 'M', 'N', 'P', 'Q', 'R', 'S', 'T', 
				'U', 'V', 'W', 'X', 'Y', 'Z'
			};
			var randomString = string.Empty;
			// A length of zero or less returns an empty string; Next's upper bound is exclusive,
			// so every index from 0 to 33 can be picked.
			for (var i = 0; i < length; i++)
			{
				randomString += charArray[random.Next(0, charArray.Length)];
			}

			return randomString;
		}
	}
}
