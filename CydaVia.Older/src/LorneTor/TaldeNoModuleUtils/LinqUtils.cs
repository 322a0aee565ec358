/*
 * Splits a string into consecutive chunks of maxLength characters, the last holding the remainder;
 * "abcdefg" with 3 yields "abc", "def", "g".
 */
using System.Collections;
using System.Collections.Generic;

namespace LorneTor.TaldeNoModuleUtils
{
    static class LinqUtils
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
