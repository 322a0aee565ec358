/*
 * Plain exception with an optional message and no extra data.
 */
using System;

namespace CydaVia
{
    public class NoDataException : Exception
    {
        public NoDataException()
        {
        }

        public NoDataException(string message) : base(message)
        {
        }
    }
}
