/*
 * Holds the filter values for a search over out-source stock preparation plans. The class has no
 * query logic of its own, so whatever reads it decides how each value is applied. Every value is a
 * registered managed property: the static field registers it with its display label, and the
 * instance property reads and writes through GetProperty and SetProperty on that field. Strings,
 * nullable value types and the date range can be left null, so an unset filter can be told apart
 * from any real value.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses.Enums;

namespace CYVIVO.MES.OutSourceStockPlans
{
    /// <summary>
    /// 委外备料计划查询
    /// </summary>
    [QueryEntity]
    [Label("委外备料计划查询")]
    [Serializable]
    public class OutSourceStockPlanCriteria : Criteria
    {
        /// <summary>
        /// The field is the key that GetProperty and SetProperty use, so the getter and setter must
        /// keep passing this same field or the value is stored under another property.
        /// </summary>
        [Label("计划单号")]
        public static readonly Property<string> NoProperty = P<OutSourceStockPlanCriteria>.Register(e => e.No);
        public string No { get { return this.GetProperty(NoProperty); } set { this.SetProperty(NoProperty, value); } }

        /// <summary>
        /// Nullable enum: null leaves the state open, while every defined DeliveryState value,
        /// including the one numbered zero, is a real selection.
        /// </summary>
        [Label("状态")]
        public static readonly Property<DeliveryState?> StateProperty = P<OutSourceStockPlanCriteria>.Register(e => e.State);
        public DeliveryState? State { get { return this.GetProperty(StateProperty); } set { this.SetProperty(StateProperty, value); } }

        /// <summary>
        /// Same nullable pattern as State: null means no bill type chosen.
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<OutSourceStockPlanCriteria>.Register(e => e.OrderType);
        public OrderType? OrderType { get { return this.GetProperty(OrderTypeProperty); } set { this.SetProperty(OrderTypeProperty, value); } }

        /// <summary>
        /// The supplier id is a nullable double, the same numeric type the warehouse ids below use,
        /// and null means no supplier chosen.
        /// </summary>
        [Label("供应商")]
        public static readonly Property<double?> SupplierIdProperty = P<OutSourceStockPlanCriteria>.Register(e => e.SupplierId);
        public double? SupplierId { get { return this.GetProperty(SupplierIdProperty); } set { this.SetProperty(SupplierIdProperty, value); } }

        /// <summary>
        /// Item code and item name are separate free-text values, so either can be set without the
        /// other.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<OutSourceStockPlanCriteria>.Register(e => e.ItemCode);
        public string ItemCode { get { return this.GetProperty(ItemCodeProperty); } set { this.SetProperty(ItemCodeProperty, value); } }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<OutSourceStockPlanCriteria>.Register(e => e.ItemName);
        public string ItemName { get { return this.GetProperty(ItemNameProperty); } set { this.SetProperty(ItemNameProperty, value); } }

        /// <summary>
        /// DateRange is a reference type, so the whole range can be null as well as carrying its
        /// own bounds.
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateRange> DeliveryDateProperty = P<OutSourceStockPlanCriteria>.Register(e => e.DeliveryDate);
        public DateRange DeliveryDate { get { return this.GetProperty(DeliveryDateProperty); } set { this.SetProperty(DeliveryDateProperty, value); } }

        /// <summary>
        /// Plain bool, not nullable: only true or false, with no separate "not chosen" state like
        /// the other filters have.
        /// </summary>
        [Label("过滤已关闭/已取消")]
        public static readonly Property<bool> IsFilterProperty = P<OutSourceStockPlanCriteria>.Register(e => e.IsFilter);
        public bool IsFilter { get { return this.GetProperty(IsFilterProperty); } set { this.SetProperty(IsFilterProperty, value); } }

        [Label("委外发料单号")]
        public static readonly Property<string> ItemBillNoProperty = P<OutSourceStockPlanCriteria>.Register(e => e.ItemBillNo);
        public string ItemBillNo { get { return this.GetProperty(ItemBillNoProperty); } set { this.SetProperty(ItemBillNoProperty, value); } }

        [Label("物控员")]
        public static readonly Property<string> ItemManagerNameProperty = P<OutSourceStockPlanCriteria>.Register(e => e.ItemManagerName);
        public string ItemManagerName { get { return this.GetProperty(ItemManagerNameProperty); } set { this.SetProperty(ItemManagerNameProperty, value); } }

        /// <summary>
        /// The source and target warehouses are two independent nullable ids, and either can be set
        /// alone.
        /// </summary>
        [Label("发货仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<OutSourceStockPlanCriteria>.Register(e => e.WarehouseId);
        public double? WarehouseId { get { return this.GetProperty(WarehouseIdProperty); } set { this.SetProperty(WarehouseIdProperty, value); } }

        [Label("目标仓库")]
        public static readonly Property<double?> TargetWarehouseIdProperty = P<OutSourceStockPlanCriteria>.Register(e => e.TargetWarehouseId);
        public double? TargetWarehouseId { get { return this.GetProperty(TargetWarehouseIdProperty); } set { this.SetProperty(TargetWarehouseIdProperty, value); } }

        /// <summary>
        /// Nullable, like the other enum filters, so null leaves the kitting type unrestricted.
        /// </summary>
        [Label("齐套类型")]
        public static readonly Property<KittingType?> KittingTypeProperty = P<OutSourceStockPlanCriteria>.Register(e => e.KittingType);
        public KittingType? KittingType { get { return this.GetProperty(KittingTypeProperty); } set { this.SetProperty(KittingTypeProperty, value); } }

        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<OutSourceStockPlanCriteria>.Register(e => e.BillNo);
        public string BillNo { get { return this.GetProperty(BillNoProperty); } set { this.SetProperty(BillNoProperty, value); } }

        /// <summary>
        /// The line number is stored as a string, so it is kept as text rather than as a number.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<OutSourceStockPlanCriteria>.Register(e => e.LineNo);
        public string LineNo { get { return this.GetProperty(LineNoProperty); } set { this.SetProperty(LineNoProperty, value); } }

        /// <summary>
        /// The purchase order number is free text, independent of BillNo and No.
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> PoNoProperty = P<OutSourceStockPlanCriteria>.Register(e => e.PoNo);
        public string PoNo { get { return this.GetProperty(PoNoProperty); } set { this.SetProperty(PoNoProperty, value); } }
    }
}
