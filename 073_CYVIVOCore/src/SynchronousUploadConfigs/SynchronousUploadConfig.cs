/*
 * Module setting for whether bills are uploaded to ERP. The config exposes one
 * IsUpLoadlConfigValue as its default, and that value holds a single IsUpLoad flag.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.SynchronousUploadConfigs
{
    /// <summary>
    /// 单据是否同步上传ERP的配置
    /// </summary>
    [DisplayName("同步上传ERP")]
    [Description("单据是否同步上传ERP")]
    public class SynchronousUploadConfig : ModuleConfig<IsUpLoadlConfigValue>
    {
        /// <summary>
        /// Created once per config instance, so DefaultValue returns the same object on every read.
        /// </summary>
        private readonly IsUpLoadlConfigValue defaultValue = new IsUpLoadlConfigValue();
        public override IsUpLoadlConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    /// <summary>
    /// 是否上传ERP配置值
    /// </summary>
    [Serializable]
    [Label("是否上传ERP")]
    [RootEntity]
    public class IsUpLoadlConfigValue : ConfigValue
    {
        /// <summary>
        /// 是否上传
        /// </summary>
        [Label("是否上传")]
        public static readonly Property<bool> IsUpLoadProperty = P<IsUpLoadlConfigValue>.Register(e => e.IsUpLoad);
        public bool IsUpLoad
        {
            get { return GetProperty(IsUpLoadProperty); }
            set { SetProperty(IsUpLoadProperty, value); }
        }

        /// <summary>
        /// Shows the flag as bool.ToString renders it, "True" or "False".
        /// </summary>
        public override string Display()
        {
            return this.IsUpLoad.ToString();
        }
    }
}
