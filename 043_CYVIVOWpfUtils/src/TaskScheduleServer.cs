/*
 * Runs work on a background task, then passes its result to completed on the synchronization
 * context current when LoadWithTask is called.
 */
using System;
using System.Threading.Tasks;

namespace CYVIVO.Wpf.Utils
{
    public class TaskScheduleServer
    {
        public static void LoadWithTask<T>(Func<T> work, Action<T> completed, Action<Exception> handleError = null)
        {
            Task<T> task = Task.Factory.StartNew(work);
            task.ContinueWith(
                t =>
                {
                    try
                    {
                        // t.Result rethrows a failure of work wrapped in an AggregateException, so
                        // handleError receives either that or an exception thrown by completed;
                        // with no handler, both are swallowed.
                        completed(t.Result);
                    }
                    catch (Exception e)
                    {
                        handleError?.Invoke(e);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
