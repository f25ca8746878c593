/*
 * Global setting for how collected barcodes are converted: the value holds a BarcodeFormat and a
 * regular expression string, and the default has Format None and no Regex set.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;


namespace CYVIVO.Common.CollectBarcodeConverters
{
    /// <summary>
    /// 采集条码格式转换配置。
    /// </summary>
    [DisplayName("采集条码格式转换配置")]
    [Description("采集条码格式可以转换成大写，小写或者正式表达式。正式表达式使用组名为<code>截取条码")]
    public class CollectBarcodeConverterConfig : GlobalConfig<CollectBarcodeConverterConfigValue>
    {
        /// <summary>
        /// The default is built once per config instance, and DefaultValue returns that same object
        /// each time, so any change made to it is seen by later readers.
        /// </summary>
        private CollectBarcodeConverterConfigValue _DefaultValue = new CollectBarcodeConverterConfigValue
        {
            Format = BarcodeFormat.None
        };

        public override CollectBarcodeConverterConfigValue DefaultValue
        {
            get
            {
                return _DefaultValue;
            }
        }
    }

    [Serializable]
    [RootEntity]
    [Label("采集条码格式转换配置")]
    public class CollectBarcodeConverterConfigValue : ConfigValue
    {
        [Label("格式")]
        public static readonly Property<BarcodeFormat> FormatProperty = P<CollectBarcodeConverterConfigValue>.Register(e => e.Format);

        public BarcodeFormat Format
        {
            get { return GetProperty(FormatProperty); }
            set { SetProperty(FormatProperty, value); }
        }

        [Label("正则表达式")]
        public static readonly Property<string> RegexProperty = P<CollectBarcodeConverterConfigValue>.Register(e => e.Regex);

        /// <summary>
        /// Stored as plain text; nothing in this class checks that it is a valid pattern.
        /// </summary>
        public string Regex
        {
            get { return GetProperty(RegexProperty); }
            set { SetProperty(RegexProperty, value); }
        }
    }
}
