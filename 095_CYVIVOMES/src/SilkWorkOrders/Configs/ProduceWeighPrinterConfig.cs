/*
 * Holds the module setting that names the printer for background printing of production notes,
 * stored as a plain string that defaults to null.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SilkWorkOrders.Configs
{
    [DisplayName("后台打印")]
    [Description("用于配置后台打印")]
    public class ProduceWeighPrinterConfig: ModuleConfig<ProduceWeighPrinterConfigValue>
    {
        public override ProduceWeighPrinterConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
        /// <summary>
        /// Printer starts as null, which Display reports as "NIL". This one instance serves every
        /// DefaultValue read.
        /// </summary>
        private readonly ProduceWeighPrinterConfigValue defaultValue = new ProduceWeighPrinterConfigValue()
        {
            Printer = null
        };
    }

    /// <summary>
    /// 聚合配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("生产通知单-后台打印 配置值")]
    public class ProduceWeighPrinterConfigValue : ConfigValue
    {
        /// <summary>
        /// 打印机
        /// </summary>
        [Label("打印机")]
        public static readonly Property<string> PrinterProperty = P<ProduceWeighPrinterConfigValue>.Register(e => e.Printer);
        public string Printer
        {
            get { return GetProperty(PrinterProperty); }
            set { SetProperty(PrinterProperty, value); }
        }

        public override string Display()
        {
            // Only a null Printer is replaced by "NIL"; any other value is shown as stored.
            return Printer??"NIL";
        }

    }
}
