/*
 * Checks credentials and tickets against a CAS server over its REST interface. A password login
 * posts the account to the ticket-granting endpoint and succeeds only on a 201 Created reply. A
 * ticket login calls the service-validate endpoint and reads the account from the XML reply. Both
 * read the configuration again on each call and share one HTTP client that does not follow
 * redirects.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Xml.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Rbac.Security.Authenticates.Configs;
using CYVIVO.Rbac.Users;
using CYVIVO.Security;
using CYVIVO.Security.Authentications;

namespace CYVIVO.Rbac.Security.Cas
{
    /// <summary>
    /// CAS RESTFUL 验证：账号密码向 CAS 服务申请登录票据（TGT）；票据登录时向 CAS 校验服务票据（ST）取得账号
    /// </summary>
    [AuthenticationMode(Name, "CAS RESTFUL", 0, Description = "CAS RESTFUL 单点登录验证")]
    public class CasRestfulProvider : AuthenticateProvider
    {
        public const string Name = "CasRestful";

        /// <summary>
        /// Shared by all calls. Because redirects are off, a redirect reply keeps its own status
        /// and so counts as a failed password login.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        private static CasRestfulConfigValue Config
        {
            get { return ConfigService.GetConfig<CasRestfulConfigValue>(new CasRestfulConfig(), typeof(User)); }
        }

        public override bool IsEnable
        {
            get
            {
                var config = Config;
                // A missing configuration counts as disabled rather than raising an error.
                return config != null && config.IsEnable;
            }
        }

        /// <summary>
        /// 向 CAS 申请登录票据（TGT），成功即账号密码正确
        /// </summary>
        public override void Authenticate(string userName, string password)
        {
            var config = Config;
            var url = Combine(config.CasAuthencateUrl, config.TGTticketUrl);
            HttpResponseMessage response;
            try
            {
                // The blocking wait turns network failures into a generic error. Any reply status
                // other than 201 is reported as a wrong user name or password.
                response = _client.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "username", userName },
                    { "password", password }
                })).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                throw new AuthenticationException(AuthenticationErrorCode.Error, "CAS服务连接失败：{0}".L10nFormat(ex.Message));
            }
            using (response)
            {
                if (response.StatusCode != HttpStatusCode.Created)
                {
                    throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "账号或密码错误".L10N());
                }
            }
        }

        /// <summary>
        /// 向 CAS 校验服务票据（ST），返回票据对应的账号
        /// </summary>
        public override string Authenticate(string ticket)
        {
            var config = Config;
            // The service address and the ticket are URL-escaped, and a null becomes an empty
            // string.
            var url = Combine(config.CasAuthencateUrl, config.ServiceValidateUrl)
                + "?service=" + Uri.EscapeDataString(config.MesRegisterServiceUrl ?? string.Empty)
                + "&ticket=" + Uri.EscapeDataString(ticket ?? string.Empty);
            string body;
            try
            {
                // GetStringAsync throws on a non-success status, so such replies are reported as a
                // connection error, not as an invalid ticket.
                body = _client.GetStringAsync(url).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                throw new AuthenticationException(AuthenticationErrorCode.Error, "CAS服务连接失败：{0}".L10nFormat(ex.Message));
            }
            XNamespace cas = "http://www.yale.edu/tp/cas";
            string user = null;
            try
            {
                var doc = XDocument.Parse(body);
                // The account is the text of the user element under authenticationSuccess in the
                // CAS namespace. A failure reply or malformed XML leaves it null, and both end as
                // an invalid ticket.
                user = doc.Root?.Element(cas + "authenticationSuccess")?.Element(cas + "user")?.Value;
            }
            catch (System.Xml.XmlException)
            {
            }
            if (string.IsNullOrWhiteSpace(user))
            {
                throw new AuthenticationException(AuthenticationErrorCode.InvalidTicket, "ticket无效");
            }
            return user.Trim();
        }

        private static string Combine(string baseUrl, string path)
        {
            // Joins the two parts with exactly one slash: "cas/" and "/v1/tickets" give
            // "cas/v1/tickets". A null part counts as empty.
            return (baseUrl ?? string.Empty).TrimEnd('/') + "/" + (path ?? string.Empty).TrimStart('/');
        }
    }
}
