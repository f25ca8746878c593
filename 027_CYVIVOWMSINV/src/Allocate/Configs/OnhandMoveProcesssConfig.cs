/*
 * Declares a module setting that holds a comma-separated list of process codes. Its default is an
 * empty string, and its display text shows the codes.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Allocate.Configs
{
    /// <summary>
    /// 库存转移单领料工序规则：配置内的工序领料时自动分配并确认
    /// </summary>
    [DisplayName("库存转移单领料工序规则")]
    [Description("库存转移单领料工序规则,多个工序编码以逗号分隔")]
    public class OnhandMoveProcesssConfig : ModuleConfig<OnhandMoveProcesssConfigValue>
    {
        public override OnhandMoveProcesssConfigValue DefaultValue
        {
            get { return defaultValue; }
        }

        /// <summary>
        /// The default is an empty string rather than null, so the default value can be split
        /// without a null check.
        /// </summary>
        private readonly OnhandMoveProcesssConfigValue defaultValue = new OnhandMoveProcesssConfigValue
        {
            ProcessCodes = string.Empty
        };
    }

    [Serializable]
    [RootEntity]
    [DisplayMember("ProcessCodes")]
    [Label("库存转移单领料工序规则")]
    public class OnhandMoveProcesssConfigValue : ConfigValue
    {
        /// <summary>
        /// 工序编码（逗号分隔）
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<string> ProcessCodesProperty = P<OnhandMoveProcesssConfigValue>.Register(e => e.ProcessCodes);

        public string ProcessCodes
        {
            get { return GetProperty(ProcessCodesProperty); }
            set { SetProperty(ProcessCodesProperty, value); }
        }

        public override string Display()
        {
            // Display fills the localized template with the raw code text, so an empty value shows
            // only the label.
            return "工序编码：{0}".L10nFormat(this.ProcessCodes);
        }
    }
}
