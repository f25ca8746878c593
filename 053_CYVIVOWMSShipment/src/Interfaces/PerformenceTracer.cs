/*
 * Measures the time from Start to Dispose and writes the message followed by the elapsed
 * milliseconds to Trace, so wrapping code in a using block times it.
 */
using System;
using System.Diagnostics;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public sealed class PerformenceTracer : IDisposable
    {
        private readonly string message;

        private readonly Stopwatch sw;

        /// <summary>
        /// Start the trace
        /// </summary>
        /// <param name="msg">message</param>
        public static PerformenceTracer Start(string msg)
        {
            return new PerformenceTracer(msg);
        }

        private PerformenceTracer(string msg)
        {
            // The Stopwatch is made only when a debugger is attached; otherwise sw stays null and
            // Dispose writes nothing.
            if (Debugger.IsAttached)
            {
                message = msg;
                sw = new Stopwatch();
                sw.Start();
            }
        }

        public void Dispose()
        {
            if (sw != null)
            {
                sw.Stop();
                Trace.WriteLine(string.Format(message + " {0} 毫秒", sw.ElapsedMilliseconds));
            }
        }
    }
}
