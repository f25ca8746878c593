/*
 * Declares the module configuration holding the Bluetooth command template for printing
 * return-material labels, stored in ReturnLabelExBtPrintValue. The default value has an empty
 * template string. Display shows a fixed localized caption instead of the template text.
 */
using System;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS.Common.Configs
{
    #region 蓝牙指令模板配置

    /// <summary>
    /// 退料标签蓝牙指令模板配置
    /// </summary>
    [DisplayName("退料标签蓝牙指令模板配置")]
    [Description("退料标签蓝牙指令模板配置")]
    public class ReturnLabelExBtPrintConfig : ModuleConfig<ReturnLabelExBtPrintValue>
    {
        public override ReturnLabelExBtPrintValue DefaultValue
        {
            get { return defaultValue; }
        }
        /// <summary>
        /// The same default instance, with an empty template, is returned on every DefaultValue
        /// read.
        /// </summary>
        private readonly ReturnLabelExBtPrintValue defaultValue = new ReturnLabelExBtPrintValue { BtTemplate = "" };
    }

    [Serializable, RootEntity]
    [Label("退料标签蓝牙指令模板")]
    public class ReturnLabelExBtPrintValue : ConfigValue
    {
        /// <summary>
        /// 退料标签蓝牙指令模板
        /// </summary>
        [Label("退料标签蓝牙指令模板")]
        public static readonly Property<string> BtTemplateProperty = P<ReturnLabelExBtPrintValue>.Register(e => e.BtTemplate);

        public string BtTemplate
        {
            get { return GetProperty(BtTemplateProperty); }
            set { SetProperty(BtTemplateProperty, value); }
        }

        /// <summary>
        /// Returns the localized 蓝牙指令 caption whatever BtTemplate contains.
        /// </summary>
        public override string Display()
        {
            return "蓝牙指令".L10N();
        }
    }
    #endregion
}
