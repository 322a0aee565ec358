using System;

namespace CydaVia
{
    /// <summary>
    /// Wraps the failure that stopped state restore as InnerException, under a fixed message.
    /// </summary>
    public class SuspensionManagerException : Exception
    {
        /// <summary>
        /// Construct the exception
        /// </summary>
        public SuspensionManagerException()
        {
        }

        /// <summary>
        /// Construct the exception
        /// </summary>
        /// <param name="e">The Exception causing the State Restore to fail</param>
        public SuspensionManagerException(Exception e)
            : base("SuspensionManager failed", e)
        {
        }
    }
}
