/*
 * Defines the ASN-creation setting with two flags. IsEnableDelivery turns on the delivery-detail
 * rules, and NoMorePo, per its label, forbids mixing purchase orders in one ASN. The default sets
 * IsEnableDelivery to false explicitly and leaves NoMorePo at false. Display joins both flags into
 * one string.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.PO.PurchaseOrders
{
    [DisplayName("创建ASN单据启用送货明细配置规则")]
    [Description("创建ASN单据启用送货明细配置规则")]
    public class PoCreateAsnConfig : ModuleConfig<PoCreateAsnConfigValue>
    {
        /// <summary>
        /// Only IsEnableDelivery is assigned here; NoMorePo takes the bool default of false.
        /// </summary>
        private readonly PoCreateAsnConfigValue defaultValue = new PoCreateAsnConfigValue()
        {
            IsEnableDelivery = false
        };

        public override PoCreateAsnConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable]
    [Label("创建ASN单据启用送货明细配置规则内容")]
    [CYVIVO.Domain.RootEntity]
    public class PoCreateAsnConfigValue : ConfigValue
    {
        [Label("启用送货明细")]
        public static readonly Property<bool> IsEnableDeliveryProperty = P<PoCreateAsnConfigValue>.Register(e => e.IsEnableDelivery);

        public bool IsEnableDelivery
        {
            get { return GetProperty(IsEnableDeliveryProperty); }
            set { SetProperty(IsEnableDeliveryProperty, value); }
        }
        [Label("ASN单不允许混采购订单")]
        public static readonly Property<bool> NoMorePoProperty = P<PoCreateAsnConfigValue>.Register(e => e.NoMorePo);
        /// <summary>
        /// Joins the two flags with a semicolon using bool's text form. For example,
        /// IsEnableDelivery true and NoMorePo false give "True;False".
        /// </summary>
        public override string Display()
        {
            return IsEnableDelivery +";"+ NoMorePo;
        }

        public bool NoMorePo
        {
            get { return GetProperty(NoMorePoProperty); }
            set { SetProperty(NoMorePoProperty, value); }
        }
    }
}
