/*
 * Writes a stack log for each SubmitArgs while ambient stack logging is on, with the submitted
 * entity's type as caption and the entity's JSON as content.
 */
using CYVIVO.Context;
using CYVIVO.Data;
using CYVIVO.DataPortal;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.LogData;
using System;

namespace CYVIVO.Diagnostics.StackTrace
{
    class SubmitArgsListener : StackTraceListerner
    {
        public override bool CanWrite(string target, object context)
        {
            return (context is SubmitArgs && LogStackContext.IsEnabled);
        }

        public override void Write(string target, object context, long elapsed)
        {
            var args = (SubmitArgs)context;
            var log = CreateLog();
            log.ContextId = LogStackContext.ContextId;
            RunAsync(() =>
            {
                log.Elapsed = elapsed;
                // The action and the target are concatenated with no separator.
                log.Category = args.Action + target;
                log.Caption = args.Entity.GetType().GetQualifiedName();
                // The entity is serialized when the task runs, so changes made to it before then
                // appear in the log.
                log.Content = SerializeObject(args.Entity);
                Save(log);
            });
        }
    }
}
