using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.BatchWorkFeeds.Configs
{
    /// <summary>
    /// 批量工单发料配置（挂在批量工单发料实体上的模块配置）
    /// </summary>
    [DisplayName("批量工单发料配置")]
    [Description("批量工单发料的模块配置")]
    public class BatchWorkFeedDfConfig : ModuleConfig<BatchWorkFeedDfConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override BatchWorkFeedDfConfigValue DefaultValue { get; } = new BatchWorkFeedDfConfigValue();
    }

    /// <summary>
    /// 批量工单发料配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("批量工单发料配置")]
    public class BatchWorkFeedDfConfigValue : ConfigValue
    {
    }
}
