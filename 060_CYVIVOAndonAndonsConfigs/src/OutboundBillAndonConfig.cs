/*
 * Declares the andon setting attached to the OQC outbound bill. Its description text and its
 * AndonSet member are the same as in the glue warehouse and grass silk bill settings, so the
 * ConfigForEntity type and the value class are what keep them apart.
 */
using System;
using CYVIVO.Andon.Andons;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Configs
{
    /// <summary>
    ///	提仓返检消息推送-安灯维护项
    /// </summary>
    [Description("提仓返检消息推送-安灯维护项")]
    [DisplayName("提仓返检消息推送-安灯维护项")]
    [ConfigForEntity(typeof(OQC.OutboundBills.OutboundBill))]
    public class OutboundBillAndonConfig : ModuleConfig<OutboundBillAndonConfigValue>
    {
        /// <summary>
        /// The default is created once for each config object and returned by reference.
        /// </summary>
        public override OutboundBillAndonConfigValue DefaultValue { get { return defaultValue; } }
        readonly OutboundBillAndonConfigValue defaultValue = new OutboundBillAndonConfigValue();
    }

    /// <summary>
    /// 安灯维护项
    /// </summary>
    [Label("安灯维护")]
    [RootEntity]
    [Serializable]
    public class OutboundBillAndonConfigValue : ConfigValue
    {
        /// <summary>
        /// 安灯维护
        /// </summary>
        [Label("安灯维护")]
        public static readonly IRefIdProperty AndonSetIdProperty = P<OutboundBillAndonConfigValue>.RegisterRefId<double>(e => e.AndonSetId);
        /// <summary>
        /// 安灯维护
        /// </summary>
        public double? AndonSetId
        {
            // Nullable id, so the outbound bill setting can be left with no andon chosen.
            get { return GetRefNullableId(AndonSetIdProperty); }
            set { SetRefNullableId(AndonSetIdProperty, value); }
        }

        /// <summary>
        /// 安灯维护
        /// </summary>
        public static readonly RefEntityProperty<Andon> AndonSetProperty = P<OutboundBillAndonConfigValue>.RegisterRef(e => e.AndonSet, AndonSetIdProperty);
        /// <summary>
        /// 安灯维护
        /// </summary>
        public Andon AndonSet
        {
            // Resolves the Andon through AndonSetProperty, which is keyed by AndonSetIdProperty.
            get { return GetRefEntity(AndonSetProperty); }
            set { SetRefEntity(AndonSetProperty, value); }
        }
    }
}
