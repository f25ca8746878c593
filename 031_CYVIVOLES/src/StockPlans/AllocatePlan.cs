/*
 * Describes a transfer plan as a root data entity whose values are kept by the framework rather
 * than in C# fields. Each public property is a thin wrapper: its getter calls GetProperty and its
 * setter calls SetProperty with the static Property field registered just above it.
 * AllocatePlanConfig supplies the entity's metadata. No validation rules are declared alongside
 * it, so any value the property types allow is accepted here.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ShipPlan;

namespace CYVIVO.LES.StockPlans
{
    /// <summary>
    /// 调拨计划：可生成数量大于零的计划生成调拨出库单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("调拨计划")]
    public class AllocatePlan : DataEntity
    {
        /// <summary>
        /// The ERP key is a free string with no MaxLength attribute, so this class puts no limit on
        /// its length.
        /// </summary>
        [Label("ERP Key")]
        public static readonly Property<string> ErpKeyProperty = P<AllocatePlan>.Register(e => e.ErpKey);
        /// <summary>
        /// ERP Key
        /// </summary>
        public string ErpKey
        {
            get { return GetProperty(ErpKeyProperty); }
            set { SetProperty(ErpKeyProperty, value); }
        }

        [Label("单据类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<AllocatePlan>.Register(e => e.OrderType);
        /// <summary>
        /// 单据类型
        /// </summary>
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        [Label("来源类型")]
        public static readonly Property<DeliverySourceType> SourceTypeProperty = P<AllocatePlan>.Register(e => e.SourceType);
        /// <summary>
        /// 来源类型
        /// </summary>
        public DeliverySourceType SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<DeliveryState> StateProperty = P<AllocatePlan>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public DeliveryState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// Nullable, so a plan may have no demand date, and code that sorts or filters by it must
        /// handle null.
        /// </summary>
        [Label("需求日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<AllocatePlan>.Register(e => e.DeliveryDate);
        /// <summary>
        /// 需求日期
        /// </summary>
        public DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }

        /// <summary>
        /// Non-nullable decimal; this class itself does not reject zero or negative values.
        /// </summary>
        [Label("可生成数量")]
        public static readonly Property<decimal> CreateQtyProperty = P<AllocatePlan>.Register(e => e.CreateQty);
        /// <summary>
        /// 可生成数量
        /// </summary>
        public decimal CreateQty
        {
            get { return GetProperty(CreateQtyProperty); }
            set { SetProperty(CreateQtyProperty, value); }
        }
    }

    internal class AllocatePlanConfig : EntityConfig<AllocatePlan>
    {
        protected override void ConfigMeta()
        {
            // Only the table mapping is configured. MapAllProperties covers every registered
            // property, so a Property field added to AllocatePlan is mapped too.
            Meta.MapTable().MapAllProperties();
        }
    }
}
