/*
 * Calls the ERP's web service. Each public operation first logs in with the configured account,
 * then posts a JSON array of its arguments to one service endpoint and returns the raw response
 * text. Connection settings are read from configuration on every access and throw a
 * ValidationException when empty. Login and the operations share one static client field, and each
 * operation replaces it with a new instance after logging in. Login checks its own result, but
 * every operation returns the service's answer unchecked, so the caller must interpret it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.K3.Connection
{
    public class InvokeHelper
    {

        /// <summary>
        /// These settings are read from configuration on each access and are never cached. A
        /// missing or empty value throws inside Login, before any operation is sent. BaseUrl is
        /// joined directly to an endpoint name, so it needs its own trailing separator.
        /// </summary>
        public static string BaseUrl
        {
            get
            {
                string url = AppConfiguration.GetConfig<string>("Erp.BaseUrl");
                if (url.IsNullOrEmpty())
                {
                    throw new ValidationException("请配置Erp基础URL".L10N());
                }
                return url;
            }
        }
        public static string AcctID
        {
            get
            {
                string accId = AppConfiguration.GetConfig<string>("Erp.AcctID");
                if (accId.IsNullOrEmpty())
                {
                    throw new ValidationException("请配置Erp数据中心id".L10N());
                }
                return accId;
            }
        }
        public static string UserName
        {
            get
            {
                string userName = AppConfiguration.GetConfig<string>("Erp.UserName");
                if (userName.IsNullOrEmpty())
                {
                    throw new ValidationException("请配置Erp账户".L10N());
                }
                return userName;
            }
        }
        public static string Password
        {
            get
            {
                string userPassword = AppConfiguration.GetConfig<string>("Erp.Password");
                if (userPassword.IsNullOrEmpty())
                {
                    throw new ValidationException("请配置用户密码".L10N());
                }
                return userPassword;
            }
        }
        /// <summary>
        /// Lcid is stored as text. A non-numeric value passes the empty check but makes int.Parse
        /// throw a FormatException.
        /// </summary>
        public static int Lcid
        {
            get
            {
                string lcid = AppConfiguration.GetConfig<string>("Erp.Lcid");
                if (lcid.IsNullOrEmpty())
                {
                    throw new ValidationException("请配置库存组织".L10N());
                }
                return int.Parse(lcid);
            }
        }

        /// <summary>
        /// Posts the array [AcctID, UserName, Password, Lcid] to ValidateUser, with Lcid sent back
        /// as decimal text. A LoginResultType other than 1 throws with the service's Message.
        /// Nothing from the response is kept.
        /// </summary>
        public static void Login()
        {
            httpClient.Url = BaseUrl + "Kingdee.BOS.WebApi.ServicesStub.AuthService.ValidateUser.common.kdsvc";

            List<string> list = new List<string>();

            list.Add(AcctID);
            list.Add(UserName);
            list.Add(Password);
            list.Add(Lcid.ToString());

            httpClient.Content = JsonConvert.SerializeObject(list);

            string result = httpClient.AsyncRequest();

            int loginResult = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (loginResult != 1)
            {
                string msg = JObject.Parse(result)["Message"].Value<string>();
                throw new ValidationException("{0}".L10nFormat(msg));
            }
        }

        /// <summary>
        /// This static field serves every caller. Login uses whichever instance is current, and
        /// each operation then assigns a fresh one.
        /// </summary>
        static HttpClient httpClient = new HttpClient();

        /// <summary>
        /// 单据查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ExecuteBillQuery(string data)
        {
            // Login runs first, so bad configuration or rejected credentials throw before the
            // query is sent.
            Login();
            // The new client replaces the shared field, so the query goes out on a different
            // instance from the one Login used.
            httpClient = new HttpClient();
            httpClient.Url = BaseUrl + "Kingdee.BOS.WebApi.ServicesStub.DynamicFormService.ExecuteBillQuery.common.kdsvc";

            List<object> list = new List<object>();
            list.Add(data);

            // The body is a one-element array holding data as an escaped string rather than nested
            // JSON. For example, data {"a":1} is sent as ["{\"a\":1}"].
            httpClient.Content = JsonConvert.SerializeObject(list);

            // Returned as received. An error reported by the service still comes back as a normal
            // string.
            return httpClient.AsyncRequest();
        }

        /// <summary>
        /// 查询表单信息(必须要此方法取到表单中的信息)
        /// </summary>
        /// <param name="formid"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ExecuteQueryGroupInfo(string formid, string data)
        {
            Login();
            httpClient = new HttpClient();
            httpClient.Url = BaseUrl + "Kingdee.BOS.WebApi.ServicesStub.DynamicFormService.QueryGroupInfo.common.kdsvc";

            List<object> list = new List<object>();
            list.Add(data);

            // Same one-element body as the bill query: the request carries data alone.
            httpClient.Content = JsonConvert.SerializeObject(list);

            return httpClient.AsyncRequest();
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="formid"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ExecuteSave(string formid, string data)
        {
            Login();
            httpClient = new HttpClient();
            httpClient.Url = BaseUrl + "Kingdee.BOS.WebApi.ServicesStub.DynamicFormService.Save.common.kdsvc";
            List<object> list = new List<object>();
            // Save, and the Submit, Audit, Delete, Push and UnAudit calls below, all send the
            // two-element array [formid, data] and differ only in endpoint.
            list.Add(formid);
            list.Add(data);

            httpClient.Content = JsonConvert.SerializeObject(list);

            // Unlike Login, the result is not inspected, so a rejected save still returns normally
            // with the service's error in the text.
            return httpClient.AsyncRequest();
        }
        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="formid"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ExecuteSubmit(string formid, string data)
        {
            Login();
            httpClient = new HttpClient();
            httpClient.Url = BaseUrl + "Kingdee.BOS.WebApi.ServicesStub.DynamicFormService.Submit.common.kdsvc";
            List<object> list = new List<object>();
            list.Add(formid);
            list.Add(data);

            httpClient.Content = JsonConvert.SerializeObject(list);

            return httpClient.AsyncRequest();
        }
        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="formid"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ExecuteAudit(string formid, string data)
        {
            Login();
            httpClient = new HttpClient();
            httpClient.Url = BaseUrl + "Kingdee.BOS.WebApi.ServicesStub.DynamicFormService.Audit.common.kdsvc";
            List<object> list = new List<object>();
            list.Add(formid);
            list.Add(data);

            httpClient.Content = JsonConvert.SerializeObject(list);

            return httpClient.AsyncRequest();
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="formid"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ExecuteDelete(string formid, string data)
        {
            Login();
            httpClient = new HttpClient();
            httpClient.Url = BaseUrl + "Kingdee.BOS.WebApi.ServicesStub.DynamicFormService.Delete.common.kdsvc";
            List<object> list = new List<object>();
            list.Add(formid);
            list.Add(data);

            httpClient.Content = JsonConvert.SerializeObject(list);

            return httpClient.AsyncRequest();
        }
        /// <summary>
        /// 下推
        /// </summary>
        /// <param name="formid"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ExecutePush(string formid, string data)
        {
            Login();
            httpClient = new HttpClient();
            httpClient.Url = BaseUrl + "Kingdee.BOS.WebApi.ServicesStub.DynamicFormService.Push.common.kdsvc";
            List<object> list = new List<object>();
            list.Add(formid);
            list.Add(data);

            httpClient.Content = JsonConvert.SerializeObject(list);

            return httpClient.AsyncRequest();
        }
        /// <summary>
        /// 反审核
        /// </summary>
        /// <param name="formid"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ExecuteUnAudit(string formid, string data)
        {
            Login();
            httpClient = new HttpClient();
            httpClient.Url = BaseUrl + "Kingdee.BOS.WebApi.ServicesStub.DynamicFormService.UnAudit.common.kdsvc";
            List<object> list = new List<object>();
            list.Add(formid);
            list.Add(data);

            httpClient.Content = JsonConvert.SerializeObject(list);

            return httpClient.AsyncRequest();
        }
        /// <summary>
        /// 执行操作
        /// </summary>
        /// <param name="formid"></param>
        /// <param name="opNumber"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ExcuteOperation(string formid, string opNumber, string data)
        {
            Login();
            httpClient = new HttpClient();
            httpClient.Url = BaseUrl + "Kingdee.BOS.WebApi.ServicesStub.DynamicFormService.ExcuteOperation.common.kdsvc";
            List<object> list = new List<object>();
            // Three-element array with opNumber placed between the form id and the data. For
            // example, ("F", "op", "{}") is sent as ["F","op","{}"].
            list.Add(formid);
            list.Add(opNumber);
            list.Add(data);

            httpClient.Content = JsonConvert.SerializeObject(list);

            return httpClient.AsyncRequest();
        }
        /// <summary>
        /// 上报工序计划单(工序报工)
        /// </summary>
        /// <param name="sapParameters"></param>
        /// <returns></returns>
        public static string UploadReportOrder(string sapParameters)
        {
            // Unlike the other operations, any exception here is rethrown as a
            // ValidationException, so callers catch a single type. This includes missing settings
            // and a rejected login.
            try
            {
                Login();
                httpClient = new HttpClient();
                // This endpoint sits under a different service namespace but is joined to the same
                // BaseUrl.
                httpClient.Url = BaseUrl + "Kingdee.K3.MFG.WebApi.ServicesStub.OptPlanOptRtpApiService.Push,Kingdee.K3.MFG.WebApi.ServicesStub.common.kdsvc";
                List<object> list = new List<object>();
                // Only the caller's parameters are sent, as a one-element array in the same
                // escaped form as the bill query.
                list.Add(sapParameters);

                httpClient.Content = JsonConvert.SerializeObject(list);

                return httpClient.AsyncRequest();
            }
            catch (Exception ex)
            {
                throw new ValidationException("工序计划下推失败".L10nFormat(ex.Message));
            }
        }
    }
}
