/*
 * Sends HTTP requests to SAP, OA and other JSON endpoints and returns either the raw reply text or
 * a NetworkResponseData record. Post and Get share one HttpClient with a three-minute timeout and
 * block on each call. They turn any exception into HasError and ErrorMessage instead of throwing.
 * GetHttpPostSAP and GetHttpPostOA read credentials from AppRuntime configuration, build an
 * HttpWebRequest by hand and let failures propagate. The OA path first logs in through Post and
 * forwards the returned data as a token header, so it depends on Post's error handling.
 */
using System;
using System.Net;
using Newtonsoft.Json;
using System.Net.Http;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.Common.CYVIVOObject;

namespace CYVIVO.Core.Interfases
{
    /// <summary>
    /// HTTP帮助类，提供SAP/OA请求方法
    /// </summary>
    public static class HttpHelper
    {
        // 创建一个静态的 HttpClient 实例
        private static readonly HttpClient _httpClient = new HttpClient
        {
            Timeout = new TimeSpan(0, 3, 0)
        };

        // 密钥
        private static readonly string SecretKey = "YOUR_SECRET_KEY";

        /// <summary>
        /// 向指定URL发送POST请求（使用HttpClient）
        /// </summary>
        /// <typeparam name="T">返回值序列化类型</typeparam>
        /// <param name="apiUrl">请求URL</param>
        /// <param name="json">请求体(Body)</param>
        /// <returns>返回结果</returns>
        public static NetworkResponseData<T> Post<T>(string apiUrl, string json)
        {
            // The record is created before the try block so it is returned on both paths, carrying
            // whatever request and response fields were set before an exception.
            NetworkResponseData<T> data = new NetworkResponseData<T>();

            try
            {
                data.RequestUrl = apiUrl;
                data.RequestStr = json;
                data.RequestDate = DateTime.Now;

                // 构建请求内容
                var content = new StringContent(json ?? string.Empty);
                // A null body is sent as an empty string. StringContent defaults to text/plain, so
                // the header is replaced with application/json.
                content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                // 发送POST请求（同步等待结果）
                var response = _httpClient.PostAsync(apiUrl, content).Result;

                // Status code and body are captured before EnsureSuccessStatusCode. A non-success
                // reply such as 500 therefore still fills StatusCode and ResponseStr, while
                // HasError is set and Response stays at its default.
                data.StatusCode = (int)response.StatusCode;
                data.ResponseDate = DateTime.Now;
                data.ResponseStr = response.Content.ReadAsStringAsync().Result;

                // 确保请求成功并反序列化响应
                response.EnsureSuccessStatusCode();
                // For T = string the raw body is returned as is, because plain text is not valid
                // JSON for DeserializeObject. The double cast through object is needed to convert
                // to the generic T.
                if (typeof(T) == typeof(string))
                {
                    data.Response = (T)(object)data.ResponseStr;
                }
                else
                {
                    data.Response = JsonConvert.DeserializeObject<T>(data.ResponseStr);
                }
            }
            catch (Exception ex)
            {
                data.HasError = true;
                data.ErrorMessage = ex.Message;
            }

            return data;
        }

        /// <summary>
        /// 向指定URL发送GET请求
        /// </summary>
        public static NetworkResponseData<T> Get<T>(string apiUrl)
        {
            // Mirrors Post without a request body: RequestStr stays null, and the same
            // capture-then-check order applies.
            NetworkResponseData<T> data = new NetworkResponseData<T>();

            try
            {
                data.RequestUrl = apiUrl;
                data.RequestDate = DateTime.Now;

                var response = _httpClient.GetAsync(apiUrl).Result;

                data.StatusCode = (int)response.StatusCode;
                data.ResponseDate = DateTime.Now;
                data.ResponseStr = response.Content.ReadAsStringAsync().Result;

                response.EnsureSuccessStatusCode();
                if (typeof(T) == typeof(string))
                {
                    data.Response = (T)(object)data.ResponseStr;
                }
                else
                {
                    data.Response = JsonConvert.DeserializeObject<T>(data.ResponseStr);
                }
            }
            catch (Exception ex)
            {
                data.HasError = true;
                data.ErrorMessage = ex.Message;
            }

            return data;
        }

