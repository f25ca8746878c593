/*
 * Builds a single sign-on link into SRM for the current employee. SRMLogin calls GetAccessToken,
 * which loads the employee and requires a phone number. It then gets an application token from
 * GetAppToken and exchanges it, together with the phone, for an access token. The link carries
 * that token and the target path.
 */
using Newtonsoft.Json;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.K3.Connection;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;

namespace CYVIVO.ERPInterface.K3.Common.SRMLogin
{
    //与SRM对接客户应用SSO登陆预访问
    public class SRMLoginController: DomainController,ISRMLogin
    {
        /// <summary>
        /// 获取应用程序Token
        /// </summary>
        /// <returns></returns>
        public virtual string GetAppToken() {
            var appId = AppConfiguration.GetConfig<string>("SRM.AppId");
            var appScecuret = AppConfiguration.GetConfig<string>("SRM.AppSecuret");
            var url = AppConfiguration.GetConfig<string>("SRM.Url");
            SRMPostToekenData data = new SRMPostToekenData() { appId = appId, appSecret = appScecuret };
            // The app id and secret from configuration are posted to /api/getAppToken.do, and the
            // reply is read as an SRMPostResult.
            var result = JsonConvert.DeserializeObject<SRMPostResult>(SRMHttpHelper.RequestData(url + "/api/getAppToken.do", data));
            // Any status other than the exact string "true" counts as failure, and the server's
            // message is passed into the error text.
            if (result.status != "true")
                throw new ValidationException("读取SRM单点登录Token信息失败".L10nFormat(result.message));
            // If the reply has no data, null is returned rather than an error.
            return result.data?.app_token;
        }
        /// <summary>
        /// 获取访问Sessiontoken
        /// </summary>
        /// <returns></returns>
        public virtual string GetAccessToken() {
            // The current identity id is used as the employee id. A missing employee stops the
            // call before any HTTP request is made.
            var employee = RF.GetById<Employee>(AppRuntime.IdentityId);
            if (employee == null)
            {
                throw new ValidationException("未读取到员工信息！".L10nFormat());
            }

            // The phone number is the SRM user sent with usertype "Mobile", so an empty phone
            // blocks the login.
            if (employee.Phone.IsNullOrEmpty())
            {
                throw new ValidationException("员工中手机号为空，无法访问SRM！".L10nFormat());
            }

            var appToke = GetAppToken();
            var url = AppRuntime.Config.Get("SRM.Url");
            SRMPostAccessTokenData data = new SRMPostAccessTokenData()
            {
                user = employee?.Phone,
                usertype="Mobile",
                apptoken = appToke
            };
            // The app token and phone are posted to /api/login.do. The status check below works
            // the same way as in GetAppToken.
            var result = JsonConvert.DeserializeObject<SRMPostAccessTokenResult>(SRMHttpHelper.RequestData(url + "/api/login.do", data));
            if (result.status != "true")
                throw new ValidationException("读取SRM单点登录Token信息失败".L10nFormat(result.message));
            return result.data?.access_token;
        }
        /// <summary>
        /// 跳转访问SRM
        /// </summary>
        /// <returns></returns>
        public string SRMLogin(string targetPath) {
            var srmurl= AppRuntime.Config.Get("SRM.Url");
            var accessToken = GetAccessToken();
           // The access token fills {0} and targetPath fills {1}, appended after the configured
           // SRM base URL.
           return srmurl + "/accessTokenLogin.do?access_token={0}&redirect={1}".L10nFormat(accessToken, targetPath);
        }
    }
}
