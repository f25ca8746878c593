namespace CYVIVO.Core.Common
{
    /// <summary>
    /// 应用配置的静态入口：按键读取设置文件中的值（键中的“.”表示一层节），取自 <see cref="AppRuntime.Config"/>
    /// </summary>
    public static class AppConfiguration
    {
        /// <summary>
        /// 读取配置；没有该键时为 default(T)
        /// </summary>
        public static T GetConfig<T>(string key) => AppRuntime.Config.Get<T>(key, default(T));

        /// <summary>
        /// 读取配置；没有该键时为 <paramref name="defaultValue"/>
        /// </summary>
        public static T GetConfig<T>(string key, T defaultValue) => AppRuntime.Config.Get<T>(key, defaultValue);
    }
}
