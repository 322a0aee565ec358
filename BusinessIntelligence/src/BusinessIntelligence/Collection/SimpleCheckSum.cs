/*
 * Checks strings that start with a two-character hexadecimal checksum of the payload that follows.
 */
using System.Text;

namespace BusinessIntelligence.Collection
{
    internal sealed class SimpleCheckSum
    {
        /// <summary>
        /// Adds up the ASCII bytes and keeps the low 8 bits as two uppercase hex digits. For
        /// example, "AB" gives 65+66=131, which is "83". Non-ASCII characters are encoded as '?'
        /// (63) before summing.
        /// </summary>
        private string CalculateChecksum(string dataToCalculate)
        {
            byte[] byteToCalculate = Encoding.ASCII.GetBytes(dataToCalculate);
            int checksum = 0;
            foreach (byte b in byteToCalculate)
            {
                checksum += b;
            }
            checksum &= 0xFF;
            return (checksum.ToString("X2"));
        }

        public bool ValidateCheckSumString(string sourceStr, out string outStr)
        {
            // Input shorter than two characters makes Substring throw. Because the digits are
            // compared case-sensitively, a lowercase checksum never matches the uppercase result.
            string validatedString = sourceStr.Substring(2);
            string sourceCheckSum = sourceStr.Substring(0, 2);
            string calculatedCheckSum = this.CalculateChecksum(validatedString);

            if (sourceCheckSum != calculatedCheckSum)
            {
                outStr = "Unknown";
                return false;
            }

            outStr = validatedString;
            return true;
        }
    }
}
