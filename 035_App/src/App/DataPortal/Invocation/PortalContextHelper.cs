/*
 * Sets up and tears down the ambient state for one data portal request on the server. SetContext
 * decrypts the client's packed context and applies organisation, culture and principal, then
 * copies the request dictionary into the client context. ClearContext undoes that once the call
 * ends, and GetTimeout turns the request's minute setting into milliseconds. GetError builds an
 * unsuccessful DataPortalResponse whose Data is the exception the client rethrows.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Newtonsoft.Json;
using CYVIVO;
using CYVIVO.Context;
using CYVIVO.DataPortal;
using CYVIVO.Diagnostics;
using CYVIVO.Reflection;
using CYVIVO.Security;
using CYVIVO.Serialization;
using CYVIVO.Threading;

namespace App.DataPortal.Invocation
{
    /// <summary>
    /// 数据门户上下文扩展方法
    /// </summary>
    internal static class PortalContextHelper
    {
        /// <summary>
        /// 根据数据门户上下文重置相关信息
        /// </summary>
        public static void SetContext(IDictionary context, bool allowAnonymous, bool useTicket = true)
        {
            // A null context becomes an empty dictionary, so the lookups below find nothing
            // instead of throwing; with anonymous access off and useTicket on, the missing ticket
            // then fails the check.
            if (context == null)
                context = new HybridDictionary();

            // 从context获取数据门户请求上下文
            var dataPortalContext = GetDataPortalContext(context.GetValue<string?>("@DataPortalContext"));
            // 设置组织与语言文化
            if (dataPortalContext != null)
            {
                AppRuntime.InvOrg = dataPortalContext.InvOrg;
                AppRuntime.ResourceService.Culture = dataPortalContext.Culture;
            }

            // 允许匿名调用时使用匿名身份，否则校验Ticket或使用请求上下文中的用户身份
            if (allowAnonymous)
                AppRuntime.Principal = new AnonymousPrincipal();
            else
            {
                // On the ticket path the principal is not replaced here; the ticket only has to be
                // present and accepted by SecurityManager.IsAuthorized, otherwise an
                // AuthenticationException stops the request.
                if (useTicket)
                {
                    var ticket = context["Ticket"]?.ToString();
                    if (ticket.IsNullOrEmpty() || !SecurityManager.IsAuthorized(ticket))
                        throw new AuthenticationException(AuthenticationErrorCode.InvalidTicket, "Ticket无效");
                }
                else if (dataPortalContext != null)
                    AppRuntime.Principal =
                        new DataPortalPrincipal(dataPortalContext.IdentityId, dataPortalContext.UserId,
                            dataPortalContext.IdentityName);
            }

            // 将请求上下文同步到客户端上下文
            AsyncHelper.SyncContext(context, DistributionContext.ClientContext);

            // This runs after the principal is set, so the trace line shows the caller's identity
            // and organisation.
            var cientIPAddress = DistributionContext.ClientContext["ClientIPAddress"]?.ToString();
            System.Diagnostics.Trace.WriteLine(
                "Request from [{0}], User:[{1}], Org:[{2}]".FormatArgs(cientIPAddress, AppRuntime.IdentityId,
                    AppRuntime.InvOrg));
        }

        /// <summary>
        /// 获取数据门户上下文
        /// </summary>
        /// <param name="value">数据门户上下文的加密字符串</param>
        /// <returns>数据门户上下文</returns>
        private static DataPortalContext? GetDataPortalContext(string? value)
        {
            // A missing value means no packed context was sent, and SetContext then leaves
            // organisation and culture unchanged.
            if (value.IsNullOrEmpty()) return null;

            byte[] decryptValue;

            try
            {
                decryptValue = SecurityManager.Decrypt(value);
            }
            catch (Exception exc)
            {
                // A value that cannot be decrypted is logged and reported as a SecurityException,
                // so a bad client context rejects the whole request.
                AppRuntime.Logger.Error("DataPortalContext无法解密:" + value, exc);
                throw new SecurityException("数据门户请求的上下文无效");
            }

            return (DataPortalContext)decryptValue.Deserialize();
        }

        /// <summary>
        /// 重置上下文
        /// </summary>
        public static void ClearContext()
        {
            DistributionContext.Clear();
            AppRuntime.Principal = null;
        }

        /// <summary>
        /// 获取调用的服务超时时间(毫秒)
        /// </summary>
        /// <returns>服务超时时间(毫秒)</returns>
        public static int GetTimeout(IDictionary? context)
        {
            // The per-request key serviceTimeoutMinutes overrides the configured default, and a
            // null context falls back to that default. Example: with no override and a default of
            // 60 minutes, the result is 60 × 60000 = 3,600,000 ms.
            var timeoutMinutes = context?.GetValue("serviceTimeoutMinutes",
                _defaultTimeoutMinutes) ?? _defaultTimeoutMinutes;

            return timeoutMinutes * 60000;
        }

        /// <summary>
        /// 获取异常
        /// </summary>
        public static DataPortalResponse GetError(Exception exc)
        {
            return new DataPortalResponse
            {
                Success = false,
                Data = exc.GetInnerDataPortalException()
            };
        }

        /// <summary>
        /// 返回内部的数据门户异常
        /// </summary>
        private static object GetInnerDataPortalException(this Exception exc)
        {
            var baseException = exc.GetBaseException();
            // A platform exception is passed through unwrapped; any other failure is wrapped
            // whole, not just its base exception, in a WrappedException.
            if (baseException is PlatformException)
                return baseException;

            return new WrappedException(exc);
        }

        /// <summary>
        /// Static, so the value is read once when the class is first used; later config changes are
        /// not seen by this process.
        /// </summary>
        private static int _defaultTimeoutMinutes = AppRuntime.Config.Get("DataPortal.TimeoutMinutes", 60);
    }

}
