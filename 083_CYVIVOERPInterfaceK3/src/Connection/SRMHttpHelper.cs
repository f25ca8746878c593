/*
 * Makes synchronous HTTP calls to external services and wraps their replies in SapResult.
 * RequestData posts a JSON body, optionally with a Basic authorization header chosen by
 * EnableEkpType, while Post sends form-encoded values in the query string; both strip line breaks,
 * tabs and pipe characters from the reply. The SapResult methods build on these: they record the
 * serialized request and timestamps, check a service-specific status field, and report failures,
 * including exceptions, as IsSuccess false instead of throwing. HttpSendOACreateFlow instead
 * uploads a file as multipart form data and throws ValidationException on any failure.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Net.Mime;
using System.Net.Http.Headers;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.K3.Enums;
using CYVIVO.ERPInterface.Common;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ERPInterface.K3.Data;

namespace CYVIVO.ERPInterface.K3.Connection
{
    /// <summary>
    /// Selects which credentials RequestData puts into the Basic authorization header.
    /// </summary>
    public enum EnableEkpType
    {
        SRM,
        TMS
    }
    public class SRMHttpHelper
    {
        #region Http交互请求
        /// <summary>
        /// 不带认证头的请求
        /// </summary>
        public static string RequestData(string url, object requestData) => RequestData(url, requestData, EnableEkpType.SRM, false);

        /// <summary>
        /// Posts requestData as UTF-8 JSON with a 360000 ms (six minute) timeout. When IsEnableEkp
        /// is true, SRM credentials come from the OA.Username and OA.Password config keys and TMS
        /// credentials from fixed strings. The pair is joined as "user:password", ASCII-encoded and
        /// then Base64-encoded. A non-success status makes GetResponse throw a WebException, which
        /// reaches the caller.
        /// </summary>
        public static string RequestData(string url, object requestData, EnableEkpType EnableEkpType, bool IsEnableEkp)
        {
            string result = string.Empty;
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            httpWebRequest.Timeout = 360000;
            httpWebRequest.ContentType = "application/json";
            if (IsEnableEkp)
            {
                string postCodedAuth = "";
                switch (EnableEkpType)
                {
                    case EnableEkpType.SRM:
                        string username = AppRuntime.Config.Get("OA.Username");
                        string password = AppRuntime.Config.Get("OA.Password");
                        // ASCII encoding turns any non-ASCII character in the credentials into
                        // '?'.
                        postCodedAuth = Convert.ToBase64String(Encoding.ASCII.GetBytes(username + ":" + password));
                        break;
                    case EnableEkpType.TMS:
                        string username1 = "<tms-username>";
                        string password1 = "<tms-password>";
                        postCodedAuth = Convert.ToBase64String(Encoding.ASCII.GetBytes(username1 + ":" + password1));
                        break;
                }
                httpWebRequest.Headers[HttpRequestHeader.Authorization] = "Basic " + postCodedAuth;

            }

            string jsonData = JsonConvert.SerializeObject(requestData);
            byte[] byteArray = Encoding.UTF8.GetBytes(jsonData);
            httpWebRequest.ContentLength = byteArray.Length;
            using (Stream stream = httpWebRequest.GetRequestStream())
            {
                stream.Write(byteArray, 0, byteArray.Length);
                stream.Close();
            }
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8))
            {
                result = streamReader.ReadToEnd();
            }

            // The stripping runs over the whole reply, including characters inside JSON string
            // values, so a "|" within returned data is removed too.
            result = result.Replace("\n", "").Replace("|", "").Replace("\t", "").Replace("\r", "");

            return result;
        }

        /// <summary>
        /// Sends the dictionary as a URL-encoded query string on a POST with no body; {a:"1", b:"x
        /// y"} becomes url?a=1&amp;b=x+y. Any failure is returned rather than thrown, as the
        /// exception message followed by the full URL, so callers can receive text that is not
        /// JSON.
        /// </summary>
        public string Post(string url, Dictionary<string, string> dic)
        {
            string url2 = "";
            try
            {
                string response = string.Empty;
                string str = new FormUrlEncodedContent(dic).ReadAsStringAsync().Result;
                url2 = url + "?" + str;
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url2);
                httpWebRequest.Method = "POST";
                httpWebRequest.Timeout = 360000;
                httpWebRequest.ContentType = "application/json";
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8))
                {
                    response = streamReader.ReadToEnd();
                }

                response = response.Replace("\n", "").Replace("|", "").Replace("\t", "").Replace("\r", "");

                return response;
            }
            catch (Exception ex)
            {
                return ex.Message + url2;
            }
        }

        /// <summary>
        /// HTTP请求白名单 创建
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public SapResult PostAddSecurityHttpData<T>(string url, object requestData)
        {
            SapResult result = new SapResult();

            try
            {
                AddSecurityPostInfo temp = new AddSecurityPostInfo();
                var data = JsonConvert.SerializeObject(requestData);
                result.RequestStr = data;
                result.RequestDate = DateTime.Now;
                // Posts without an authorization header. A result field other than "0" marks
                // failure: the code is translated by ConvertSecurityAddResult and the raw reply is
                // appended to Message. On "0" the whole reply is deserialized into T.
                string strResult = RequestData(url, requestData, EnableEkpType.SRM, false);
                if (strResult != null)
                {
                    temp = JsonConvert.DeserializeObject<AddSecurityPostInfo>(strResult);
                    if (temp.result != "0")
                    {
                        result.ResponseStr = strResult;
                        result.ResponseDate = DateTime.Now;
                        result.IsSuccess = false;
                        result.Message = ConvertSecurityAddResult(temp.result) + strResult;
                        return result;
                    }
                }
                               
                result.ResponseStr = strResult;
                result.ResponseDate = DateTime.Now;
                result.IsSuccess = true;
                result.Result = JsonConvert.DeserializeObject<T>(strResult); ;
                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = ex.Message;
                result.Result = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// 返回码说明
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string ConvertSecurityAddResult(string value)
        {
            // Codes "1" to "3" get a fixed text, and any other code is returned as given, so "5"
            // stays "5".
            string result = value;
            switch (value)
            {
                case "1":
                    result = "防伪码数据不存在";
                    break;

                case "2":
                    result = "其它号已登记";
                    break;

                case "3":
                    result = "授权码出错";
                    break;
            }

            return result;
        }
        /// <summary>
        /// 请求HTTP
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public SapResult HttpRequestData<T>(string url, object requestData)
        {
            SapResult result = new SapResult();

            try
            {
                HttpPostInfo temp = new HttpPostInfo();

                var data = JsonConvert.SerializeObject(requestData);
                result.RequestStr = data;
                result.RequestDate = DateTime.Now;
                // Posts with the SRM Basic credentials, and only returnState 2 counts as success.
                // On any other value, Result receives the service's message and Message stays
                // unset. On success the message field is itself JSON text, which is deserialized
                // into a List<T>.
                string strResult = RequestData(url, requestData, EnableEkpType.SRM ,true);
                if (strResult != null)
                {
                    temp = JsonConvert.DeserializeObject<HttpPostInfo>(strResult);
                    if (temp.returnState != 2)
                    {
                        result.ResponseStr = strResult;
                        result.ResponseDate = DateTime.Now;
                        result.IsSuccess = false;
                        result.Result = temp.message;
                        return result;
                    }
                }

                result.ResponseStr = strResult;
                result.ResponseDate = DateTime.Now;
                result.IsSuccess = true;
                result.Result = JsonConvert.DeserializeObject<List<T>>(temp.message);
                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = ex.Message;
                result.Result = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// 查询多表请求
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url"></param>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public SapResult HttpRequestDataPost<T>(string url, T requestData)
        {
            SapResult result = new SapResult();

            try
            {
                SecurityHttpPost temp = new SecurityHttpPost();

                var data = JsonConvert.SerializeObject(requestData);
                result.RequestStr = data;
                result.RequestDate = DateTime.Now;
                // Every public property becomes a key holding its ToString value. A null property
                // value throws and ends in the catch.
                System.Reflection.PropertyInfo[] properties = requestData.GetType().GetProperties();
                Dictionary<string, string> _dic = new Dictionary<string, string>();
                foreach (var item in properties)
                {
                    _dic.Add(item.Name, item.GetValue(requestData).ToString());
                }

                // Error text returned by Post normally fails to parse here and ends in the catch.
                // IsSuccess is true whenever the reply parses, and Result holds only its rows.
                string strResult = Post(url, _dic);
                temp = JsonConvert.DeserializeObject<SecurityHttpPost>(strResult);
                result.ResponseStr = strResult;
                result.ResponseDate = DateTime.Now;
                result.IsSuccess = true;
                result.Result = temp.rows;
                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = ex.Message;
                result.Result = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// SRM系统创建审批接口
        /// </summary>
        /// <param name="url"></param>
        /// <param name="no"></param>
        /// <param name="content"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public virtual string HttpSendOACreateFlow(string url, string no, byte[] content, string fileName)
        {
            // Uploads content as a single octet-stream part named attachment_binary with the given
            // file name. A non-2xx status throws from EnsureSuccessStatusCode, and a reply whose
            // oaflow_url is null throws a ValidationException carrying the reply text. On success
            // the raw reply is returned.
            try
            {
                using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
                {
                    using (var formData = new MultipartFormDataContent())
                    {
                        var binaryContent = new ByteArrayContent(content);
                        binaryContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
                        formData.Add(binaryContent, "attachment_binary", fileName);

                        using (HttpResponseMessage response = client.PostAsync(url, formData).GetAwaiter().GetResult())
                        {
                            response.EnsureSuccessStatusCode();
                            var resContent = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                            if (Newtonsoft.Json.JsonConvert.DeserializeObject<OACreateFlowRes>(resContent).oaflow_url == null)
                            {
                                throw new ValidationException("上传OA接口报错，返回信息{0}".L10nFormat(resContent));
                            }
                            return resContent;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the ValidationException above, is rethrown as a new
                // ValidationException holding only the message. The original exception type and
                // stack trace are not passed on.
                throw new ValidationException(ex.Message);
            }
        }

        #endregion
    }
}
