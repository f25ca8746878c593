/*
 * Configuration value with two flags for final assembly: whether to print the small blue figure
 * and whether to keep a sample of it. Both are boolean properties registered with the framework
 * and stored through GetProperty and SetProperty.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.Securitys.Configs
{
    /// <summary>总装打印小蓝人配置值集合
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("总装打印小蓝人配置")]
    public class PrintBluemanConfigValue : ConfigValue
    {
        /// <summary>是否打印小蓝人字段
        /// </summary>
        [Label("是否打印小蓝人")]
        public static readonly Property<bool> PrintBluemanProperty = P<PrintBluemanConfigValue>.Register(e => e.PrintBlueman);
        /// <summary>
        /// 是否打印小蓝人
        /// </summary>
        public bool PrintBlueman
        {
            get { return GetProperty(PrintBluemanProperty); }
            set { SetProperty(PrintBluemanProperty, value); }
        }
        /// <summary>
        /// 是否留样小蓝人
        /// </summary>
        [Label("是否留样小蓝人")]
        public static readonly Property<bool> SampleBlumanProperty = P<PrintBluemanConfigValue>.Register(e => e.SampleBlueman);
        /// <summary>
        /// 是否留样小蓝人
        /// </summary>
        public bool SampleBlueman
        {
            // SampleBlueman is backed by SampleBlumanProperty, so the property field and the
            // accessor have different names.
            get { return GetProperty(SampleBlumanProperty); }
            set { SetProperty(SampleBlumanProperty, value); }
        }
    }
}
