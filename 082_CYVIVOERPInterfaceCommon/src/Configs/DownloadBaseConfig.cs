/*
 * Defines the global data-download settings: the maximum retry count and the maximum batch
 * quantity. DownloadBaseConfig exposes a DownloadBaseValue as its default, and Display joins both
 * numbers into one line.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.ERPInterface.Common.Configs
{
    [DisplayName("数据下载配置")]
    [Description("数据下载配置")]
    public class DownloadBaseConfig : GlobalConfig<DownloadBaseValue>
    {
        /// <summary>
        /// The same instance is returned on each call, because the readonly field below is created
        /// once for each config object.
        /// </summary>
        public override DownloadBaseValue DefaultValue => defaultValue;

        private readonly DownloadBaseValue defaultValue = new DownloadBaseValue();
    }

    [Serializable]
    [RootEntity]
    [Label("数据下载配置")]
    public class DownloadBaseValue : ConfigValue
    {
        /// <summary>
        /// Registers the retry limit with the managed property system, under the label that the UI
        /// shows.
        /// </summary>
        [Label("最大重试次数")]
        public static readonly Property<int> MaxRetyrCountProperty = P<DownloadBaseValue>.Register(e => e.MaxRetyrCount);
        /// <summary>
        /// 最大重试次数
        /// </summary>
        public int MaxRetyrCount
        {
            get { return GetProperty(MaxRetyrCountProperty); }
            set { SetProperty(MaxRetyrCountProperty, value); }
        }

        /// <summary>
        /// Registers the batch size limit in the same way.
        /// </summary>
        [Label("最大批处理数量")]
        public static readonly Property<int> MAX_BATCH_QUANTITYProperty = P<DownloadBaseValue>.Register(e => e.MAX_BATCH_QUANTITY);
        /// <summary>
        /// 最大批处理数量
        /// </summary>
        public int MAX_BATCH_QUANTITY
        {
            get { return GetProperty(MAX_BATCH_QUANTITYProperty); }
            set { SetProperty(MAX_BATCH_QUANTITYProperty, value); }
        }

        /// <summary>
        /// Both values go into one text, such as "最大重试次数:3,最大批处理数量100" for 3 and 100.
        /// </summary>
        public override string Display()
        {
            return $"最大重试次数:{MaxRetyrCount},最大批处理数量{MAX_BATCH_QUANTITY}";
        }
    }
}
