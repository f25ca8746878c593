/*
 * Reads the FeiShu.BaseUrl configuration value on every access and falls back to a fixed default
 * address when it is null or empty.
 */
using CYVIVO.Core.Common;

namespace CYVIVO.Oauth2Request
{
    /// <summary>
    /// 飞书开放接口的基础地址：设置 FeiShu.BaseUrl（以 / 结尾，与 083 的飞书发消息共用）；未设置时为飞书的地址
    /// </summary>
    public static class FeishuOpenApi
    {
        public static string BaseUrl
        {
            get
            {
                var url = AppConfiguration.GetConfig<string>("FeiShu.BaseUrl");
                return url.IsNullOrEmpty() ? "https://open.feishu.cn/open-apis/" : url;
            }
        }
    }
}
