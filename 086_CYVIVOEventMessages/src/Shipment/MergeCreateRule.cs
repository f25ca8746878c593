/*
 * Persistent entity holding one set of merge flags per OrderType value. Each value follows the
 * same two-part pattern: a static readonly Property field built from a lambda naming the CLR
 * property, and a CLR property that only forwards to GetProperty and SetProperty. The internal
 * config class maps the entity with MapTable and MapAllProperties.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// 合并创单规则：按单据类型决定发货计划合并生成发运单/分配单时哪些字段须相同
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("合并创单规则")]
    public class MergeCreateRule : DataEntity
    {
        /// <summary>
        /// Adding a flag needs both parts: a registered Property field and a CLR property that
        /// reads and writes through it. A plain auto-property would bypass GetProperty and
        /// SetProperty.
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<MergeCreateRule>.Register(e => e.OrderType);
        /// <summary>
        /// Unassigned, OrderType holds the enum's zero value, and each bool flag below reads false.
        /// </summary>
        public OrderType OrderType { get => GetProperty(OrderTypeProperty); set => SetProperty(OrderTypeProperty, value); }

        [Label("相同交货日期")]
        public static readonly Property<bool> IsSameDeliveryDateProperty = P<MergeCreateRule>.Register(e => e.IsSameDeliveryDate);
        public bool IsSameDeliveryDate { get => GetProperty(IsSameDeliveryDateProperty); set => SetProperty(IsSameDeliveryDateProperty, value); }

        [Label("相同编号")]
        public static readonly Property<bool> IsSameNoProperty = P<MergeCreateRule>.Register(e => e.IsSameNo);
        public bool IsSameNo { get => GetProperty(IsSameNoProperty); set => SetProperty(IsSameNoProperty, value); }

        [Label("相同订单号")]
        public static readonly Property<bool> IsSameOrderNoProperty = P<MergeCreateRule>.Register(e => e.IsSameOrderNo);
        public bool IsSameOrderNo { get => GetProperty(IsSameOrderNoProperty); set => SetProperty(IsSameOrderNoProperty, value); }

        [Label("相同工单")]
        public static readonly Property<bool> IsSameWorkNoProperty = P<MergeCreateRule>.Register(e => e.IsSameWorkNo);
        public bool IsSameWorkNo { get => GetProperty(IsSameWorkNoProperty); set => SetProperty(IsSameWorkNoProperty, value); }

        [Label("相同物料管理员")]
        public static readonly Property<bool> IsSameItemManagerProperty = P<MergeCreateRule>.Register(e => e.IsSameItemManager);
        public bool IsSameItemManager { get => GetProperty(IsSameItemManagerProperty); set => SetProperty(IsSameItemManagerProperty, value); }

        [Label("相同ERP仓库")]
        public static readonly Property<bool> IsSameErpWhProperty = P<MergeCreateRule>.Register(e => e.IsSameErpWh);
        public bool IsSameErpWh { get => GetProperty(IsSameErpWhProperty); set => SetProperty(IsSameErpWhProperty, value); }
    }

    /// <summary>
    /// The class is internal, so only this assembly can see it; ConfigMeta is the EntityConfig
    /// override where the mapping is declared.
    /// </summary>
    internal class MergeCreateRuleConfig : EntityConfig<MergeCreateRule>
    {
        protected override void ConfigMeta()
        {
            // Mapping calls are chained, and the table and every registered property are
            // configured in this single call.
            Meta.MapTable().MapAllProperties();
        }
    }
}
