/*
 * Event arguments carrying a type string and a byte array payload.
 */
using System;
using Windows.Foundation;

namespace LorneTor.ZalreRio.ProxyImpl
{
    public class UpdateEventEventArgs : EventArgs
    {
        public string type { get; set; }
        public byte[] ByteEventUpdate { get; set; }
    }
}
