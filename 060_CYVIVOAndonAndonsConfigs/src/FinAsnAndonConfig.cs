/*
 * Stores a per-module setting tied to FinAsn, labelled as production-receipt Andon items, that
 * names two Andon records. One is used when the order does not match, and the other when the
 * quantity does not match. FinAsnAndonConfig supplies a default FinAsnAndonConfigValue. Each case
 * is a strong-reference id property paired with an Andon reference property registered against it.
 * Wrappers read the key as double? or the loaded Andon through the base class helpers.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.Andon.Andons.Configs
{
    [ConfigForEntity(typeof(FinAsn))]
    [DisplayName("生产入库安灯维护项")]
    [Description("生产入库安灯维护项")]
    public class FinAsnAndonConfig : ModuleConfig<FinAsnAndonConfigValue>
    {
        /// <summary>
        /// One default instance is kept per config object and returned on every read of
        /// DefaultValue.
        /// </summary>
        private readonly FinAsnAndonConfigValue defaultValue = new FinAsnAndonConfigValue();

        public override FinAsnAndonConfigValue DefaultValue => defaultValue;
    }

    [Serializable]
    [RootEntity]
    [Label("生产入库安灯维护项")]
    public class FinAsnAndonConfigValue : ConfigValue
    {
        /// <summary>
        /// 订单不一致
        /// </summary>
        [Label("订单不一致配置")] public static readonly IRefIdProperty OrderAndonIdProperty = P<FinAsnAndonConfigValue>.RegisterRefId(e => e.OrderAndonId, ReferenceType.Strong);

        /// <summary>
        /// 订单不一致
        /// </summary>
        public static readonly RefEntityProperty<Andon> OrderAndonProperty = P<FinAsnAndonConfigValue>.RegisterRef(e => e.OrderAndon, OrderAndonIdProperty);

        /// <summary>
        /// 订单不一致
        /// </summary>
        public double? OrderAndonId
        {
            // Returns the order-mismatch Andon key cast to double?. OrderAndon reads the same
            // reference as an entity.
            get => (double?) GetRefNullableId(OrderAndonIdProperty);
            set => SetRefNullableId(OrderAndonIdProperty, value);
        }

        /// <summary>
        /// 订单不一致
        /// </summary>
        public Andon OrderAndon
        {
            // Bound to OrderAndonIdProperty through OrderAndonProperty, so it and OrderAndonId
            // share one stored reference.
            get => GetRefEntity(OrderAndonProperty);
            set => SetRefEntity(OrderAndonProperty, value);
        }

        /// <summary>
        /// 数量不一致
        /// </summary>
        [Label("数量不一致配置")] public static readonly IRefIdProperty QtyAndonIdProperty = P<FinAsnAndonConfigValue>.RegisterRefId(e => e.QtyAndonId, ReferenceType.Strong);

        /// <summary>
        /// 数量不一致
        /// </summary>
        public static readonly RefEntityProperty<Andon> QtyAndonProperty = P<FinAsnAndonConfigValue>.RegisterRef(e => e.QtyAndon, QtyAndonIdProperty);

        /// <summary>
        /// 数量不一致
        /// </summary>
        public double? QtyAndonId
        {
            // Returns the quantity-mismatch Andon key, kept separate from the order-mismatch key
            // so the two cases can name different Andon records.
            get => (double?) GetRefNullableId(QtyAndonIdProperty);
            set => SetRefNullableId(QtyAndonIdProperty, value);
        }

        /// <summary>
        /// 数量不一致
        /// </summary>
        public Andon QtyAndon
        {
            get => GetRefEntity(QtyAndonProperty);
            set => SetRefEntity(QtyAndonProperty, value);
        }
    }
}
