/*
 * Holds the filter fields of the shipping notice plan list and turns them into one query over
 * ShippingNoticePlan in Fetch. Each field is a registered managed property. Fetch starts from
 * notice plans only and adds a condition for each field that has a value, so unset fields do not
 * narrow the result. Item code, item name and the virtual-item switch are served through a join to
 * Item, with virtual codes read from a catalog. Sorting and paging come from the base criteria's
 * OrderInfoList and PagingInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Catalogs;
using CYVIVO.Core.Enums;
using CYVIVO.Items;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses.Enums;

namespace CYVIVO.ShipPlan
{
    /// <summary>
    /// 发货通知计划查询条件
    /// </summary>
    [Serializable, QueryEntity]
    public class ShippingNoticePlanCriteria : CYVIVO.Domain.Criteria
    {
        /// <summary>
        /// The delivery-date range starts as an empty DateRange, so it is non-null unless a caller
        /// sets it to null; Fetch still checks for both cases.
        /// </summary>
        public ShippingNoticePlanCriteria()
        {
            this.DeliveryDate = new DateRange();
        }

        /// <summary>
        /// Matched as a substring of the plan number, not as an exact value.
        /// </summary>
        [Label("计划单号")]
        public static readonly Property<string> NoProperty = P<ShippingNoticePlanCriteria>.Register(e => e.No);
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// A single exact state; when States is also set, both conditions must hold.
        /// </summary>
        [Label("状态")]
        public static readonly Property<DeliveryState?> StateProperty = P<ShippingNoticePlanCriteria>.Register(e => e.State);
        public DeliveryState? State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// Each entry must be the numeric value of a DeliveryState as text, e.g. "2"; Fetch
        /// converts the entries with Convert.ToInt32.
        /// </summary>
        [Label("状态(多选)")]
        public static readonly Property<List<string>> StatesProperty = P<ShippingNoticePlanCriteria>.Register(e => e.States);
        public List<string> States
        {
            get { return this.GetProperty(StatesProperty); }
            set { this.SetProperty(StatesProperty, value); }
        }

        [Label("单据类型")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<ShippingNoticePlanCriteria>.Register(e => e.OrderType);
        public OrderType? OrderType
        {
            get { return this.GetProperty(OrderTypeProperty); }
            set { this.SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// Compared by equality, unlike the partial matches on numbers and names.
        /// </summary>
        [Label("销售部门")]
        public static readonly Property<string> SalesDepartmentProperty = P<ShippingNoticePlanCriteria>.Register(e => e.SalesDepartment);
        public string SalesDepartment
        {
            get { return this.GetProperty(SalesDepartmentProperty); }
            set { this.SetProperty(SalesDepartmentProperty, value); }
        }

        /// <summary>
        /// Substring match against the plan's SaleOrderNo.
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> SaleOrderNoProperty = P<ShippingNoticePlanCriteria>.Register(e => e.SaleOrderNo);
        public string SaleOrderNo
        {
            get { return this.GetProperty(SaleOrderNoProperty); }
            set { this.SetProperty(SaleOrderNoProperty, value); }
        }

        /// <summary>
        /// This id filter and the customer, supplier and warehouse ids below match exactly, and
        /// each applies only when it has a value.
        /// </summary>
        [Label("企业")]
        public static readonly Property<double?> EnterpriseIdProperty = P<ShippingNoticePlanCriteria>.Register(e => e.EnterpriseId);
        public double? EnterpriseId
        {
            get { return this.GetProperty(EnterpriseIdProperty); }
            set { this.SetProperty(EnterpriseIdProperty, value); }
        }

        [Label("客户")]
        public static readonly Property<double?> CustomerIdProperty = P<ShippingNoticePlanCriteria>.Register(e => e.CustomerId);
        public double? CustomerId
        {
            get { return this.GetProperty(CustomerIdProperty); }
            set { this.SetProperty(CustomerIdProperty, value); }
        }

        [Label("供应商")]
        public static readonly Property<double?> SupplierIdProperty = P<ShippingNoticePlanCriteria>.Register(e => e.SupplierId);
        public double? SupplierId
        {
            get { return this.GetProperty(SupplierIdProperty); }
            set { this.SetProperty(SupplierIdProperty, value); }
        }

        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<ShippingNoticePlanCriteria>.Register(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return this.GetProperty(WarehouseIdProperty); }
            set { this.SetProperty(WarehouseIdProperty, value); }
        }

        [Label("目标仓库")]
        public static readonly Property<double?> TargetWarehouseIdProperty = P<ShippingNoticePlanCriteria>.Register(e => e.TargetWarehouseId);
        public double? TargetWarehouseId
        {
            get { return this.GetProperty(TargetWarehouseIdProperty); }
            set { this.SetProperty(TargetWarehouseIdProperty, value); }
        }

        [Label("ERP仓库")]
        public static readonly Property<double?> ErpWarehouseIdProperty = P<ShippingNoticePlanCriteria>.Register(e => e.ErpWarehouseId);
        public double? ErpWarehouseId
        {
            get { return this.GetProperty(ErpWarehouseIdProperty); }
            set { this.SetProperty(ErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// Code and name are matched on the joined Item, not on the plan itself.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ShippingNoticePlanCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ShippingNoticePlanCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        [Label("物控员")]
        public static readonly Property<string> ItemManagerNameProperty = P<ShippingNoticePlanCriteria>.Register(e => e.ItemManagerName);
        public string ItemManagerName
        {
            get { return this.GetProperty(ItemManagerNameProperty); }
            set { this.SetProperty(ItemManagerNameProperty, value); }
        }

        /// <summary>
        /// Matched as a substring against the number of the plan's related WorkOrder.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkNoProperty = P<ShippingNoticePlanCriteria>.Register(e => e.WorkNo);
        public string WorkNo
        {
            get { return this.GetProperty(WorkNoProperty); }
            set { this.SetProperty(WorkNoProperty, value); }
        }

        [Label("齐套情况")]
        public static readonly Property<KittingType?> KittingTypeProperty = P<ShippingNoticePlanCriteria>.Register(e => e.KittingType);
        public KittingType? KittingType
        {
            get { return this.GetProperty(KittingTypeProperty); }
            set { this.SetProperty(KittingTypeProperty, value); }
        }

        /// <summary>
        /// Both bounds are inclusive and each is optional, so a range with only BeginValue means on
        /// or after that date.
        /// </summary>
        [Label("发货日期")]
        public static readonly Property<DateRange> DeliveryDateProperty = P<ShippingNoticePlanCriteria>.Register(e => e.DeliveryDate);
        public DateRange DeliveryDate
        {
            get { return this.GetProperty(DeliveryDateProperty); }
            set { this.SetProperty(DeliveryDateProperty, value); }
        }

        /// <summary>
        /// When true, plans in Cancel or Finished are excluded.
        /// </summary>
        [Label("过滤已完成和取消")]
        public static readonly Property<bool> IsFilterProperty = P<ShippingNoticePlanCriteria>.Register(e => e.IsFilter);
        public bool IsFilter
        {
            get { return this.GetProperty(IsFilterProperty); }
            set { this.SetProperty(IsFilterProperty, value); }
        }

        /// <summary>
        /// When true, items whose code is in the VIRTUAL_ITEM catalog are excluded, which also
        /// forces the Item join.
        /// </summary>
        [Label("过滤虚拟物料")]
        public static readonly Property<bool> IsFilterVirtualProperty = P<ShippingNoticePlanCriteria>.Register(e => e.IsFilterVirtual);
        public bool IsFilterVirtual
        {
            get { return this.GetProperty(IsFilterVirtualProperty); }
            set { this.SetProperty(IsFilterVirtualProperty, value); }
        }

        /// <summary>
        /// 按条件查询发货通知计划（分页、排序取自条件）
        /// </summary>
        protected override EntityList Fetch()
        {
            // Only notice plans are ever returned, whatever other criteria are set.
            var query = RF.Query<ShippingNoticePlan>().Where(p => p.IsNoticePlan);
            if (this.ErpWarehouseId.HasValue) query.Where(p => p.ErpWarehouseId == this.ErpWarehouseId);
            if (this.SalesDepartment.IsNotEmpty()) query.Where(p => p.SalesDepartment == this.SalesDepartment);
            if (this.No.IsNotEmpty()) query.Where(p => p.No.Contains(this.No));
            if (this.State.HasValue) query.Where(p => p.State == this.State.Value);
            // Several states can be chosen; a plan matches when its state, cast to int, is in the
            // list.
            if (this.States?.Count > 0)
            {
                // A non-numeric entry makes Convert.ToInt32 throw FormatException; a null entry
                // converts to 0.
                var states = this.States.Select(s => Convert.ToInt32(s)).ToList();
                query.Where(p => states.Contains((int)p.State));
            }
            if (this.OrderType.HasValue) query.Where(p => p.OrderType == this.OrderType.Value);
            if (this.EnterpriseId.HasValue) query.Where(p => p.EnterpriseId == this.EnterpriseId.Value);
            if (this.CustomerId.HasValue) query.Where(p => p.CustomerId == this.CustomerId.Value);
            if (this.SupplierId.HasValue) query.Where(p => p.SupplierId == this.SupplierId.Value);
            // The Item join is added only when one of the three item filters needs it.
            if (this.ItemCode.IsNotEmpty() || this.ItemName.IsNotEmpty() || this.IsFilterVirtual)
            {
                // 过滤虚拟物料：物料编码在 VIRTUAL_ITEM 目录中的不显示
                var codes = this.IsFilterVirtual
                    ? AppRuntime.Service.Resolve<CatalogController>().GetCatalogList("VIRTUAL_ITEM").Select(t => t.Code).ToList()
                    : new List<string>();
                // WhereIf adds each item condition only when its flag holds. An empty VIRTUAL_ITEM
                // catalog leaves codes empty, so nothing is excluded.
                query.Join<Item>((x, y) => y.Id == x.ItemId)
                    .WhereIf<Item>(this.ItemCode.IsNotEmpty(), (x, y) => y.Code.Contains(this.ItemCode))
                    .WhereIf<Item>(this.ItemName.IsNotEmpty(), (x, y) => y.Name.Contains(this.ItemName))
                    .WhereIf<Item>(this.IsFilterVirtual, (x, y) => !codes.Contains(y.Code));
            }
            // DeliveryDate may be null if a caller replaced it, hence the null-conditional checks.
            if (this.DeliveryDate?.BeginValue != null) query.Where(p => p.DeliveryDate >= this.DeliveryDate.BeginValue.Value);
            if (this.DeliveryDate?.EndValue != null) query.Where(p => p.DeliveryDate <= this.DeliveryDate.EndValue.Value);
            if (this.IsFilter) query.Where(p => p.State != DeliveryState.Cancel && p.State != DeliveryState.Finished);
            if (this.WorkNo.IsNotEmpty()) query.Where(p => p.WorkOrder.No.Contains(this.WorkNo));
            if (this.WarehouseId.HasValue) query.Where(p => p.WarehouseId == this.WarehouseId.Value);
            if (this.TargetWarehouseId.HasValue) query.Where(p => p.TargetWarehouseId == this.TargetWarehouseId.Value);
            if (this.ItemManagerName.IsNotEmpty()) query.Where(p => p.ItemManagerName.Contains(this.ItemManagerName));
            if (this.KittingType.HasValue) query.Where(p => p.KittingType == this.KittingType.Value);
            if (this.SaleOrderNo.IsNotEmpty()) query.Where(p => p.SaleOrderNo.Contains(this.SaleOrderNo));
            // Order comes from OrderInfoList on the base criteria, before paging is applied.
            query.OrderBy(this.OrderInfoList);
            // PagingInfo limits the rows returned, and view properties are loaded eagerly with
            // them.
            return query.ToList(this.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
