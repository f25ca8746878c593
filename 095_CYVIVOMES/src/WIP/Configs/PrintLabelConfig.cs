/*
 * Declares the per-station label printing setting: whether to print and which printer to use. Both
 * values are held on PrintLabelConfigValue through registered managed properties.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Stations;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.WIP.Configs
{
    /// <summary>
    /// 工位的标签打印配置（包装采集配置，打印采集也按它打印）
    /// </summary>
    [DisplayName("标签打印配置")]
    [Description("配置工位是否打印标签及所用的打印机")]
    public class PrintLabelConfig : ModuleCategoryConfig<Station, PrintLabelConfigValue>
    {
        /// <summary>
        /// The default value is created once per config object and the same instance is returned on
        /// every read.
        /// </summary>
        public override PrintLabelConfigValue DefaultValue { get; } = new PrintLabelConfigValue();
    }

    [RootEntity]
    [Serializable]
    [Label("标签打印配置")]
    public class PrintLabelConfigValue : ConfigValue
    {
        /// <summary>
        /// IsPrint and Printer keep their values in the managed property store under these
        /// registered keys, not in backing fields.
        /// </summary>
        [Label("是否打印")]
        public static readonly Property<bool> IsPrintProperty = P<PrintLabelConfigValue>.Register(e => e.IsPrint);
        public bool IsPrint
        {
            get { return this.GetProperty(IsPrintProperty); }
            set { this.SetProperty(IsPrintProperty, value); }
        }

        [Label("打印机")]
        public static readonly Property<string> PrinterProperty = P<PrintLabelConfigValue>.Register(e => e.Printer);
        public string Printer
        {
            get { return this.GetProperty(PrinterProperty); }
            set { this.SetProperty(PrinterProperty, value); }
        }
    }
}
