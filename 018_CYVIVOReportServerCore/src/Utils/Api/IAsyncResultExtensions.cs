using System;
using System.Threading;

namespace CYVIVO.ReportServerCore.Utils.Api
{
    /// <summary>
    ///     IAsyncResult扩展类
    /// </summary>
    public static class IAsyncResultExtensions
    {
        /// <summary>
        ///     Immplements the Asynchronous pattern, but provides a continuation function
        ///     instead of a wait and EndXXX
        /// </summary>
        /// <param name="asyncResult">Async response from initial call</param>
        /// <param name="endMethod">The remaining code to run when the response is complete</param>
        /// <param name="timeout">etimespan value until operation considered timed out</param>
        public static void FromAsync(this IAsyncResult asyncResult, Action<IAsyncResult, bool> endMethod, TimeSpan? timeout)
        {
            // Minus one means an infinite wait when no timeout is given.
            var finalTimeout = -1;
            if (timeout != null)
            {
                // Convert.ToInt32 rounds fractional milliseconds and throws OverflowException for
                // spans beyond the int range.
                finalTimeout = Convert.ToInt32(timeout.Value.TotalMilliseconds);
            }

            // Passing true makes the callback run once only, either on completion or on timeout,
            // which it reports through isTimedout.
            ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, (s, isTimedout) => endMethod(asyncResult, isTimedout), null, finalTimeout, true);
        }
    }
}
