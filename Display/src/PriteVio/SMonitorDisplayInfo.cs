/*
 * Value struct holding a display mode's width, height, frequency and connection type.
 */
using System;

namespace PriteVio
{
    public struct SMonitorDisplayInfo
    {
        public UInt32 PelsWidth;
        public UInt32 PelsHeight;
        public UInt32 Frequency;
        public UInt32 ConnectionType;
    };
}
