/*
 * Gets a Feishu tenant access token with an app's id and secret and keeps one token per process in
 * the static FeishuTokenCacheManager. GetFeishuTenantTokenFun builds an instance for the given
 * credentials and calls GetFeishuTokenWithCacheAsync. That method clears the cache when the
 * credential pair differs from the one behind the cached token, then asks the manager. On a cache
 * miss, the manager's delegate calls GetFeishuTenantAccessTokenAsync, which posts the credentials
 * and checks Feishu's return code. Because only one token is cached for 50 minutes, switching
 * between two credential pairs forces a fresh request on every switch. Each layer wraps failures
 * in ValidationException, so messages are nested, such as "获取飞书Token失败：飞书Token缓存更新失败：…".
 */
using System;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Oauth2Request
{ 
    /// <summary>
    /// The credential key is static, so every instance shares it with the static cache manager.
    /// </summary>
    public class Oauth2RequestServiceFeiShu : DomainService
    {
        // 复用 HttpClient 实例（推荐单例，避免频繁创建销毁导致的端口耗尽问题）
        private readonly HttpClient _httpClient;
        // 默认参数（构造函数传入的默认值）
        private readonly FeishuTenantTokenParam _defaultParam;
        // 当前缓存Token所属的AppId/AppSecret
        private static string _cachedCredentialKey;

        /// <summary>
        /// 构造函数：注入自定义参数（无则用默认值）
        /// </summary>
        /// <param name="appId">自定义飞书AppId</param>
        /// <param name="appSecret">自定义飞书AppSecret</param>
        public Oauth2RequestServiceFeiShu(string appId = null, string appSecret = null)
        {
            // GetFeishuTenantTokenFun creates a new instance on every call, so each call also
            // creates a new HttpClient.
            _httpClient = HttpClientFactory.Create();
    
            // 设置默认参数
            string defaultAppId = "cli_xxxxxxxxxxxx";
            string defaultAppSecret = "xxxxxxxxxxxxxxxxxxxxx";
            // A null or empty argument falls back to the default, but a whitespace-only argument
            // is trimmed to "" and is then rejected as empty by GetFeishuTenantAccessTokenAsync.
            _defaultParam = new FeishuTenantTokenParam
            {
                AppId = string.IsNullOrEmpty(appId) ? defaultAppId : appId.Trim(),
                AppSecret = string.IsNullOrEmpty(appSecret) ? defaultAppSecret : appSecret.Trim()
            };
        }

        /// <summary>
        /// For AppId "A" and AppSecret "S", the key is "A|S".
        /// </summary>
        public virtual async Task<string> GetFeishuTokenWithCacheAsync()
        {
            string key = _defaultParam.AppId + "|" + _defaultParam.AppSecret;
            // The key starts as null, so the first call in a process always clears the cache, even
            // though there is nothing to clear.
            if (_cachedCredentialKey != key)
                FeishuTokenCacheManager.ClearCache();
            // The delegate only runs when the cached token is missing or past its expiry time.
            return await FeishuTokenCacheManager.GetCachedTokenAsync(async () =>
            {
                // 传入获取最新Token的委托（使用默认参数）
                string token = await GetFeishuTenantAccessTokenAsync(() => _defaultParam);
                // The key is recorded only after a successful fetch, so a failed request leaves
                // the previous key in place.
                _cachedCredentialKey = key;
                return token;
            });
        }
    

        /// <summary>
        /// 异步获取飞书企业自建应用Tenant Access Token（支持参数注入）
        /// </summary>
        /// <param name="paramFunc">参数委托：返回飞书Token参数（AppId/AppSecret/请求URL）</param>
        /// <returns>飞书Tenant Access Token（失败则抛ValidationException）</returns>
        private async Task<string> GetFeishuTenantAccessTokenAsync(Func<FeishuTenantTokenParam> paramFunc)
        {
            // 1. 执行参数委托，获取最终参数（支持动态传入）
            var param = paramFunc();

            // 2. 参数校验
            if (string.IsNullOrEmpty(param.AppId))
                throw new ValidationException("飞书AppId不能为空");
            if (string.IsNullOrEmpty(param.AppSecret))
                throw new ValidationException("飞书AppSecret不能为空");

            // The anonymous type is serialized with its property names as written, giving
            // {"app_id":…,"app_secret":…}.
            var requestBody = new
            {
                app_id = param.AppId,
                app_secret = param.AppSecret
            };
            string json = JsonConvert.SerializeObject(requestBody);
            HttpContent content = new StringContent(json, Encoding.UTF8, "application/json");

            // 5. 发送POST请求
            var response = await _httpClient.PostAsync(param.RequestUrl, content);
            // A non-2xx status throws HttpRequestException before the body is read, so Feishu's
            // msg text is lost in that case.
            response.EnsureSuccessStatusCode(); // 确保HTTP状态码为成功

            // 6. 解析响应
            string responseStr = await response.Content.ReadAsStringAsync();
            // Parse throws if the body is not a JSON object.
            JObject jo = JObject.Parse(responseStr);

            // 检查飞书接口返回码（0=成功，非0=失败）
            if (jo["code"]?.ToString() != "0")
            {
                // The code is compared as text, so a numeric 0 passes because it converts to "0",
                // while a missing code gives null and fails.
                throw new ValidationException("飞书Token获取失败：" + (jo["msg"]?.ToString() ?? "未知错误"));
            }

            // 提取tenant_access_token（匹配企业自建应用响应格式）
            string tenantToken = jo["tenant_access_token"]?.ToString();
            if (tenantToken.IsNullOrEmpty())
                throw new ValidationException("飞书响应中未返回tenant_access_token");

            // The token is returned without caching; GetCachedTokenAsync stores it.
            return tenantToken;
        }


        /// <summary>
        /// 根据AppId和AppSecret获取飞书Tenant Access Token
        /// </summary>
        /// <param name="appId">飞书AppId（为空则用默认值）</param>
        /// <param name="appSecret">飞书AppSecret（为空则用默认值）</param>
        /// <returns>飞书Token</returns>
        /// <exception cref="ValidationException">获取Token失败</exception>
        public virtual string GetFeishuTenantTokenFun(string appId,
            string appSecret)
        {
            // Any failure, including ValidationExceptions from lower layers, is wrapped again
            // here.
            try
            {
                // 调用异步方法并同步等待
                var _service = new Oauth2RequestServiceFeiShu(appId, appSecret);
                // Blocks the calling thread until the async chain finishes. The new instance only
                // supplies parameters when the shared cache is empty, expired or holds another app's token.
                string token = _service.GetFeishuTokenWithCacheAsync().GetAwaiter().GetResult();
                return token;
            }
            catch (Exception ex)
            {
                // 捕获原始异常，包裹为业务ValidationException（方法注释中声明抛出该类型）
                throw new ValidationException("获取飞书Token失败：" + ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 飞书企业自建应用Tenant Access Token请求参数实体
    /// </summary>
    public class FeishuTenantTokenParam
    {
        /// <summary>
        /// 飞书应用AppId（cli_开头的字符串）
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// 飞书应用AppSecret（应用密钥）
        /// </summary>
        public string AppSecret { get; set; }

        /// <summary>
        /// 飞书接口请求地址（默认国内服务器，可切换海外/私有部署）
        /// </summary>
        public string RequestUrl { get; set; } = FeishuOpenApi.BaseUrl + "auth/v3/tenant_access_token/internal";
    }

    /// <summary>
    /// 飞书Token缓存管理器（静态类，全局唯一缓存）
    /// </summary>
    public static class FeishuTokenCacheManager
    {
        // 缓存的Token（静态字段，全局共享）
        private static string _cachedTenantToken;
        // Token过期时间（比飞书实际有效期短10分钟，防止边缘过期）
        private static DateTime _tokenExpireTime;
        // 线程锁（避免多线程同时刷新Token导致重复请求）
        private static readonly object _lockObj = new object();
        // 取消令牌源
        private static CancellationTokenSource _cts;

        /// <summary>
        /// 异步获取缓存的Token（核心方法），支持参数委托传入
        /// </summary>
        public static async Task<string> GetCachedTokenAsync(Func<Task<string>> tokenGetter)
        {
            // 第一次快速判断（无锁）
            if (!string.IsNullOrEmpty(_cachedTenantToken) && DateTime.Now < _tokenExpireTime)
            {
                // This fast path reads the static fields without taking the lock.
                return _cachedTenantToken;
            }

            // 使用同步锁保护临界区，但不要在里面写 await
            lock (_lockObj)
            {
                // 第二次判断（防止刷新过程中已被其他线程刷新）
                if (!string.IsNullOrEmpty(_cachedTenantToken) && DateTime.Now < _tokenExpireTime)
                {
                    // This second check lets a caller that waited on the lock use a token that
                    // another thread has just stored.
                    return _cachedTenantToken;
                }

                // 取消之前的等待任务（如果有）
                _cts?.Cancel();
                _cts = new CancellationTokenSource();
            }

            // 在锁外面执行异步方法
            try
            {
                // The fetch runs outside the lock, so two callers that both miss the cache can
                // each call tokenGetter, and the last one to finish sets the cache.
                string newToken = await tokenGetter();
                if (string.IsNullOrEmpty(newToken))
                {
                    throw new ValidationException("获取的飞书Token为空");
                }

                // 更新缓存（加锁）
                lock (_lockObj)
                {
                    _cachedTenantToken = newToken;
                    // The expiry is based on local time: a token fetched at 10:00 is served until
                    // 10:50.
                    _tokenExpireTime = DateTime.Now.AddMinutes(50); // 50分钟更新一次
                }

                return newToken;
            }
            catch (Exception ex)
            {
                // The empty-token case above is also caught here, so it surfaces as
                // "飞书Token缓存更新失败：获取的飞书Token为空".
                throw new ValidationException("飞书Token缓存更新失败：" + ex.Message, ex);
            }
            finally
            {
                // 释放取消令牌源
                _cts?.Dispose();
                _cts = null;
            }
        }

        /// <summary>
        /// 清空Token缓存（可选，按需调用）
        /// </summary>
        public static void ClearCache()
        {
            lock (_lockObj)
            {
                _cachedTenantToken = null;
                // MinValue makes the check DateTime.Now < _tokenExpireTime false, so the next call
                // always fetches.
                _tokenExpireTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// 检查Token是否过期（工具方法）
        /// </summary>
        public static bool IsTokenExpired()
        {
            // This returns true before any token has been fetched and again after ClearCache.
            return string.IsNullOrEmpty(_cachedTenantToken) ||
                   DateTime.Now >= _tokenExpireTime;
        }
    }
    
    
}
