namespace AppDeals.EventLog
{
    /// <summary>
    /// Callback of TaskSchedulerTimer; gets the state object given to the timer.
    /// </summary>
    internal delegate void TaskTimerCallback(object state);
}
