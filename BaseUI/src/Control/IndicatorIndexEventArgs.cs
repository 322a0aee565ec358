/*
 * Carries the newly selected index to IndicatorIndexChangedEvent handlers.
 */
using System;

namespace BaseUI.Control
{
    public class IndicatorIndexEventArgs : EventArgs
    {
        public int IndicatorIndex { get; set; }

        public IndicatorIndexEventArgs()
        {

        }
    }
}
