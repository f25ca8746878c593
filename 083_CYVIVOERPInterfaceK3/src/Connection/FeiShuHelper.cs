/*
 * Sends a text message to a list of mobile numbers through the FeiShu open API and writes each
 * attempt to the ERP interface log. FeiShuBatchSendMsg drives the whole flow. First, Login puts a
 * tenant token on the one static client. Next, BatchGetId turns the numbers into user ids in
 * groups of 50. Finally, BatchSend posts the text to those ids in groups of 200. Every request
 * overwrites Url and Content on that same client, so Login must run before the other two.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.K3Logs;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Data;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ERPInterface.K3.Connection
{
    public class FeiShuHelper
    {
        /// <summary>
        /// These settings are read from configuration on every access and are not cached. An empty
        /// value throws a ValidationException, and inside FeiShuBatchSendMsg that exception ends up
        /// in the log.
        /// </summary>
        public static string BaseUrl
        {
            get
            {
                string url = AppConfiguration.GetConfig<string>("FeiShu.BaseUrl");
                if (url.IsNullOrEmpty())
                {
                    throw new ValidationException("请配置飞书基础URL".L10N());
                }
                return url;
            }
        }
        public static string AppId
        {
            get
            {
                string id = AppConfiguration.GetConfig<string>("FeiShu.AppId");
                if (id.IsNullOrEmpty())
                {
                    throw new ValidationException("请配置飞书AppId".L10N());
                }
                return id;
            }
        }
        public static string AppSecret
        {
            get
            {
                string secret = AppConfiguration.GetConfig<string>("FeiShu.AppSecret");
                if (secret.IsNullOrEmpty())
                {
                    throw new ValidationException("请配置飞书AppSecret".L10N());
                }
                return secret;
            }
        }

        /// <summary>
        /// This client is shared by every request here, so the token set by Login stays on it for
        /// the later lookup and send calls.
        /// </summary>
        static HttpClient httpClient = new HttpClient();

        /// <summary>
        /// Posts the app id and secret as JSON. A response code other than 0 throws with the
        /// service's msg. Otherwise the tenant_access_token is stored on the client with a Bearer
        /// prefix.
        /// </summary>
        private static void Login()
        {
            httpClient.Url = BaseUrl + "auth/v3/tenant_access_token/internal";

            JObject jObject = new JObject
            {
                { "app_id", AppId },
                { "app_secret", AppSecret },
            };
            httpClient.Content = JsonConvert.SerializeObject(jObject);

            string result = httpClient.FeiShuAsyncRequest();

            int code = JObject.Parse(result)["code"].Value<int>();
            if (code != 0)
            {
                string msg = JObject.Parse(result)["msg"].Value<string>();
                throw new ValidationException("{0}".L10nFormat(msg));
            }

            string token = JObject.Parse(result)["tenant_access_token"].Value<string>();

            httpClient.FeiShuToken = "Bearer " + token;
        }


        /// <summary>
        /// Returns the user_id of each entry in data.user_list. Entries with an empty user_id are
        /// skipped, so the result can be shorter than the input. Code 0 with no user_list gives an
        /// empty list, and any other code throws with msg.
        /// </summary>
        private static List<string> BatchGetId(string data)
        {
            List<string> ids = new List<string>();
            httpClient.Url = BaseUrl + "contact/v3/users/batch_get_id?user_id_type=open_id";
            httpClient.Content = data;
            string result = httpClient.FeiShuAsyncRequest();
            var res = JsonConvert.DeserializeObject<BatchGetIdRes>(result);


            if (res.code == 0)
            {
                if (res.data != null && res.data.ContainsKey("user_list"))
                {
                    var list = JsonConvert.DeserializeObject<List<User>>(res.data["user_list"].ToString());
                    foreach (var item in list)
                    {
                        if (!String.IsNullOrEmpty(item.user_id))
                        {
                            ids.Add(item.user_id);
                        }
                    }
                }
            }
            else
            {
                throw new ValidationException("{0}".L10nFormat(res.msg));
            }
            return ids;
        }

        /// <summary>
        /// Returns the raw response. A non-zero code throws, which stops the remaining groups in
        /// FeiShuBatchSendMsg.
        /// </summary>
        private static string BatchSend(string data)
        {
            httpClient.Url = BaseUrl + "message/v4/batch_send";
            httpClient.Content = data;
            string result = httpClient.FeiShuAsyncRequest();

            int code = JObject.Parse(result)["code"].Value<int>();
            if (code != 0)
            {
                string msg = JObject.Parse(result)["msg"].Value<string>();
                throw new ValidationException("{0}".L10nFormat(msg));
            }
            return result;
        }
        /// <summary>
        /// 飞书发消息
        /// </summary>
        /// <param name="mobiles"></param>
        /// <param name="msg"></param>
        /// <param name="address"></param>
        public static void FeiShuBatchSendMsg(List<string> mobiles, string msg, string address)
        {

            // Database time before the work starts. It is paired with the time read in finally to
            // give the log entry its start and end.
            var dbtime = RepositoryFactory.Find<ErpInterfaceLog>().GetDbTime();

            // The logged request holds the mobiles payload as an escaped JSON string rather than
            // as an array.
            var realParam = JsonConvert.SerializeObject(new BatchGetIdParam()
            {
                mobiles = mobiles
            });
            JObject requestObj = new JObject
            {
                { "mobiles", realParam },
                { "content-text", msg }
            };
            string request = JsonConvert.SerializeObject(requestObj);
            string returnString = string.Empty;
            string errStr = string.Empty;
            // Every failure in here is caught and turned into errStr, including missing
            // configuration, a rejected login and a null mobiles list. Nothing is rethrown.
            try
            {
                Login();
                List<string> ids = new List<string>();
                // Ceiling division into groups of 50. For 120 mobiles, (120+49)/50 = 3 lookups of
                // 50, 50 and 20. An empty list gives no lookups and no send, but a log entry is
                // still written.
                for (int i = 0; i < (mobiles.Count + 49) / 50; i++)
                {
                    List<string> lstmulti = mobiles.Skip(i * 50).Take(50).ToList();
                    var tmp = new BatchGetIdParam()
                    {
                        mobiles = lstmulti
                    };
                    ids.AddRange(BatchGetId(JsonConvert.SerializeObject(tmp)));
                }
                // The same split with groups of 200. For 450 ids, (450+199)/200 = 3 sends.
                for (int i = 0; i < (ids.Count + 199) / 200; i++)
                {
                    List<string> lstmulti = ids.Skip(i * 200).Take(200).ToList();
                    var tmp = new BatchSend()
                    {
                        open_ids = lstmulti,
                        msg_type = "text",
                        content = new Content()
                        {
                            text = msg
                        }

                    };
                    // Each group overwrites returnString, so only the last send's response is
                    // logged.
                    returnString = BatchSend(JsonConvert.SerializeObject(tmp));
                }
            }
            catch (Exception ex)
            {
                errStr = "发生异常：" + ex.Message;

            }
            finally
            {
                var dbtime1 = RepositoryFactory.Find<ErpInterfaceLog>().GetDbTime();
                AppRuntime.Service.Resolve<UploadBaseController>().SaveERPInfLog("飞书批量发送信息", JobDirection.Outgoing, dbtime, dbtime1, errStr, request, returnString, address);
            }

        }
    }
}
