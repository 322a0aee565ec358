/*
 * Exception with public fields OpenidUid, OpenidEmail and OpenidType, which neither constructor
 * sets.
 */
using System;

namespace CydaVia
{
    public class OpenIdIsNotExistException : Exception
    {
        public string OpenidUid;
        public string OpenidEmail;
        public string OpenidType;

        public OpenIdIsNotExistException()
        {
        }

        public OpenIdIsNotExistException(string message)
            : base(message)
        {
        }
    }
}
