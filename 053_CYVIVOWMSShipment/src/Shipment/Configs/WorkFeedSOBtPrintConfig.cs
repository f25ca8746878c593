/*
 * Defines a module setting holding the Bluetooth instruction template as one string. The default
 * value object starts with BtTemplate set to an empty string, so readers of the default get a
 * non-null string. Display shows a fixed localized label instead of the template text.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Shipment.Configs
{
    [DisplayName( "蓝牙指令模板配置" )]
    [Description( "蓝牙指令模板配置" )]
    public class WorkFeedSOBtPrintConfig : ModuleConfig<WorkFeedSOBtPrintConfigValue>
    {
        public override WorkFeedSOBtPrintConfigValue DefaultValue => defaultValue;


        /// <summary>
        /// Created once per config object and returned on every read of DefaultValue.
        /// </summary>
        private readonly WorkFeedSOBtPrintConfigValue defaultValue = new WorkFeedSOBtPrintConfigValue(){ BtTemplate = "" };
    }

    [Serializable]
    [RootEntity]
    [Label("蓝牙指令模板")]
    public class WorkFeedSOBtPrintConfigValue : ConfigValue
    {
        #region 属性

        [Label("蓝牙指令模板")]
        public static readonly Property<string> BtTemplateProperty =
            P<WorkFeedSOBtPrintConfigValue>.Register( e => e.BtTemplate );

        /// <summary> 蓝牙指令模板 </summary>
        public string BtTemplate
        {
            get => GetProperty( BtTemplateProperty );
            set => SetProperty( BtTemplateProperty, value );
        }

        #endregion

        #region 方法

        /// <summary>
        /// Shows a fixed localized label, never the template contents.
        /// </summary>
        public override string Display() => "蓝牙指令".L10N();

        #endregion
    }
}