        /// <summary>
        /// 调用SAP的应用程序接口（流存储方式）
        /// </summary>
        /// <param name="posturl">SAP接口URL</param>
        /// <param name="requestStr">请求数据</param>
        /// <param name="sapConfigname"></param>
        /// <returns>请求返回结果</returns>
        public static string GetHttpPostSAP(string posturl, string requestStr, string sapConfigname = "SAP")
        {
            var sapurlInfo = AppRuntime.Config.Get<CYVIVO.Core.Interfases.Datas.SAP>(sapConfigname);
            string returnStr = string.Empty;
            // The configured MANDT is appended as the sap-client query parameter, so posturl is
            // expected to carry no query string of its own.
            posturl += string.Format("?sap-client={0}", sapurlInfo.MANDT);
            // 发送数据
            byte[] bytes = Encoding.UTF8.GetBytes(requestStr);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(posturl));
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            // Timeouts are in milliseconds: 900000 is 15 minutes, against 3 minutes for the shared
            // HttpClient.
            request.Timeout = 900000;
            request.MediaType = "application/json; charset=utf-8";
            // Basic credentials are the Base64 of the UTF-8 text User:Password from the named
            // configuration.
            string encoded = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(string.Format("{0}:{1}", sapurlInfo.User, sapurlInfo.Password)));
            request.Headers.Add("Authorization", ("Basic " + encoded));
            try
            {
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();
                // GetResponse throws WebException for non-success status codes, so only a
                // successful reply body reaches returnStr; the reply is also written to the
                // console.
                HttpWebResponse response1 = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(response1.GetResponseStream(), Encoding.UTF8);
                returnStr = sr.ReadToEnd();
                Console.WriteLine(returnStr);
                sr.Close();
                response1.Close();
            }
            catch (Exception ex)
            {
                // On failure the exception is passed on to the caller, so it is never mistaken for
                // a reply body.
                throw;
            }
            finally
            {
                // Abort runs whether or not the call succeeded, after the reply stream has already
                // been read and closed.
                if (request != null)
                {
                    request.Abort();
                }
            }
            return returnStr;
        }

        /// <summary>
        /// 调用OA的应用程序接口（流存储方式） 加密
        /// </summary>
        /// <param name="posturl">OA接口URL</param>
        /// <param name="requestStr">请求数据</param>
        /// <param name="oaConfigname"></param>
        /// <returns>请求返回结果</returns>
        public static string GetHttpPostOA(string posturl, string requestStr, string oaConfigname = "OA")
        {
            // OA settings are read with the same SAP settings type under the OA name, so they
            // share its User, Password and Url fields.
            var oaurlInfo = AppRuntime.Config.Get<CYVIVO.Core.Interfases.Datas.SAP>(oaConfigname);
            string returnStr = string.Empty;
            // 发送数据
            byte[] bytes = Encoding.UTF8.GetBytes(requestStr);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(posturl));
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            // 300000 ms is 5 minutes.
            request.Timeout = 300000;
            request.MediaType = "application/json; charset=utf-8";
            // 加密用户名和密码
            string encryptedUsername = ComputeHMACSHA256(oaurlInfo.User, SecretKey);
            string encryptedPassword = ComputeHMACSHA256(oaurlInfo.Password, SecretKey);
            var loginModel = new OaLoginModel(oaurlInfo.User, oaurlInfo.Password);
            var token = Newtonsoft.Json.JsonConvert.SerializeObject(loginModel);
            // Logs in by posting the serialized OaLoginModel to Url + middleware/login. Url is
            // joined without a separator, so it must end with a slash.
            var res = Post<OABaseReturn>($"{oaurlInfo.Url}middleware/login", token);
            // Post reports failure through HasError and leaves Response null, so a failed login
            // still sends the OA request, just without a token header.
            if (res != null && res.Response != null)
            {
                request.Headers.Add("token", res.Response.data);
            }
            try
            {
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();
                HttpWebResponse response1 = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(response1.GetResponseStream(), Encoding.UTF8);
                returnStr = sr.ReadToEnd();
                Console.WriteLine(returnStr);
                sr.Close();
                response1.Close();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                if (request != null)
                {
                    request.Abort();
                }
            }
            return returnStr;
        }


        /// <summary>
        /// 获取OA的token
        /// </summary>
        /// <returns></returns>
        public static string GetOAToken()
        {
            // Uses the same login body as GetHttpPostOA but the path middleware/oa/get/token, and
            // returns the data field of the reply.
            var oaurlInfo = AppRuntime.Config.Get<CYVIVO.Core.Interfases.Datas.SAP>("OA");//OA配置
            var loginModel = new OaLoginModel(oaurlInfo.User, oaurlInfo.Password);
            var token = Newtonsoft.Json.JsonConvert.SerializeObject(loginModel);
            var res = Post<OABaseReturn>($"{oaurlInfo.Url}middleware/oa/get/token", token);
            if (res != null && res.Response != null)
            {
                return res.Response.data;
            }
            // An empty string means the token call failed or its reply deserialized to null.
            return "";
        }

        /// <summary>
        /// 对输入进行 HMAC-SHA256 编码
        /// </summary>
        /// <param name="input">需要编码的字符串</param>
        /// <param name="secretKey">密钥</param>
        /// <returns>返回小写十六进制字符串</returns>
        private static string ComputeHMACSHA256(string input, string secretKey)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(input));
                // BitConverter gives uppercase byte pairs joined by dashes. Removing the dashes
                // and lowering the case yields 64 hex characters for the 32-byte hash; for
                // example, bytes AB 01 become ab01.
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }
    }
}
