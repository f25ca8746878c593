/*
 * Logs in to the web API's authentication controller with a user name and password, and returns
 * the ticket that the server puts in the response context. Any failure becomes a
 * ValidationException naming the account: an exception, or a reply without a Ticket entry.
 */
using System;
using System.Collections.Specialized;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CYVIVO.Domain.Validation;

namespace CYVIVO.ERPInterface.Common.Helper
{
    /// <summary>
    /// API请求控制器
    /// </summary>
    public class ApiRequestController :CYVIVO.DomainController
    {
        /// <summary>
        /// 获取访问令牌
        /// </summary>
        /// <param name="apiUrl">API地址</param>
        /// <param name="userName">API用户名</param>
        /// <param name="password">API用户口令</param>
        /// <returns>以Ticket为Key值的HybridDictionary</returns>
        public virtual HybridDictionary Login(string apiUrl, string userName, string password)
        {
            HybridDictionary ticket = new HybridDictionary();

            // Parameters holds the raw user name and password; ApiHelper wraps each one before
            // sending.
            var request = new WebApiRequest()
            {
                ApiType = "AuthenticationController",
                Parameters = new object[] { userName, password },
                Method = "Login",
                Context = new HybridDictionary(),
            };

            CYVIVO.ERPInterface.Common.Helper.ApiHelper apiOperator = new CYVIVO.ERPInterface.Common.Helper.ApiHelper
            {
                ApiUrl = apiUrl
            };

            try
            {
                // 持有名称为Ticket的端口
                // 如果登录成功的话，则会把认证成功的Ticket写进端口
                WebApiResponse webApiResponse = apiOperator.Post<WebApiResponse>(request);
            }
            catch (Exception ex)
            {
                // Network errors, server-reported failures and parse errors all end here with the
                // same message.
                throw new ValidationException("登录异常，请检查账号【" + userName + "】与密码是否正确");
            }

            // 如果登录验证失败
            if (apiOperator.Context == null || apiOperator.Context["Ticket"] == null)
            {
                // apiOperator.Context is set only on a successful reply, and the HybridDictionary
                // indexer returns null for a missing key, so a missing Ticket and a null Ticket
                // both end here.
                throw new ValidationException("登录异常，请检查账号【" + userName + "】与密码是否正确");
            }
            else
            {
                // 存储账户认证成功的Ticket
                ticket["Ticket"] = apiOperator.Context["Ticket"];
            }
            // The returned dictionary holds only the Ticket key, not the rest of the server
            // context.
            return ticket;
        }
    }
}
