/*
 * Writes a stack log for the Validate target while ambient stack logging is on, whatever object
 * accompanies the event.
 */
using CYVIVO.Context;
using CYVIVO.Data;
using CYVIVO.DataPortal;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.LogData;

namespace CYVIVO.Diagnostics.StackTrace
{
    class ValidateListener : StackTraceListerner
    {
        public override bool CanWrite(string target, object context)
        {
            // The match is on the target name, not the context type, so any context object
            // qualifies.
            return target == "Validate" && LogStackContext.IsEnabled;
        }

        public override void Write(string target, object context, long elapsed)
        {
            var log = CreateLog();
            log.ContextId = LogStackContext.ContextId;

            RunAsync(() =>
            {
                log.Elapsed = elapsed;
                log.Category = target;
                // The caption is the runtime type of the context object passed with the event.
                log.Caption = context.GetType().GetQualifiedName();
                Save(log);
            });
        }
    }
}
