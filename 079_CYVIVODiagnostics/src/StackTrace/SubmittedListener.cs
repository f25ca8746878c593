/*
 * Writes a stack log, with no content, for each ISubmitted event while ambient stack logging is
 * on.
 */
using CYVIVO.Context;
using CYVIVO.Data;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Diagnostics;
using CYVIVO.LogData;

namespace CYVIVO.Diagnostics.StackTrace
{
    class SubmittedListener : StackTraceListerner
    {
        public override bool CanWrite(string target, object context)
        {
            return (context is ISubmitted && LogStackContext.IsEnabled);
        }

        public override void Write(string target, object context, long elapsed)
        {
            var log = CreateLog();
            log.ContextId = LogStackContext.ContextId;

            RunAsync(() =>
            {
                var args = context as ISubmitted;
                log.Elapsed = elapsed;
                log.Category = target;
                // The caption is the runtime type of the event arguments object itself, not of any
                // entity it carries.
                log.Caption = args.GetType().GetQualifiedName();
                Save(log);
            });
        }
    }
}
