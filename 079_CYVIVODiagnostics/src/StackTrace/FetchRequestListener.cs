/*
 * Module registers this listener, but it never writes: CanWrite always returns false and Write
 * does nothing.
 */
using CYVIVO.Data;
using CYVIVO.DataPortal;
using CYVIVO.Diagnostics;
using CYVIVO.Context;

namespace CYVIVO.Diagnostics.StackTrace
{
    class FetchRequestListener : StackTraceListerner
    {
        public override bool CanWrite(string target, object context)
        {
            return false;
        }

        public override void Write(string target, object context, long elapsed)
        {

        }
    }
}
