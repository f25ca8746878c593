/*
 * Module registers this listener, but it never writes: CanWrite always returns false and Write has
 * no body.
 */
using CYVIVO.DataPortal;
using CYVIVO.Diagnostics;

namespace CYVIVO.Diagnostics.StackTrace
{
    class UpdateRequestListener : StackTraceListerner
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
