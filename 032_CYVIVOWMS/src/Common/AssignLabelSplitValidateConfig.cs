/*
 * Holds a global on/off setting for whether an allocated label that is already boxed on a shipment
 * may be split. The config class supplies the value type and its default. The value entity stores
 * the single IsCheck flag as a registered managed property.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 分配状态标签拆分校验：勾选时，发运单已装箱的标签不允许拆分。未配置时不校验。
    /// </summary>
    [DisplayName("分配标签拆分校验")]
    [Description("勾选时已装箱的分配标签不允许拆分")]
    public class AssignLabelSplitValidateConfig : GlobalConfig<AssignLabelSplitValidateConfigValue>
    {
        public override AssignLabelSplitValidateConfigValue DefaultValue
        {
            // Builds a new value object on every read, so a caller that changes the returned
            // default does not change the next one.
            get { return new AssignLabelSplitValidateConfigValue(); }
        }
    }

    /// <summary>
    /// 分配标签拆分校验配置值
    /// </summary>
    [RootEntity]
    [Label("分配标签拆分校验")]
    [Serializable]
    public class AssignLabelSplitValidateConfigValue : ConfigValue
    {
        [Label("校验是否已装箱")]
        public static readonly Property<bool> IsCheckProperty = P<AssignLabelSplitValidateConfigValue>.Register(e => e.IsCheck);

        /// <summary>
        /// 为真时校验标签是否已装箱
        /// </summary>
        public bool IsCheck
        {
            get { return GetProperty(IsCheckProperty); }
            set { SetProperty(IsCheckProperty, value); }
        }
    }
}
