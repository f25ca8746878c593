/*
 * Defines the global data-upload settings, which hold only a maximum retry count. UploadBaseConfig
 * exposes one UploadBaseValue as its default, and Display shows the retry count as text.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.ERPInterface.Common.Configs
{
    [DisplayName("数据上传配置")]
    [Description("数据上传配置")]
    public class UploadBaseConfig : GlobalConfig<UploadBaseValue>
    {
        /// <summary>
        /// Each call returns the one instance held in the readonly field.
        /// </summary>
        public override UploadBaseValue DefaultValue => defaultValue;

        private readonly UploadBaseValue defaultValue = new UploadBaseValue();
    }

    [Serializable]
    [RootEntity]
    [Label("数据上传配置")]
    public class UploadBaseValue : ConfigValue
    {
        /// <summary>
        /// Registers the retry limit as a managed property with its display label.
        /// </summary>
        [Label("最大重试次数")]
        public static readonly Property<int> MaxRetyrCountProperty = P<UploadBaseValue>.Register(e => e.MaxRetyrCount);
        /// <summary>
        /// 最大重试次数
        /// </summary>
        public int MaxRetyrCount
        {
            get { return GetProperty(MaxRetyrCountProperty); }
            set { SetProperty(MaxRetyrCountProperty, value); }
        }

        public override string Display()
        {
            // For a retry count of 3 this gives "最大重试次数:3".
            return $"最大重试次数:{MaxRetyrCount}";
        }
    }
}
