/*
 * Adds a substring test to strings that runs IndexOf with a chosen StringComparison, so the case
 * and culture rules of the match are up to the caller.
 */
using System;

namespace CustomerSupport.Utils
{
    public static class StringExtensions
    {
        public static bool Contains(this string str, string substring, StringComparison comp)
        {
            // The comparison value is checked with Enum.IsDefined because a cast integer outside
            // the enum would otherwise reach IndexOf.
            if (substring == null)
                throw new ArgumentNullException("substring",
                            "substring cannot be null.");
            else if (!Enum.IsDefined(typeof(StringComparison), comp))
                throw new ArgumentException("comp is not a member of StringComparison",
                            "comp");

            // An empty substring gives index 0 and so counts as contained.
            return str.IndexOf(substring, comp) >= 0;
        }
    }
}
