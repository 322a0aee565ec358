/*
 * An event payload holding one indicator index, with the same shape as IndicatorIndexEventArgs.
 */
using System;

namespace BaseUI.Control
{
    public class NumIndicatorIndexEventArgs : EventArgs
    {
        public int IndicatorIndex { get; set; }

        public NumIndicatorIndexEventArgs()
        {

        }
    }
}
