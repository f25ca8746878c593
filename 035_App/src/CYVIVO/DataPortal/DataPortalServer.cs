/*
 * Provides the server entry points for API calls and data portal calls. Each call checks the
 * caller's license by client IP address, except for two LicenseController methods, and runs
 * through a timeout runner. Any exception becomes an unsuccessful response instead of escaping.
 */
using System;
using App.DataPortal.Invocation;
using App.Licensing;
using CYVIVO;
using CYVIVO.Context;
using CYVIVO.Security;
using CYVIVO.Threading;

namespace CYVIVO.DataPortal
{
    /// <summary>
    /// 数据门户服务端
    /// </summary>
    public class DataPortalServer : IDataPortalServer
    {
        public ApiResponse Invoke(ApiRequest request, Action<Exception>? exceptionHandler = null)
        {
            try
            {
                // RegisterServerInfo and GetServerInfo on LicenseController skip the license
                // check; every other API call must pass it first.
                if (!(request.ApiType == "LicenseController" && (request.Method == "RegisterServerInfo" || request.Method == "GetServerInfo")))
                    LicenseManager.CheckServer(request.Context["ClientIPAddress"].ToString()); // 服务器审核

                return InvocationRunner.InvokeWithTimeout(request, exceptionHandler);
            }
            catch (Exception exc)
            {
                return new ApiResponse { Success = false, Message = exc.GetExceptionDetail() };
            }
        }

        public DataPortalResponse Execute(DataPortalRequest request, Action<Exception>? exceptionHandler = null)
        {
            try
            {
                LicenseManager.CheckServer(request.Context["ClientIPAddress"].ToString());

                return DataPortalInvoker.ExecuteWithTimeout(request, exceptionHandler);
            }
            catch (Exception exc)
            {
                // Failures here, including a failed license check, come back as a
                // DataPortalResponse whose Data the client rethrows.
                return PortalContextHelper.GetError(exc);
            }
        }
    }
}
