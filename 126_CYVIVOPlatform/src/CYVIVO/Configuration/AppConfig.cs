using System;
using Microsoft.Extensions.Configuration;

namespace CYVIVO.Configuration
{
    /// <summary>
    /// 应用配置：按键读取设置文件中的值，键中的“.”表示一层节
    /// </summary>
    public class AppConfig
    {
        public AppConfig() : this(new ConfigurationBuilder().Build()) { }

        public AppConfig(IConfiguration configuration)
        {
            this.Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        public T Get<T>(string key, T defaultValue = default)
        {
            var section = this.Configuration.GetSection(key);
            if (!section.Exists()) section = this.Configuration.GetSection(key.Replace('.', ':'));
            if (!section.Exists()) return defaultValue;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (section.Value != null && (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)))
                return (T)(type.IsEnum ? Enum.Parse(type, section.Value) : Convert.ChangeType(section.Value, type));
            var value = section.Get<T>();
            return value == null ? defaultValue : value;
        }

        public string GetConnectionString(string name) => this.Configuration.GetConnectionString(name);

        public IConfigurationSection GetSection(string key) => this.Configuration.GetSection(key);
    }
}
