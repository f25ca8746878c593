/*
 * Extends the base delivery plan with the fields of an outsourced stock-up plan: source type,
 * target ERP warehouse id, ERP key, a running flag, pick quantities, and references to the
 * outsourced stock bill and its detail. Three alias properties expose base quantities under other
 * names and have no storage of their own. For example, setting ShipQty to 5 makes ShippedQty and
 * ShipmentQty read 5, and ChipBackQty reads and writes CancelledQty. Three read-only view
 * properties reach through the two references to the outsourced issue bill's detail id, id and
 * number, so they follow whatever the referenced rows hold.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.OutSourceStocks;
using CYVIVO.ObjectModel;
using CYVIVO.ShipPlan;

namespace CYVIVO.MES.OutSourceStockPlans
{
    /// <summary>
    /// 委外备料计划（由委外备料单生成的发货计划，表 OS_STOCK_PLAN）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("委外备料计划")]
    public class OutSourceStockPlan : DeliveryPlan
    {
        [Label("来源类型")]
        public static readonly Property<DeliverySourceType> SourceTypeProperty = P<OutSourceStockPlan>.Register(e => e.SourceType);
        public DeliverySourceType SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        /// <summary>
        /// A plain nullable number, not a reference, so no warehouse entity is loaded or checked
        /// through it.
        /// </summary>
        [Label("目标ERP仓库")]
        public static readonly Property<double?> TargetErpWarehouseIdProperty = P<OutSourceStockPlan>.Register(e => e.TargetErpWarehouseId);
        public double? TargetErpWarehouseId
        {
            get { return GetProperty(TargetErpWarehouseIdProperty); }
            set { SetProperty(TargetErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// A free string key; nothing in this class enforces uniqueness on it.
        /// </summary>
        [Label("ERP来源标识")]
        public static readonly Property<string> ErpKeyProperty = P<OutSourceStockPlan>.Register(e => e.ErpKey);
        public string ErpKey
        {
            get { return GetProperty(ErpKeyProperty); }
            set { SetProperty(ErpKeyProperty, value); }
        }

        /// <summary>
        /// A plain stored flag; nothing in this class sets or clears it.
        /// </summary>
        [Label("正在创单")]
        public static readonly Property<bool> IsRunningProperty = P<OutSourceStockPlan>.Register(e => e.IsRunning);
        public bool IsRunning
        {
            get { return GetProperty(IsRunningProperty); }
            set { SetProperty(IsRunningProperty, value); }
        }

        /// <summary>
        /// PickQty and UnPickQty are stored separately, and this class does not derive one from the
        /// other, so each changes only when written.
        /// </summary>
        [Label("拣货数量")]
        public static readonly Property<decimal> PickQtyProperty = P<OutSourceStockPlan>.Register(e => e.PickQty);
        public decimal PickQty
        {
            get { return GetProperty(PickQtyProperty); }
            set { SetProperty(PickQtyProperty, value); }
        }

        [Label("未拣货数量")]
        public static readonly Property<decimal> UnPickQtyProperty = P<OutSourceStockPlan>.Register(e => e.UnPickQty);
        public decimal UnPickQty
        {
            get { return GetProperty(UnPickQtyProperty); }
            set { SetProperty(UnPickQtyProperty, value); }
        }

        /// <summary>
        /// 付货数量（同 ShipmentQty）
        /// </summary>
        public decimal ShippedQty { get => ShipmentQty; set => ShipmentQty = value; }

        /// <summary>
        /// 发货数量（同 ShipmentQty）
        /// </summary>
        public decimal ShipQty { get => ShipmentQty; set => ShipmentQty = value; }

        /// <summary>
        /// 退回（取消）数量（同 CancelledQty）
        /// </summary>
        public decimal ChipBackQty { get => CancelledQty; set => CancelledQty = value; }

        /// <summary>
        /// A Normal reference: the plan points at its stock bill detail without owning it, and the
        /// getter casts the ref id to a non-nullable double.
        /// </summary>
        [Label("委外备料单明细")]
        public static readonly IRefIdProperty OutSourceStockDetailIdProperty = P<OutSourceStockPlan>.RegisterRefId(e => e.OutSourceStockDetailId, ReferenceType.Normal);
        public double OutSourceStockDetailId
        {
            get { return (double)this.GetRefId(OutSourceStockDetailIdProperty); }
            set { this.SetRefId(OutSourceStockDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<OutSourceStockDetail> OutSourceStockDetailProperty = P<OutSourceStockPlan>.RegisterRef(e => e.OutSourceStockDetail, OutSourceStockDetailIdProperty);
        public OutSourceStockDetail OutSourceStockDetail
        {
            get { return this.GetRefEntity(OutSourceStockDetailProperty); }
            set { this.SetRefEntity(OutSourceStockDetailProperty, value); }
        }

        /// <summary>
        /// Read through OutSourceStockDetail and has no setter.
        /// </summary>
        [Label("委外发料单明细")]
        public static readonly Property<double> OutSourceItemBillDtlIdProperty = P<OutSourceStockPlan>.RegisterView(e => e.OutSourceItemBillDtlId, p => p.OutSourceStockDetail.OutSourceItemBillDtlId);
        public double OutSourceItemBillDtlId
        {
            get { return GetProperty(OutSourceItemBillDtlIdProperty); }
        }

        /// <summary>
        /// Taken from the stock bill rather than the detail, so it follows OutSourceStockId, while
        /// the detail id above follows OutSourceStockDetailId.
        /// </summary>
        [Label("委外发料单")]
        public static readonly Property<double> OutSourceItemBillIdProperty = P<OutSourceStockPlan>.RegisterView(e => e.OutSourceItemBillId, p => p.OutSourceStock.OutSourceItemBillId);
        public double OutSourceItemBillId
        {
            get { return GetProperty(OutSourceItemBillIdProperty); }
        }

        /// <summary>
        /// Two hops: the stock bill, then its issue bill's No.
        /// </summary>
        [Label("委外发料单号")]
        public static readonly Property<string> OutSourceItemBillNoProperty = P<OutSourceStockPlan>.RegisterView(e => e.OutSourceItemBillNo, p => p.OutSourceStock.OutSourceItemBill.No);
        public string OutSourceItemBillNo
        {
            get { return GetProperty(OutSourceItemBillNoProperty); }
        }

        /// <summary>
        /// A Normal reference to the stock bill itself; the view properties above read through it.
        /// </summary>
        [Label("委外备料单")]
        public static readonly IRefIdProperty OutSourceStockIdProperty = P<OutSourceStockPlan>.RegisterRefId(e => e.OutSourceStockId, ReferenceType.Normal);
        public double OutSourceStockId
        {
            get { return (double)this.GetRefId(OutSourceStockIdProperty); }
            set { this.SetRefId(OutSourceStockIdProperty, value); }
        }
        public static readonly RefEntityProperty<OutSourceStock> OutSourceStockProperty = P<OutSourceStockPlan>.RegisterRef(e => e.OutSourceStock, OutSourceStockIdProperty);
        public OutSourceStock OutSourceStock
        {
            get { return this.GetRefEntity(OutSourceStockProperty); }
            set { this.SetRefEntity(OutSourceStockProperty, value); }
        }
    }
}
