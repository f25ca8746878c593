/*
 * Chooses the order in which purchase orders are allocated, using two flags: earliest delivery
 * date first and lowest unit price first. A free text property is kept for the editor. Display
 * reports the unit-price flag when it is set and otherwise reports the delivery-date flag.
 * AsnPOAllotConfig defaults to delivery date first.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.Configs
{
    #region AsnAllotConfigValue
    [RootEntityAttribute]
    [DisplayMember("PoDeliveryDateRule")]
    [Label("采购订单分配顺序配置")]
    [Serializable]
    public class AsnPOAllotConfigValue : ConfigValue
    {
        /// <summary>
        /// New values prefer the earliest delivery date even when no config default is applied.
        /// </summary>
        public AsnPOAllotConfigValue()
        {
            PoDeliveryDateRule = true;
        }

        /// <summary>
        /// 交货日期早优先
        /// </summary>
        [Label("交货日期早优先")]
        public static readonly Property<bool> PoDeliveryDateRuleProperty = P<AsnPOAllotConfigValue>.Register(e => e.PoDeliveryDateRule);
        public bool PoDeliveryDateRule
        {
            get { return GetProperty(PoDeliveryDateRuleProperty); }
            set { SetProperty(PoDeliveryDateRuleProperty, value); }
        }

        /// <summary>
        /// 采购单价低优先
        /// </summary>
        [Label("采购单价低优先")]
        public static readonly Property<bool> PoUnitPriceRuleProperty = P<AsnPOAllotConfigValue>.Register(e => e.PoUnitPriceRule);
        public bool PoUnitPriceRule
        {
            get { return GetProperty(PoUnitPriceRuleProperty); }
            set { SetProperty(PoUnitPriceRuleProperty, value); }
        }


        //字符串显示
        [Label("采购订单分配顺序")]
        public static readonly Property<string> EditorDisplayProperty = P<AsnPOAllotConfigValue>.Register(e => e.EditorDisplay);
        /// <summary>
        /// This string is stored and labelled for editing, but Display does not read it.
        /// </summary>
        public string EditorDisplay
        {
            get { return GetProperty(EditorDisplayProperty); }
            set { SetProperty(EditorDisplayProperty, value); }
        }
        /// <summary>
        /// The unit-price flag is checked first. If both flags are true, the text is
        /// "采购单价低优先:True". If both are false, the text is "交货日期早优先:False".
        /// </summary>
        public override string Display()
        {
            if (PoUnitPriceRule)
                return "采购单价低优先:" + PoUnitPriceRule.ToString();
            else
                return "交货日期早优先:" + PoDeliveryDateRule.ToString();
        }
    }

    [DisplayName("采购订单分配顺序配置")]
    [Description("采购订单分配顺序配置")]
    public class AsnPOAllotConfig : ModuleConfig<AsnPOAllotConfigValue>
    {

        /// <summary>
        /// Sets PoDeliveryDateRule to true, the same value the constructor already sets.
        /// PoUnitPriceRule is not set here.
        /// </summary>
        private readonly AsnPOAllotConfigValue defaultValue = new AsnPOAllotConfigValue
        {
            PoDeliveryDateRule = true
        };

        public override AsnPOAllotConfigValue DefaultValue
        {
            get { return defaultValue; }

        }
 
    }
    #endregion
}
