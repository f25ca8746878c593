/*
 * Supplies the module's Bluetooth print template setting. OnhandInitBtPrintConfig exposes a
 * built-in default value, and OnhandInitBtPrintConfigValue holds the template text as a registered
 * property.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.InvOnhandInit.Configs
{
    /// <summary>
    /// 蓝牙指令模板
    /// </summary>
    [DisplayName("蓝牙指令模板配置")]
    [Description("蓝牙指令模板配置")]
    public class OnhandInitBtPrintConfig : ModuleConfig<OnhandInitBtPrintConfigValue>
    {
        /// <summary>
        /// The default template is label-printer command text running from ^XA to ^XZ, with brace
        /// placeholders such as {ItemCode}, {Qty} and {BarCode}; nothing in this class fills them
        /// in.
        /// </summary>
        private readonly OnhandInitBtPrintConfigValue defaultValue = new OnhandInitBtPrintConfigValue
        {
            BtTemplate = "^XA\r\n^MNW\r\n^JUS\r\n^CWJ,E:HANS.TTF^FS\r\n^CI26\r\n^LH0,30\r\n^FT0,10^AJ,30,30^FB580,1,0,C^FD物料标签^FS\r\n^FO10,30^AJ,30,30,^FD物料:{ItemCode}^FS\r\n^FO10,90^AJ,30,30,^FD名称:{ItemName}^FS\r\n^FO80,120^AJ,30,30,^FD{ItemName2}^FS\r\n^FO10,150^AJ,30,30,^FD数量:{Qty}^FS\r\n^FO10,210^AJ,30,30,^FD产批:{ProductBatch}^FS\r\n^FO300,210^AJ,30,30,^FD包装:{Type}^FS\r\n^FO10,270^AJ,30,30,^FD生产:{ProductDate}^FS\r\n^FO300,270^AJ,30,30,^FD失效:{InvDate}^FS\r\n^FO10,330^AJ,30,30,^FD单号:{AsnNo}^FS\r\n^FO300,330^AJ,30,30,^FD创建:{CreateDate}^FS\r\n^FO10,390^AJ,30,30,^FD厂商:{SupplierName}^FS\r\n^FO340,20\r\n^BQ,2,6\r\n^FDMM,A{BarCode}^FS\r\n^FO320,170^AJ,25,25,^FD{BarCode}^FS\r\n^PQ1\r\n^XZ"
        };

        /// <summary>
        /// Returns the same instance on every call, so any change made to it is seen by every
        /// caller.
        /// </summary>
        public override OnhandInitBtPrintConfigValue DefaultValue => defaultValue;
    }

    [Serializable]
    [RootEntity]
    [LabelAttribute("蓝牙指令模板")]
    public class OnhandInitBtPrintConfigValue : ConfigValue
    {
        /// <summary>
        /// BtTemplate is stored through this registered property: GetProperty reads it and
        /// SetProperty writes it.
        /// </summary>
        [LabelAttribute("蓝牙指令模板")]
        public static readonly Property<string> BtTemplateProperty = P<OnhandInitBtPrintConfigValue>.Register(e => e.BtTemplate);
        public string BtTemplate
        {
            get { return this.GetProperty(BtTemplateProperty); }
            set { this.SetProperty(BtTemplateProperty, value); }
        }

        /// <summary>
        /// Summary text for the value, localized through L10N.
        /// </summary>
        public override string Display()
        {
            return "蓝牙指令".L10N();
        }
    }
}
