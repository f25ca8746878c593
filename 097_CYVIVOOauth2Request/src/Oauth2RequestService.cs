/*
 * Fetches an OAuth2 access token with the password grant, then sends JSON POST requests authorised
 * with that token. Each service instance owns one HttpClient that every method sends through.
 * Callers first get a token from GetAccessTokenAsync and then pass it to PostAsync or
 * PostStringAsync. PostAsync turns a typed input into camelCase JSON and hands it to
 * PostStringAsync, which sets the bearer header, posts the body and deserializes the reply into
 * TResult.
 */
using IdentityModel.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace CYVIVO.Oauth2Request
{
    /// <summary>
    /// Oauth2服务
    /// </summary>
    public class Oauth2RequestService : DomainService
    {
        /// <summary>
        /// Because the bearer header is set on this client, it stays in place for every later
        /// request from the same instance.
        /// </summary>
        private readonly HttpClient client;

        public Oauth2RequestService()
        {
            this.client = HttpClientFactory.Create();
        }

        /// <summary>
        /// 获取AccessToken
        /// </summary>
        /// <returns></returns>
        public virtual async Task<string> GetAccessTokenAsync(Func<PasswordTokenRequest> func)
        {
            // The delegate runs once per call, so the caller can supply new credentials on each
            // token request.
            var data = func();
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, data.Address);
            // These fields are sent as an application/x-www-form-urlencoded body, and grant_type
            // is always "password" whatever the delegate returns.
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("client_id", data.ClientId),
                new KeyValuePair<string, string>("client_secret", data.ClientSecret),
                new KeyValuePair<string, string>("password", data.Password),
                new KeyValuePair<string, string>("scope", data.Scope),
                new KeyValuePair<string, string>("username", data.UserName),
                new KeyValuePair<string, string>("grant_type", "password"),
            };
            FormUrlEncodedContent content = new FormUrlEncodedContent(list);
            request.Content = content;

            // The HTTP status is not checked here, so an error reply still goes on to be parsed
            // for a token.
            var response = await client.SendAsync(request);

            var responseStr = await response.Content.ReadAsStringAsync();
            // Parse throws if the body is not a JSON object, for example an HTML error page.
            var jo = JObject.Parse(responseStr);
            var token = jo["access_token"]?.ToString();

            // When no token comes back, the server's "message" field becomes the exception text,
            // or the whole raw body if that field is absent.
            if (token.IsNullOrEmpty())
                throw new ValidationException(jo["message"]?.ToString() ?? responseStr);

            return token;
        }

        /// <summary>
        /// POST执行
        /// </summary>
        /// <returns></returns>
        public virtual async Task<TResult> PostAsync<T, TResult>(string url, string token, T input)
            where T : class, new()
            where TResult : class, new()
        {
            // With camelCase names, a property OrderId is written as "orderId".
            JsonSerializerSettings setting = new JsonSerializerSettings()
            {
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
            };
            var json = JsonConvert.SerializeObject(input, setting);
            return await PostStringAsync<TResult>(url, token, json);
        }


        /// <summary>
        /// POST执行字符串请求
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">请求地址</param>
        /// <param name="token">Token</param>
        /// <param name="json">JSON字符串</param>
        /// <returns>响应结果</returns>
        public virtual async Task<TResult> PostStringAsync<TResult>(string url, string token, string json)
        {
            // SetBearerToken writes the client's default Authorization header, so concurrent calls
            // with different tokens on one instance share whichever header was set last.
            client.SetBearerToken(token);
            JsonSerializerSettings setting = new JsonSerializerSettings()
            {
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
            };
            // The Content-Type is replaced with a bare application/json, with no charset
            // parameter.
            HttpContent httpContent = new StringContent(json);
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var response = await client.PostAsync(url, httpContent);
            // Only a 401 reply raises an exception, so a 500 with a JSON body is deserialized into
            // TResult like a success.
            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                throw new System.UnauthorizedAccessException();
            }

            string responseBody = await response.Content.ReadAsStringAsync();
            // An empty body gives null rather than an exception.
            TResult result = JsonConvert.DeserializeObject<TResult>(responseBody, setting);
            return result;
        }
    }
}
