/*
 * Models one demand line of an outsourced stock-preparation order as a child entity under
 * OutSourceStock. Each reference pairs an id property with an entity property: the parent, a BOM
 * detail line, the item, an employee, an ERP sub-warehouse and an issuing warehouse. Stored
 * quantities track planned, shipped, received, returned and cancelled amounts. View properties
 * read values through those references, such as the item's code or the parent's number, and have
 * no storage of their own. UnFinishQty is computed on read from Qty, ReceiveQty and CancelQty.
 */
using CYVIVO;
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Items;
using CYVIVO.LES.StockOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.OutSourceStocks
{
    /// <summary>
    /// ChildEntity together with the Parent reference below ties each row to one owning
    /// OutSourceStock.
    /// </summary>
    [Serializable]
    [Label("物料需求明细"), ChildEntity]
    public class OutSourceStockDetail : DataEntity
    {

        /// <summary>
        /// ReferenceType.Parent marks OutSourceStock as the owner. The id is a double, and the
        /// getter unboxes it as a non-nullable double.
        /// </summary>
        [Label("委外备料单")]
        public static readonly IRefIdProperty OutSourceStockIdProperty = P<OutSourceStockDetail>.RegisterRefId(e => e.OutSourceStockId, ReferenceType.Parent);
        public static readonly RefEntityProperty<OutSourceStock> OutSourceStockProperty = P<OutSourceStockDetail>.RegisterRef(e => e.OutSourceStock, OutSourceStockIdProperty);
        public double OutSourceStockId
        {
            get { return (double)this.GetRefId(OutSourceStockIdProperty); }
            set { this.SetRefId(OutSourceStockIdProperty, value); }
        }
        public OutSourceStock OutSourceStock
        {
            get { return this.GetRefEntity(OutSourceStockProperty); }
            set { this.SetRefEntity(OutSourceStockProperty, value); }
        }

        /// <summary>
        /// An ordinary reference to the outsourced BOM detail line. ErpKey below is read through it
        /// from SourceKey.
        /// </summary>
        [Label("委外用料清单BOM")]
        public static readonly IRefIdProperty OutSourceItemBillDtlIdProperty = P<OutSourceStockDetail>.RegisterRefId(e => e.OutSourceItemBillDtlId, ReferenceType.Ordinary);
        public static readonly RefEntityProperty<OutSourceItemBillDtl> OutSourceItemBillDtlProperty = P<OutSourceStockDetail>.RegisterRef(e => e.OutSourceItemBillDtl, OutSourceItemBillDtlIdProperty);
        public double OutSourceItemBillDtlId
        {
            get { return (double)this.GetRefId(OutSourceItemBillDtlIdProperty); }
            set { this.SetRefId(OutSourceItemBillDtlIdProperty, value); }
        }
        public OutSourceItemBillDtl OutSourceItemBillDtl
        {
            get { return this.GetRefEntity(OutSourceItemBillDtlProperty); }
            set { this.SetRefEntity(OutSourceItemBillDtlProperty, value); }
        }

        /// <summary>
        /// LineNo is a string. OutSourceStockDetailConfig rejects two rows with the same LineNo
        /// under the same parent.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<OutSourceStockDetail>.Register(e => e.LineNo);
        public string LineNo
        {
            get { return this.GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// Required and at least 0. This is the base amount that UnFinishQty subtracts from.
        /// </summary>
        [Label("本次备料量")]
        [Required]
        [MinValue(0)]
        public static readonly Property<decimal> QtyProperty = P<OutSourceStockDetail>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        [Label("需求时间")]
        [Required]
        public static readonly Property<DateTime> DemandTimeProperty = P<OutSourceStockDetail>.Register(e => e.DemandTime);
        public DateTime DemandTime
        {
            get { return this.GetProperty(DemandTimeProperty); }
            set { this.SetProperty(DemandTimeProperty, value); }
        }

        /// <summary>
        /// ShipQty is stored only. It does not enter GetUnFinishQty.
        /// </summary>
        [Label("已发运数量")]
        public static readonly Property<decimal> ShipQtyProperty = P<OutSourceStockDetail>.Register(e => e.ShipQty);
        public decimal ShipQty
        {
            get { return this.GetProperty(ShipQtyProperty); }
            set { this.SetProperty(ShipQtyProperty, value); }
        }

        /// <summary>
        /// ReceiveQty is one of the two amounts subtracted from Qty in GetUnFinishQty.
        /// </summary>
        [Label("已接收数量")]
        public static readonly Property<decimal> ReceiveQtyProperty = P<OutSourceStockDetail>.Register(e => e.ReceiveQty);
        public decimal ReceiveQty
        {
            get { return this.GetProperty(ReceiveQtyProperty); }
            set { this.SetProperty(ReceiveQtyProperty, value); }
        }

        /// <summary>
        /// ReturnQty is stored only. It does not enter GetUnFinishQty.
        /// </summary>
        [Label("退料数量")]
        public static readonly Property<decimal> ReturnQtyProperty = P<OutSourceStockDetail>.Register(e => e.ReturnQty);
        public decimal ReturnQty
        {
            get { return this.GetProperty(ReturnQtyProperty); }
            set { this.SetProperty(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// CancelQty is the other amount subtracted from Qty in GetUnFinishQty.
        /// </summary>
        [Label("取消数量")]
        public static readonly Property<decimal> CancelQtyProperty = P<OutSourceStockDetail>.Register(e => e.CancelQty);
        public decimal CancelQty
        {
            get { return this.GetProperty(CancelQtyProperty); }
            set { this.SetProperty(CancelQtyProperty, value); }
        }

        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<OutSourceStockDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Ordinary);
        public static readonly RefEntityProperty<Item> ItemProperty = P<OutSourceStockDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public double ItemId
        {
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Non-nullable, so every row always carries a StockState value.
        /// </summary>
        [Label("备料状态")]
        public static readonly Property<StockState> StockStateProperty = P<OutSourceStockDetail>.Register(e => e.StockState);
        public StockState StockState
        {
            get { return this.GetProperty(StockStateProperty); }
            set { this.SetProperty(StockStateProperty, value); }
        }


        [Label("是否启用手工物料接收")]
        public static readonly Property<bool> IsManualRecProperty = P<OutSourceStockDetail>.Register(e => e.IsManualRec);
        public bool IsManualRec
        {
            get { return this.GetProperty(IsManualRecProperty); }
            set { this.SetProperty(IsManualRecProperty, value); }
        }

        [Label("工单总需求")]
        public static readonly Property<decimal> WoTotalQtyProperty = P<OutSourceStockDetail>.Register(e => e.WoTotalQty);
        public decimal WoTotalQty
        {
            get { return this.GetProperty(WoTotalQtyProperty); }
            set { this.SetProperty(WoTotalQtyProperty, value); }
        }

        /// <summary>
        /// Registered without a ReferenceType argument and read through the nullable-id accessors.
        /// ItemManagerName below reads the item's own manager, not this reference, so the two can
        /// show different people.
        /// </summary>
        [Label("物料负责人")]
        public static readonly IRefIdProperty ItemManagerIdProperty = P<OutSourceStockDetail>.RegisterRefId(e => e.ItemManagerId);
        public static readonly RefEntityProperty<Employee> ItemManagerProperty = P<OutSourceStockDetail>.RegisterRef(e => e.ItemManager, ItemManagerIdProperty);
        public double? ItemManagerId
        {
            get { return (double?)this.GetRefNullableId(ItemManagerIdProperty); }
            set { this.SetRefNullableId(ItemManagerIdProperty, value); }
        }
        public Employee ItemManager
        {
            get { return this.GetRefEntity(ItemManagerProperty); }
            set { this.SetRefEntity(ItemManagerProperty, value); }
        }

        /// <summary>
        /// Nullable ERP sub-warehouse reference, read and written through the nullable-id
        /// accessors.
        /// </summary>
        [Label("Erp子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<OutSourceStockDetail>.RegisterRefId(e => e.ErpWarehouseId, ReferenceType.Ordinary);
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<OutSourceStockDetail>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        public double? ErpWarehouseId
        {
            get { return (double?)this.GetRefNullableId(ErpWarehouseIdProperty); }
            set { this.SetRefNullableId(ErpWarehouseIdProperty, value); }
        }
        public ErpWarehouse ErpWarehouse
        {
            get { return this.GetRefEntity(ErpWarehouseProperty); }
            set { this.SetRefEntity(ErpWarehouseProperty, value); }
        }

        [Label("发料仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<OutSourceStockDetail>.RegisterRefId(e => e.WarehouseId);
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<OutSourceStockDetail>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public double? WarehouseId
        {
            get { return (double?)this.GetRefId(WarehouseIdProperty); }
            set { this.SetRefId(WarehouseIdProperty, value); }
        }
        public Warehouse Warehouse
        {
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// Nullable, so a row can have no issue type.
        /// </summary>
        [Label("发料类型")]
        public static readonly Property<FIssueTypeEnum?> FIssueTypeEnumProperty = P<OutSourceStockDetail>.Register(e => e.FIssueTypeEnum);
        public FIssueTypeEnum? FIssueTypeEnum
        {
            get { return this.GetProperty(FIssueTypeEnumProperty); }
            set { this.SetProperty(FIssueTypeEnumProperty, value); }
        }

        /// <summary>
        /// The view properties from here on take their values through reference paths. ItemCode
        /// reads Item.Code, and most of them expose only a getter.
        /// </summary>
        [Label("物料编号")]
        public static readonly Property<string> ItemCodeProperty = P<OutSourceStockDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get => this.GetProperty(ItemCodeProperty);
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<OutSourceStockDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get => this.GetProperty(ItemNameProperty);
        }

        [Label("物料规格")]
        public static readonly Property<string> SpecificationModelProperty = P<OutSourceStockDetail>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        public string SpecificationModel
        {
            get => this.GetProperty(SpecificationModelProperty);
        }

        /// <summary>
        /// This path goes two references deep: Item, then Unit, then Name.
        /// </summary>
        [Label("物料单位")]
        public static readonly Property<string> ItemUnitProperty = P<OutSourceStockDetail>.RegisterView(e => e.ItemUnit, p => p.Item.Unit.Name);
        public string ItemUnit
        {
            get => this.GetProperty(ItemUnitProperty);
        }

        /// <summary>
        /// Reads BillSource from the parent order, so every row under one parent shows the same
        /// source.
        /// </summary>
        [Label("单据来源")]
        public static readonly Property<BillSource> BillSourceProperty = P<OutSourceStockDetail>.RegisterView(e => e.BillSource, p => p.OutSourceStock.BillSource);
        public BillSource BillSource
        {
            get => this.GetProperty(BillSourceProperty);
        }

        /// <summary>
        /// Reads the parent's No. Unlike the other view properties it also has a setter that writes
        /// through SetProperty.
        /// </summary>
        [Label("备料单号")]
        public static readonly Property<string> StockOrderNoProperty = P<OutSourceStockDetail>.RegisterView(e => e.StockOrderNo, p => p.OutSourceStock.No);
        public string StockOrderNo
        {
            get => this.GetProperty(StockOrderNoProperty);
            set { this.SetProperty(StockOrderNoProperty, value); }
        }

        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<OutSourceStockDetail>.RegisterView(e => e.ItemManagerName, p => p.Item.ItemManager.Name);
        public string ItemManagerName
        {
            get => this.GetProperty(ItemManagerNameProperty);
        }

        /// <summary>
        /// Reads SourceKey from the referenced BOM detail line.
        /// </summary>
        [Label("ErpKey")]
        public static readonly Property<string> ErpKeyProperty = P<OutSourceStockDetail>.RegisterView(e => e.ErpKey, p => p.OutSourceItemBillDtl.SourceKey);
        public string ErpKey
        {
            get => this.GetProperty(ErpKeyProperty);
        }

        /// <summary>
        /// Read-only computed property. Each read calls GetUnFinishQty on this entity.
        /// </summary>
        [Label("未完成数量")]
        public static readonly Property<decimal> UnFinishQtyProperty = P<OutSourceStockDetail>.RegisterReadOnly(e => e.UnFinishQty, e => e.GetUnFinishQty());
        public decimal UnFinishQty
        {
            get => this.GetProperty(UnFinishQtyProperty);
        }
        /// <summary>
        /// Subtracts received and cancelled amounts from Qty and clamps the result at zero. For
        /// example, Qty 100, ReceiveQty 30 and CancelQty 20 give 50. Qty 100, ReceiveQty 90 and
        /// CancelQty 20 give -10, which becomes 0.
        /// </summary>
        private decimal GetUnFinishQty()
        {
            var res = Qty - ReceiveQty - CancelQty;
            return res > 0 ? res : 0;
        }
        
    }
}
