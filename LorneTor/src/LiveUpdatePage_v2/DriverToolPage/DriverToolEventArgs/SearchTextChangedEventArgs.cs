/*
 * Event data that carries a search keyword to handlers.
 */
using System;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.DriverToolEventArgs
{
    public class SearchTextChangedEventArgs : EventArgs
    {
        public string Keyword { get; set; }
    }
}
