/*
 * Splits a string into consecutive pieces of maxLength characters, with the last piece holding the
 * remainder. For example, "abcdefg" with 3 gives "abc", "def" and "g", and an empty string gives
 * one empty piece.
 */
using System.Collections.Generic;

namespace LorneTor.TaldeNoModuleUtils
{
    internal static class LinqUtils
    {
        public static IEnumerable<string> SplitStrByLength(this string str, int maxLength)
        {
            int index = 0;
            while (index + maxLength < str.Length)
            {
                yield return str.Substring(index, maxLength);
                index += maxLength;
            }
            yield return str.Substring(index);
        }
    }
}
