/*
 * Builds an ID made of the letter G, a new GUID and a hexadecimal millisecond count.
 */
using System;
using System.Net.Http;
using Windows.Security.ExchangeActiveSyncProvisioning;

namespace BusinessIntelligence.Collection
{
    class BIGUIDHelper
    {
        public string BIGuidGenerator()
        {

            // TotalSeconds already includes fractions of a second. The current local millisecond
            // is then added on top, e.g. 1,000,000.250 s with Millisecond 250 gives 1,000,000,500.
            double timestamp = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds * 1000 + DateTime.Now.Millisecond;

            return string.Format("G{0}{1}", Guid.NewGuid(), string.Format("{0:x}", (long)timestamp));
        }
    }
}
