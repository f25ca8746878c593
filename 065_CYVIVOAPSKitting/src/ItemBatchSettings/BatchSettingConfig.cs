/*
 * Declares a module configuration for batch replenishment and its value entity. BatchSettingConfig
 * supplies a default of zero merge days with the remainder left unhandled. BatchSettingConfigValue
 * holds the two settings as managed properties and renders them as one display string.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.ItemBatchSettings
{
    /// <summary>
    /// 批量补充配置：默认不合并（0 天），尾数不处理。
    /// </summary>
    [DisplayName("批量补充配置")]
    [Description("批量补充时需求合并的天数，以及不足一批的尾数的归属")]
    public class BatchSettingConfig : ModuleConfig<BatchSettingConfigValue>
    {
        /// <summary>
        /// The default is built once per config instance and the same object is returned on every
        /// read, so changing it through DefaultValue affects later reads from that instance.
        /// </summary>
        public override BatchSettingConfigValue DefaultValue { get { return defaultValue; } }

        private readonly BatchSettingConfigValue defaultValue = new BatchSettingConfigValue()
        {
            MergeDay = 0,
            Belong = MantissaBelong.UnHandle
        };
    }

    /// <summary>
    /// 批量补充配置的值
    /// </summary>
    [RootEntity]
    [Label("批量补充配置")]
    [Serializable]
    public class BatchSettingConfigValue : ConfigValue
    {
        /// <summary>
        /// 合并天数：从最早的需求日期起，该天数内的需求合并为一批
        /// </summary>
        [Label("合并天数")]
        public static readonly Property<int> MergeDayProperty = P<BatchSettingConfigValue>.Register(e => e.MergeDay);
        public int MergeDay
        {
            get { return GetProperty(MergeDayProperty); }
            set { SetProperty(MergeDayProperty, value); }
        }

        /// <summary>
        /// 尾数归属
        /// </summary>
        [Label("尾数归属")]
        public static readonly Property<MantissaBelong> BelongProperty = P<BatchSettingConfigValue>.Register(e => e.Belong);
        public MantissaBelong Belong
        {
            get { return GetProperty(BelongProperty); }
            set { SetProperty(BelongProperty, value); }
        }

        /// <summary>
        /// The merge days print as a number and the remainder rule by its label, so MergeDay 3
        /// renders as 合并天数:3 followed by the label of Belong.
        /// </summary>
        public override string Display()
        {
            return "合并天数:{0};尾数归属:{1}".L10nFormat(this.MergeDay, this.Belong.ToLabel());
        }
    }
}
