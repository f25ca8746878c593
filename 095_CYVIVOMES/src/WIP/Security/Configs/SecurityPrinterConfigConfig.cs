/*
 * Defines a per-station category setting that names four printers: one each for base labels, outer
 * packaging labels, warranty cards and product certificates. The config class is keyed by Station
 * through its base type and supplies a fresh value object as its default, with no printer name
 * assigned. The value class stores each name as a managed string property and builds a short
 * summary for display.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Stations;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.WIP.Security.Configs
{
    /// <summary>
    /// 防伪标签打印机配置
    /// </summary>
    [DisplayName("防伪标签打印机配置")]
    [Description("防伪标签打印机配置")]
    public class SecurityPrinterConfigConfig : ModuleCategoryConfig<Station, SecurityPrinterConfigConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override SecurityPrinterConfigConfigValue DefaultValue { get; } = new SecurityPrinterConfigConfigValue();
    }

    /// <summary>
    /// 防伪标签打印机配置
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("防伪标签打印机配置")]
    public class SecurityPrinterConfigConfigValue : ConfigValue
    {
        /// <summary>
        /// 打印机-底座标签
        /// </summary>
        [Label("打印机-底座标签")]
        public static readonly Property<string> PrinterBottomProperty = P<SecurityPrinterConfigConfigValue>.Register(e => e.PrinterBottom);
        public string PrinterBottom
        {
            get { return this.GetProperty(PrinterBottomProperty); }
            set { this.SetProperty(PrinterBottomProperty, value); }
        }

        /// <summary>
        /// 打印机-外包装标签
        /// </summary>
        [Label("打印机-外包装标签")]
        public static readonly Property<string> PrinterOutsideProperty = P<SecurityPrinterConfigConfigValue>.Register(e => e.PrinterOutside);
        public string PrinterOutside
        {
            get { return this.GetProperty(PrinterOutsideProperty); }
            set { this.SetProperty(PrinterOutsideProperty, value); }
        }

        [Label("打印机-保修卡")]
        public static readonly Property<string> PrinterWarrProperty = P<SecurityPrinterConfigConfigValue>.Register(e => e.PrinterWarr);
        /// <summary>
        /// The warranty-card printer is stored the same way as the others.
        /// </summary>
        public string PrinterWarr
        {
            get { return this.GetProperty(PrinterWarrProperty); }
            set { this.SetProperty(PrinterWarrProperty, value); }
        }

        /// <summary>
        /// 打印机-合格证
        /// </summary>
        [Label("打印机-合格证")]
        public static readonly Property<string> PrinterProductCertProperty = P<SecurityPrinterConfigConfigValue>.Register(e => e.PrinterProductCert);
        /// <summary>
        /// The certificate printer is kept with the others but is left out of Display.
        /// </summary>
        public string PrinterProductCert
        {
            get { return this.GetProperty(PrinterProductCertProperty); }
            set { this.SetProperty(PrinterProductCertProperty, value); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public override string Display()
        {
           
            // Only the base, outer-package and warranty-card printers are joined with hyphens, so
            // two values that differ only in the certificate printer show the same text. Unset
            // names interpolate as empty text; with only PrinterOutside set to "P2" the result is
            // "-P2-".
            return $"{this.PrinterBottom}-{this.PrinterOutside}-{this.PrinterWarr}";
        }

    }
}
