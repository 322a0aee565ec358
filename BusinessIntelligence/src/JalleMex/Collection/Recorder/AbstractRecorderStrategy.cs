/*
 * Base for BI recorder strategies. Subclasses supply event sending, job queuing and timer setup,
 * and all of them share one RecoderIOStaff. RunDispatchingTask adds each task to
 * IOStaff.DispatchingTasks under a lock and then awaits it. An exception from the task becomes
 * FileIoError. The outcome is stored in IOStaff.Result and the task is removed from the list.
 * Subclasses route their file work through it, so in-flight tasks stay visible to anyone holding
 * the list.
 */
using BusinessIntelligence.Collection;
using System;
using System.Threading.Tasks;

namespace JalleMex.Collection.Recorder
{
    public abstract class AbstractRecorderStrategy
    {
        public abstract Task<BIErrorCode> BISendEvent(BI_SUBJECTS subject, string category, BI_BEHAVIOR action, BI_PAGES page, string appId, string label, uint count = 1);

        public abstract Task<BIErrorCode> EnqueueJobs(string @params, string fileName);

        public abstract Task InitTimer();
        public AbstractRecorderStrategy(RecoderIOStaff ioStaff)
        {
            IOStaff = ioStaff;
        }
        public RecoderIOStaff IOStaff { get; set; }
        protected async Task<BIErrorCode> RunDispatchingTask(Task<BIErrorCode> newDispatchingTask)
        {
            lock (IOStaff.DispatchingTasks)
            {
                IOStaff.DispatchingTasks.Add(newDispatchingTask);
            }
            BIErrorCode ret = BIErrorCode.Success;
            try
            {
                ret = await newDispatchingTask;
            }
            catch (Exception)
            {
                ret = BIErrorCode.FileIoError;
            }
            finally
            {
                // Result and the removal happen under the lock that guards DispatchingTasks, so
                // other lock holders see both changes together.
                lock (IOStaff.DispatchingTasks)
                {
                    IOStaff.Result = ret;
                    IOStaff.DispatchingTasks.Remove(newDispatchingTask);
                }
            }
            return IOStaff.Result;
        }
    }
}
