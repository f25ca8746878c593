/*
 * Declares a module configuration that selects where the TMS weight is taken from, together with
 * its value type. The config supplies a default whose WeightFrom is SelfWeight. The value stores
 * the choice in a managed property and shows it as the enum's label.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment.Packings.Configs
{
    /// <summary>
    /// TMS重量量取值配置
    /// </summary>
    [DisplayName("TMS重量量取值配置")]
    [Description("TMS重量量取值配置")]
    public class TmsWeightSelectedConfig : ModuleConfig<TmsWeightSelectedConfigValue>
    {
        /// <summary>
        /// One instance is created per config object, and DefaultValue returns that same instance
        /// on every read.
        /// </summary>
        private readonly TmsWeightSelectedConfigValue defaultValue = new TmsWeightSelectedConfigValue() 
        { 
            WeightFrom=WeightFrom.SelfWeight
        };

        /// <summary>
        /// 默认值
        /// </summary>
        public override TmsWeightSelectedConfigValue DefaultValue => defaultValue;
        
        
    }

    /// <summary>
    /// TMS重量量取值配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("TMS重量量取值配置")]
    public class TmsWeightSelectedConfigValue : ConfigValue
    {

        /// <summary>
        /// 重量取自
        /// </summary>
        [Label("重量取自:")]
        public static readonly Property<WeightFrom> WeightFromProperty = P<TmsWeightSelectedConfigValue>.Register(e => e.WeightFrom);
        /// <summary>
        /// 重量取自
        /// </summary>
        public WeightFrom WeightFrom
        {
            get { return GetProperty(WeightFromProperty); }
            set { SetProperty(WeightFromProperty, value); }
        }

        
        /// <summary>
        /// 显示
        /// </summary>
        public override string Display()
        {
            // Display shows the selected source as the label ToLabel gives for the current
            // WeightFrom value.
            return this.WeightFrom.ToLabel();
        }
    }
}
