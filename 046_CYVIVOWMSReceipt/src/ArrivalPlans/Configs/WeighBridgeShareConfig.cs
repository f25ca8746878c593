/*
 * Defines a module setting that holds, as one string, the material group codes for the arrival
 * plan weighbridge weight-sharing rule. WeighBridgeShareConfig supplies an empty-string default,
 * and the value class displays that string unchanged.
 */
using System;
using CYVIVO.Common.Configs;
using System.ComponentModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.Common.NumberRules;

namespace CYVIVO.WMS.Receipt.ArrivalPlans.Configs
{
    /// <summary>
    ///  到货计划地磅重量均摊规则配置
    /// </summary>
    [DisplayName("到货计划地磅重量均摊规则配置")]
    [Description("用于选择到货计划地磅重量均摊的具体规则,具体规则详细请在编码规则进行配置")]
    public class WeighBridgeShareConfig : ModuleConfig<WeighBridgeShareConfigValue>
    {
        /// <summary>
        /// A shared default instance returned by every DefaultValue read. It starts with an empty
        /// string rather than null, so Display returns "" for it.
        /// </summary>
        private readonly WeighBridgeShareConfigValue defaultValue = new WeighBridgeShareConfigValue
        {
            ItemGroupCodes = ""
        };
        public override WeighBridgeShareConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    /// <summary>
    ///  到货计划地磅重量均摊规则配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("到货计划地磅重量均摊配置")]
    [DisplayMember("ItemGroupCodes")]
    public class WeighBridgeShareConfigValue : ConfigValue
    {
        #region 物料组
        [Label("物料组")]
        public static readonly Property<string> ItemGroupCodesProperty = P<WeighBridgeShareConfigValue>.Register(e => e.ItemGroupCodes);
        /// <summary>
        /// 物料组
        /// </summary>
        public string ItemGroupCodes
        {
            get { return GetProperty(ItemGroupCodesProperty); }
            set { SetProperty(ItemGroupCodesProperty, value); }
        }
        #endregion

        public override string Display() {
            // Both branches yield the stored text: "" gives "", and "G1" gives "G1". A null value
            // takes the else branch and returns null.
            if (ItemGroupCodes == "")
                return "";
            else 
                return ItemGroupCodes;
        }
    }

}
