/*
 * Reads settings by key from an IConfiguration. A key written with "." is retried with ":" as the
 * section separator. Connection strings are wrapped with a provider name.
 */
using System;
using System.Configuration;
using Microsoft.Extensions.Configuration;

namespace CYVIVO.Configuration
{
    /// <summary>
    /// 应用配置：按键读取设置文件中的值，键中的“.”表示一层节
    /// </summary>
    public class AppConfig
    {
        /// <summary>
        /// Builds an empty configuration, so every Get returns its defaultValue and
        /// GetConnectionString returns null.
        /// </summary>
        public AppConfig() : this(new Microsoft.Extensions.Configuration.ConfigurationBuilder().Build()) { }

        public AppConfig(IConfiguration configuration)
        {
            this.Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        public T Get<T>(string key, T defaultValue = default)
        {
            var section = this.Configuration.GetSection(key);
            // For example, "Db.Timeout" is looked up as is first, then as "Db:Timeout".
            if (!section.Exists()) section = this.Configuration.GetSection(key.Replace('.', ':'));
            if (!section.Exists()) return defaultValue;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // Scalar values convert directly using the current culture. Enum names must match case
            // exactly, or Enum.Parse throws.
            if (section.Value != null && (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)))
                return (T)(type.IsEnum ? Enum.Parse(type, section.Value) : Convert.ChangeType(section.Value, type));
            // Complex types are bound from the section's children, and a null binding result gives
            // defaultValue.
            var value = section.Get<T>();
            return value == null ? defaultValue : value;
        }

        /// <summary>
        /// 连接字符串及其提供程序（ConnectionProviders 节中同名的值，未设置时为 MySql）；未配置时为 null
        /// </summary>
        public ConnectionStringSettings GetConnectionString(string name)
        {
            var connectionString = this.Configuration.GetConnectionString(name);
            if (connectionString == null) return null;
            // For example, "WMS" with no ConnectionProviders:WMS setting gets
            // DbSetting.ProviderMySql as its provider.
            return new ConnectionStringSettings(name, connectionString, this.Get<string>("ConnectionProviders." + name, null) ?? Data.DbSetting.ProviderMySql);
        }

        public IConfigurationSection GetSection(string key) => this.Configuration.GetSection(key);
    }
}
