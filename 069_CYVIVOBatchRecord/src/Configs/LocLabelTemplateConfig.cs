/*
 * Declares the label template module config attached to BatchRecordLocation, whose value type
 * carries only a Bluetooth command template string.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.BatchRecord.Configs
{
    [DisplayName("打印标签配置"), Description("打印标签模板配置")]
    public class LocLabelTemplateConfig : ModuleConfig<LocLabelTemplateConfigValue>
    {
        /// <summary>
        /// Returns a new instance on every read, so changes made to one default value never carry
        /// over to the next; BtTemplate is not assigned here.
        /// </summary>
        public override LocLabelTemplateConfigValue DefaultValue
        {
            get { return new LocLabelTemplateConfigValue(); }
        }
    }

    [Serializable, RootEntity]
    public class LocLabelTemplateConfigValue : ConfigValue
    {

        #region BtTemplate

        [Label("蓝牙指令模板")]
        public static readonly Property<string> BtTemplateProperty = P<LocLabelTemplateConfigValue>.Register(e => e.BtTemplate);

        public string BtTemplate
        {
            get { return GetProperty(BtTemplateProperty); }
            set { SetProperty(BtTemplateProperty, value); }
        }

        #endregion
    }
}
