/*
 * Writes a stack log for each ApiRequest whose own context dictionary has stack logging switched
 * on, rather than checking the ambient LogStackContext.
 */
using CYVIVO.Context;
using CYVIVO.DataPortal;
using CYVIVO.Diagnostics;
using CYVIVO.Logging;
using CYVIVO.LogData;
using CYVIVO.Utils;

namespace CYVIVO.Diagnostics.StackTrace
{
    class ApiRequestListener : StackTraceListerner
    {
        public override bool CanWrite(string target, object context)
        {
            return (context is ApiRequest request
                && request.Context.IsLogStackEnabled());
        }

        public override void Write(string target, object context, long elapsed)
        {
            var log = CreateLog();
            var request = context as ApiRequest;
            // The context id comes from the request's context and is read now; the other fields
            // are filled inside the task.
            log.ContextId = request.Context.GetLogStackContextId();

            RunAsync(() =>
            {
                log.Elapsed = elapsed;
                log.Category = request.Method;
                log.Caption = request.ApiType;
                // The parameters JSON and the context JSON are joined with no separator.
                log.Content = SerializeObject(request.Parameters) + SerializeObject(request.Context);
                Save(log);
            });
        }
    }
}
