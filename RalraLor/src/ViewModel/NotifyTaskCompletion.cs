/*
 * Wraps a task so its progress can be bound: every state property reads the wrapped task directly,
 * and a watcher raises change notifications for them once the task finishes. TaskCompletion lets
 * callers await that watcher instead of the task itself.
 */
using RalraLor.Common;
using System;
using System.Threading.Tasks;

namespace RalraLor.ViewModel
{
    public class NotifyTaskCompletion<TResult> : NotifyPropertyChanged
    {
        public NotifyTaskCompletion(Task<TResult> task, TResult defaultResult = default(TResult))
        {
            this.Task = task;
            this.DefaultResult = defaultResult;

            // A task already finished at construction gets no watcher and no notifications,
            // because bindings read its final state on first access.
            if (task.IsCompleted)
            {
                this.TaskCompletion = System.Threading.Tasks.Task.CompletedTask;
            }
            else
            {
                this.TaskCompletion = WatchTaskAsync();
            }
        }

        private async Task WatchTaskAsync()
        {
            // Faults and cancellation are caught and dropped so the watcher always completes
            // normally; the outcome is reported only through the properties.
            try
            {
                await Task;
            }
            catch
            {
            }

            this.OnPropertyChanged("Status");
            this.OnPropertyChanged("IsCompleted");
            this.OnPropertyChanged("IsNotCompleted");

            // Only the properties for the actual outcome are notified: a faulted task raises its
            // four error properties, a successful one IsSuccessfullyCompleted and Result.
            if (Task.IsCanceled)
            {
                this.OnPropertyChanged("IsCanceled");
            }
            else if (Task.IsFaulted)
            {
                this.OnPropertyChanged("IsFaulted");
                this.OnPropertyChanged("Exception");
                this.OnPropertyChanged("InnerException");
                this.OnPropertyChanged("ErrorMessage");
            }
            else
            {
                this.OnPropertyChanged("IsSuccessfullyCompleted");
                this.OnPropertyChanged("Result");
            }
        }

        public Task<TResult> Task { get; private set; }
        public Task TaskCompletion { get; private set; }
        public TResult DefaultResult { get; private set; }

        public TResult Result
        {
            // Until the task runs to completion, including when it faulted or was canceled, this
            // returns DefaultResult instead of reading Task.Result.
            get { return (Task.Status == TaskStatus.RanToCompletion ? Task.Result : DefaultResult); }
        }

        public TaskStatus Status { get { return Task.Status; } }
        public bool IsCompleted { get { return Task.IsCompleted; } }
        public bool IsNotCompleted { get { return !Task.IsCompleted; } }
        public bool IsSuccessfullyCompleted
        {
            get { return Task.Status == TaskStatus.RanToCompletion; }
        }

        public bool IsCanceled { get { return Task.IsCanceled; } }
        public bool IsFaulted { get { return Task.IsFaulted; } }
        public AggregateException Exception { get { return Task.Exception; } }
        public Exception InnerException
        {
            // Both error helpers chain null checks, so ErrorMessage is null whenever the task
            // holds no exception.
            get { return (Exception == null) ? null : Exception.InnerException; }
        }
        public string ErrorMessage
        {
            get { return (InnerException == null) ? null : InnerException.Message; }
        }
    }
}
