/*
 * Writes a stack log for each data portal request while ambient stack logging is on, with the
 * service name as caption and the whole request as JSON content.
 */
using CYVIVO.Context;
using CYVIVO.DataPortal;
using CYVIVO.Diagnostics;
using CYVIVO.LogData;
using CYVIVO.Utils;

namespace CYVIVO.Diagnostics.StackTrace
{
    public class DataPortalRequestListener : StackTraceListerner
    {
        public override bool CanWrite(string target, object context)
        {
            return (context is DataPortalRequest && LogStackContext.IsEnabled);
        }

        public override void Write(string target, object context, long elapsed)
        {
            var log = CreateLog();
            log.ContextId = LogStackContext.ContextId;
            RunAsync(() =>
            {
                var request = (DataPortalRequest)context;
                log.Elapsed = elapsed;
                log.Category = target;
                log.Caption = request.ServiceName;
                // Serialization runs inside the task, so the content reflects the request object's
                // state when the task runs.
                log.Content = SerializeObject(context);
                Save(log);
            });
        }
    }
}
