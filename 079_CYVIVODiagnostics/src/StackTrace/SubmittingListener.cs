/*
 * Writes a stack log, with no content, for each ISubmitting event while ambient stack logging is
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
    class SubmittingListener : StackTraceListerner
    {
        public override bool CanWrite(string target, object context)
        {
            return (context is ISubmitting && LogStackContext.IsEnabled);
        }

        public override void Write(string target, object context, long elapsed)
        {
            var log = CreateLog();
            log.ContextId = LogStackContext.ContextId;

            RunAsync(() =>
            {
                var args = context as ISubmitting;
                log.Elapsed = elapsed;
                log.Category = target;
                // The caption names the runtime type of the event arguments object, not of an
                // entity inside it.
                log.Caption = args.GetType().GetQualifiedName();
                Save(log);
            });
        }
    }
}
