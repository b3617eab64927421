/*
 * Lists an enum type's defined values and picks out those set in a flags value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrireZo.Mobile.Domain
{
    public static class EnumUtils
    {
        public static IEnumerable<T> GetValues<T>() where T:Enum
        {
            return Enum.GetValues(typeof (T)).Cast<T>();
        }

        public static IEnumerable<T> GetFlags<T>(Enum input) where T:Enum
        {
            foreach (T value in GetValues<T>())
            {
                // A member whose value is zero always passes, since HasFlag of zero is true.
                if (input.HasFlag(value))
                    yield return value;
            }
        }
    }
}
