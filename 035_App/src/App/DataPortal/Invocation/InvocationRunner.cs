/*
 * Runs a server-side API request under a time limit read from the request context. Any exception
 * becomes an unsuccessful ApiResponse carrying the exception detail, and the per-request context
 * and principal are cleared afterwards.
 */
using System;
using CYVIVO.DataPortal;
using CYVIVO.Threading;

namespace App.DataPortal.Invocation
{
    internal partial class InvocationRunner
    {
        internal static ApiResponse InvokeWithTimeout(ApiRequest request, Action<Exception>? exceptionHandler = null)
        {
            ApiResponse? response = null;
            AsyncHelper.CallWithTimeout(() =>
            {
                try
                {
                    response = Process(request);
                }
                catch (Exception exc)
                {
                    exceptionHandler?.Invoke(exc);

                    response = new ApiResponse()
                    {
                        Success = false,
                        Message = exc.GetExceptionDetail()
                    };
                }
                finally
                {
                    // Clearing in finally means a request's identity and context do not carry over
                    // into later work, even when Process throws.
                    PortalContextHelper.ClearContext();
                }
            }, PortalContextHelper.GetTimeout(request.Context));
            return response!;
        }
    }
}
