/*
 * Reads typed settings by binding a named section of the IConfiguration that the runtime's service
 * provider supplies, and looks that configuration up again on every access.
 */
using System;
using CYVIVO.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace CYVIVO.Core.Common
{
    public class AppConfig : RT
    {
        #region attrs

        public static IConfiguration Config { get => AppRuntime.Service.Resolve<IServiceProvider>().GetRequiredService<IConfiguration>(); }

        #endregion

        public static T GetConfig<T>(string key)
        {
            return Config.GetSection(key).Get<T>();
        }

        public static T GetConfigOrDefault<T>(string key, T defaultValue)
        {
            T config = Config.GetSection(key).Get<T>();
            // When the section is missing it binds to null for reference and nullable types, so
            // the caller's default is returned in that case.
            return config == null ? defaultValue : config;
        }

    }
}
