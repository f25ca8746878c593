using CYVIVO.Configuration;

namespace CYVIVO
{
    /// <summary>
    /// 应用配置的扩展
    /// </summary>
    public static class AppConfigExtension
    {
        /// <summary>
        /// 按键读取字符串配置；没有时为 null
        /// </summary>
        public static string Get(this AppConfig config, string key) => config.Get<string>(key, null);
    }
}
