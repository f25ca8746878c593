/*
 * Holds the application settings that startup code configures modules against. The parameterless
 * constructor binds to the process-wide runtime settings; the other constructor accepts any
 * settings object.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.Configuration
{
    /// <summary>
    /// 启动时的配置管理：模块在它上面链式设置（如文件存储、下载的提供者），读取设置用 <see cref="Config"/>
    /// </summary>
    public class ConfigManager
    {
        public ConfigManager() : this(AppRuntime.Config) { }

        public ConfigManager(AppConfig config)
        {
            this.Config = config;
        }

        /// <summary>
        /// 应用的设置
        /// </summary>
        public AppConfig Config { get; }
    }
}
