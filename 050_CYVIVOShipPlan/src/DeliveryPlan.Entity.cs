/*
 * Defines the delivery plan row entity and its table mapping. DeliveryPlan declares each field as
 * a static registered Property paired with an instance wrapper that reads and writes through
 * GetProperty and SetProperty, so values live in the entity's property store rather than in
 * backing fields. The customer, item, warehouse and work order are reference pairs: an id property
 * plus an entity property bound to it. ItemCode is a view read through Item.Code.
 * DeliveryPlanConfig maps every property to DELIVERY_PLAN, sets the length of two text columns,
 * leaves ImmediateInventory out of the table and enables phantoms.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Enums;
using WorkOrder = CYVIVO.Core.WorkOrders.WorkOrder;

namespace CYVIVO.ShipPlan
{
    /// <summary>
    /// 发货计划（发货通知计划等计划行的公共部分，表 DELIVERY_PLAN）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("发货计划")]
    public class DeliveryPlan : DataEntity
    {
        #region Properties

        /// <summary>
        /// Every field below follows the same pattern: a static descriptor registered from a lambda
        /// that names the member, plus a wrapper property that goes through that descriptor. A new
        /// field needs both parts. DeliveryPlanConfig declares no duplicate rule, so the
        /// configuration does not check whether a plan number and line number pair is unique.
        /// </summary>
        [Label("计划单号")]
        public static readonly Property<string> NoProperty = P<DeliveryPlan>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// The line number is an int, while SaleOrderLineNo and OrderLineNo are strings. The plan's
        /// own line number therefore sorts numerically (2 before 10), but the source line numbers
        /// compare as text ("10" before "2").
        /// </summary>
        [Label("行号")]
        public static readonly Property<int> LineNoProperty = P<DeliveryPlan>.Register(e => e.LineNo);
        public int LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// The state is a non-nullable DeliveryState, so every row holds some state value. Nothing
        /// in this class changes it, so state transitions happen outside the entity.
        /// </summary>
        [Label("状态")]
        public static readonly Property<DeliveryState> StateProperty = P<DeliveryPlan>.Register(e => e.State);
        public DeliveryState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// The order type is non-nullable here, while VirtualWhAsnCriteria declares OrderType? so
        /// that a filter can be left empty. A stored plan row always carries a document type.
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<DeliveryPlan>.Register(e => e.OrderType);
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// The source document number pairs with OrderLineNo further down. It is stored apart from
        /// SaleOrderNo and SaleOrderLineNo, so the source document and the sales order sit in
        /// separate columns.
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> OrderNoProperty = P<DeliveryPlan>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        [Label("销售订单号")]
        public static readonly Property<string> SaleOrderNoProperty = P<DeliveryPlan>.Register(e => e.SaleOrderNo);
        public string SaleOrderNo
        {
            get { return GetProperty(SaleOrderNoProperty); }
            set { SetProperty(SaleOrderNoProperty, value); }
        }

        [Label("销售订单行号")]
        public static readonly Property<string> SaleOrderLineNoProperty = P<DeliveryPlan>.Register(e => e.SaleOrderLineNo);
        public string SaleOrderLineNo
        {
            get { return GetProperty(SaleOrderLineNoProperty); }
            set { SetProperty(SaleOrderLineNoProperty, value); }
        }

        [Label("销售部门")]
        public static readonly Property<string> SalesDepartmentProperty = P<DeliveryPlan>.Register(e => e.SalesDepartment);
        public string SalesDepartment
        {
            get { return GetProperty(SalesDepartmentProperty); }
            set { SetProperty(SalesDepartmentProperty, value); }
        }

        /// <summary>
        /// The delivery date is nullable, so a row can be saved before it has a delivery date.
        /// </summary>
        [Label("发货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<DeliveryPlan>.Register(e => e.DeliveryDate);
        public DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }

        /// <summary>
        /// The quantity fields from here on are independent stored decimals, and nothing in this
        /// class derives one from another. Code that changes RequireQty, CreateQty, NoCreateQty or
        /// the cancel and delivered quantities must keep them consistent itself. Decimal keeps the
        /// sums exact: 0.1 plus 0.2 gives 0.3, with no binary rounding.
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> RequireQtyProperty = P<DeliveryPlan>.Register(e => e.RequireQty);
        public decimal RequireQty
        {
            get { return GetProperty(RequireQtyProperty); }
            set { SetProperty(RequireQtyProperty, value); }
        }

        [Label("本次生成数量")]
        public static readonly Property<decimal> CreateQtyProperty = P<DeliveryPlan>.Register(e => e.CreateQty);
        public decimal CreateQty
        {
            get { return GetProperty(CreateQtyProperty); }
            set { SetProperty(CreateQtyProperty, value); }
        }

        [Label("未生成数量")]
        public static readonly Property<decimal> NoCreateQtyProperty = P<DeliveryPlan>.Register(e => e.NoCreateQty);
        public decimal NoCreateQty
        {
            get { return GetProperty(NoCreateQtyProperty); }
            set { SetProperty(NoCreateQtyProperty, value); }
        }

        /// <summary>
        /// The row has three cancel quantities: CancelQty here, and CancelledQty and
        /// ActualCancelQty further down. Each has its own column and none is computed from the
        /// others, so keep them apart when reading or writing.
        /// </summary>
        [Label("取消数量")]
        public static readonly Property<decimal> CancelQtyProperty = P<DeliveryPlan>.Register(e => e.CancelQty);
        public decimal CancelQty
        {
            get { return GetProperty(CancelQtyProperty); }
            set { SetProperty(CancelQtyProperty, value); }
        }

        [Label("发货数量")]
        public static readonly Property<decimal> DeliveryQtyProperty = P<DeliveryPlan>.Register(e => e.DeliveryQty);
        public decimal DeliveryQty
        {
            get { return GetProperty(DeliveryQtyProperty); }
            set { SetProperty(DeliveryQtyProperty, value); }
        }

        [Label("出库数量")]
        public static readonly Property<decimal> ShipmentQtyProperty = P<DeliveryPlan>.Register(e => e.ShipmentQty);
        public decimal ShipmentQty
        {
            get { return GetProperty(ShipmentQtyProperty); }
            set { SetProperty(ShipmentQtyProperty, value); }
        }

        [Label("已取消数量")]
        public static readonly Property<decimal> CancelledQtyProperty = P<DeliveryPlan>.Register(e => e.CancelledQty);
        public decimal CancelledQty
        {
            get { return GetProperty(CancelledQtyProperty); }
            set { SetProperty(CancelledQtyProperty, value); }
        }

        /// <summary>
        /// DeliveryPlanConfig excludes this field from the table. A value set here is not saved and
        /// has to be filled in again each time rows are loaded.
        /// </summary>
        [Label("即时库存")]
        public static readonly Property<decimal> ImmediateInventoryProperty = P<DeliveryPlan>.Register(e => e.ImmediateInventory);
        public decimal ImmediateInventory
        {
            get { return GetProperty(ImmediateInventoryProperty); }
            set { SetProperty(ImmediateInventoryProperty, value); }
        }

        /// <summary>
        /// The gift flag is nullable, unlike IsNoticePlan below, so "not stated" is kept apart from
        /// false. Readers must handle null, for example by testing IsGift == true.
        /// </summary>
        [Label("是否赠品")]
        public static readonly Property<bool?> IsGiftProperty = P<DeliveryPlan>.Register(e => e.IsGift);
        public bool? IsGift
        {
            get { return GetProperty(IsGiftProperty); }
            set { SetProperty(IsGiftProperty, value); }
        }

        /// <summary>
        /// A plain bool, so every row is either a notice plan or not; it has no unset state.
        /// </summary>
        [Label("是否发货通知计划")]
        public static readonly Property<bool> IsNoticePlanProperty = P<DeliveryPlan>.Register(e => e.IsNoticePlan);
        public bool IsNoticePlan
        {
            get { return GetProperty(IsNoticePlanProperty); }
            set { SetProperty(IsNoticePlanProperty, value); }
        }

        /// <summary>
        /// The kitting and product types are nullable enums, so a row can carry neither.
        /// </summary>
        [Label("齐套情况")]
        public static readonly Property<KittingType?> KittingTypeProperty = P<DeliveryPlan>.Register(e => e.KittingType);
        public KittingType? KittingType
        {
            get { return GetProperty(KittingTypeProperty); }
            set { SetProperty(KittingTypeProperty, value); }
        }

        [Label("产品类型")]
        public static readonly Property<ProductType?> ProductTypeProperty = P<DeliveryPlan>.Register(e => e.ProductType);
        public ProductType? ProductType
        {
            get { return GetProperty(ProductTypeProperty); }
            set { SetProperty(ProductTypeProperty, value); }
        }

        /// <summary>
        /// The owner is held as a code string, not as a reference id, so there is no entity
        /// property to navigate to.
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<DeliveryPlan>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        /// <summary>
        /// DeliveryPlanConfig sets the column length to 480 characters for this field and to 2000
        /// for its name below. Text longer than that does not fit the column.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<DeliveryPlan>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<DeliveryPlan>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// This is one of three batch strings on the row, with ProductBatch and F_evtatro_PIHAO.
        /// Each is its own column and none is filled from another in this class.
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<DeliveryPlan>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<DeliveryPlan>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<DeliveryPlan>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<DeliveryPlan>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        [Label("物控员")]
        public static readonly Property<string> ItemManagerNameProperty = P<DeliveryPlan>.Register(e => e.ItemManagerName);
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
            set { SetProperty(ItemManagerNameProperty, value); }
        }

        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<DeliveryPlan>.Register(e => e.WorkOrderNo);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }

        /// <summary>
        /// The enterprise, supplier, resource, transaction, target warehouse and ERP warehouse are
        /// bare nullable ids with no RegisterRefId or entity property, unlike the References
        /// region. They cannot be navigated from the row to an entity.
        /// </summary>
        [Label("企业")]
        public static readonly Property<double?> EnterpriseIdProperty = P<DeliveryPlan>.Register(e => e.EnterpriseId);
        public double? EnterpriseId
        {
            get { return GetProperty(EnterpriseIdProperty); }
            set { SetProperty(EnterpriseIdProperty, value); }
        }

        [Label("供应商")]
        public static readonly Property<double?> SupplierIdProperty = P<DeliveryPlan>.Register(e => e.SupplierId);
        public double? SupplierId
        {
            get { return GetProperty(SupplierIdProperty); }
            set { SetProperty(SupplierIdProperty, value); }
        }

        [Label("资源")]
        public static readonly Property<double?> ResourceIdProperty = P<DeliveryPlan>.Register(e => e.ResourceId);
        public double? ResourceId
        {
            get { return GetProperty(ResourceIdProperty); }
            set { SetProperty(ResourceIdProperty, value); }
        }

        [Label("单据小类")]
        public static readonly Property<double?> TransactionIdProperty = P<DeliveryPlan>.Register(e => e.TransactionId);
        public double? TransactionId
        {
            get { return GetProperty(TransactionIdProperty); }
            set { SetProperty(TransactionIdProperty, value); }
        }

        [Label("目标仓库")]
        public static readonly Property<double?> TargetWarehouseIdProperty = P<DeliveryPlan>.Register(e => e.TargetWarehouseId);
        public double? TargetWarehouseId
        {
            get { return GetProperty(TargetWarehouseIdProperty); }
            set { SetProperty(TargetWarehouseIdProperty, value); }
        }

        /// <summary>
        /// This id is separate from TargetWarehouseId above and from the WarehouseId reference
        /// below. The three are distinct columns, so filling one does not fill the others.
        /// </summary>
        [Label("ERP仓库")]
        public static readonly Property<double?> ErpWarehouseIdProperty = P<DeliveryPlan>.Register(e => e.ErpWarehouseId);
        public double? ErpWarehouseId
        {
            get { return GetProperty(ErpWarehouseIdProperty); }
            set { SetProperty(ErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// The province, city, district, consignee and phone are plain strings stored on the row
        /// itself. Nothing here links them to the Customer reference.
        /// </summary>
        [Label("省")]
        public static readonly Property<string> ProvinceProperty = P<DeliveryPlan>.Register(e => e.Province);
        public string Province
        {
            get { return GetProperty(ProvinceProperty); }
            set { SetProperty(ProvinceProperty, value); }
        }

        [Label("市")]
        public static readonly Property<string> MunicipalityProperty = P<DeliveryPlan>.Register(e => e.Municipality);
        public string Municipality
        {
            get { return GetProperty(MunicipalityProperty); }
            set { SetProperty(MunicipalityProperty, value); }
        }

        [Label("区")]
        public static readonly Property<string> DistrictProperty = P<DeliveryPlan>.Register(e => e.District);
        public string District
        {
            get { return GetProperty(DistrictProperty); }
            set { SetProperty(DistrictProperty, value); }
        }

        [Label("收货人")]
        public static readonly Property<string> ConsigneeProperty = P<DeliveryPlan>.Register(e => e.Consignee);
        public string Consignee
        {
            get { return GetProperty(ConsigneeProperty); }
            set { SetProperty(ConsigneeProperty, value); }
        }

        [Label("收货人电话")]
        public static readonly Property<string> ConsignerPhoneProperty = P<DeliveryPlan>.Register(e => e.ConsignerPhone);
        public string ConsignerPhone
        {
            get { return GetProperty(ConsignerPhoneProperty); }
            set { SetProperty(ConsignerPhoneProperty, value); }
        }

        /// <summary>
        /// FRowId and FParentRowId are both kept as strings. Nothing in this class resolves the
        /// parent id to another plan row.
        /// </summary>
        [Label("ERP行标识")]
        public static readonly Property<string> FRowIdProperty = P<DeliveryPlan>.Register(e => e.FRowId);
        public string FRowId
        {
            get { return GetProperty(FRowIdProperty); }
            set { SetProperty(FRowIdProperty, value); }
        }

        [Label("ERP父行标识")]
        public static readonly Property<string> FParentRowIdProperty = P<DeliveryPlan>.Register(e => e.FParentRowId);
        public string FParentRowId
        {
            get { return GetProperty(FParentRowIdProperty); }
            set { SetProperty(FParentRowIdProperty, value); }
        }

        /// <summary>
        /// The row has two BOM strings: FBomIdFNumber here and FBomId further down, in separate
        /// columns.
        /// </summary>
        [Label("BOM版本")]
        public static readonly Property<string> FBomIdFNumberProperty = P<DeliveryPlan>.Register(e => e.FBomIdFNumber);
        public string FBomIdFNumber
        {
            get { return GetProperty(FBomIdFNumberProperty); }
            set { SetProperty(FBomIdFNumberProperty, value); }
        }

        [Label("客户PO")]
        public static readonly Property<string> FEvtatroCustomerPoProperty = P<DeliveryPlan>.Register(e => e.FEvtatroCustomerPo);
        public string FEvtatroCustomerPo
        {
            get { return GetProperty(FEvtatroCustomerPoProperty); }
            set { SetProperty(FEvtatroCustomerPoProperty, value); }
        }

        [Label("发货类型")]
        public static readonly Property<DeliveryType?> DeliveryTypeProperty = P<DeliveryPlan>.Register(e => e.DeliveryType);
        public DeliveryType? DeliveryType
        {
            get { return GetProperty(DeliveryTypeProperty); }
            set { SetProperty(DeliveryTypeProperty, value); }
        }

        /// <summary>
        /// This entry is kept as a string and is stored apart from SaleOrderLineNo.
        /// </summary>
        [Label("ERP销售订单行")]
        public static readonly Property<string> FSaleOrderEntryldProperty = P<DeliveryPlan>.Register(e => e.FSaleOrderEntryld);
        public string FSaleOrderEntryld
        {
            get { return GetProperty(FSaleOrderEntryldProperty); }
            set { SetProperty(FSaleOrderEntryldProperty, value); }
        }

        [Label("BOM")]
        public static readonly Property<string> FBomIdProperty = P<DeliveryPlan>.Register(e => e.FBomId);
        public string FBomId
        {
            get { return GetProperty(FBomIdProperty); }
            set { SetProperty(FBomIdProperty, value); }
        }

        [Label("来源单行号")]
        public static readonly Property<string> OrderLineNoProperty = P<DeliveryPlan>.Register(e => e.OrderLineNo);
        public string OrderLineNo
        {
            get { return GetProperty(OrderLineNoProperty); }
            set { SetProperty(OrderLineNoProperty, value); }
        }

        /// <summary>
        /// The actual quantity is another stored quantity alongside DeliveryQty and ShipmentQty.
        /// The three are separate columns, and this class does not reconcile them.
        /// </summary>
        [Label("实发数量")]
        public static readonly Property<decimal> ActualQtyProperty = P<DeliveryPlan>.Register(e => e.ActualQty);
        public decimal ActualQty
        {
            get { return GetProperty(ActualQtyProperty); }
            set { SetProperty(ActualQtyProperty, value); }
        }

        [Label("实际取消数量")]
        public static readonly Property<decimal> ActualCancelQtyProperty = P<DeliveryPlan>.Register(e => e.ActualCancelQty);
        public decimal ActualCancelQty
        {
            get { return GetProperty(ActualCancelQtyProperty); }
            set { SetProperty(ActualCancelQtyProperty, value); }
        }

        /// <summary>
        /// The allocated quantity has a column and is saved, unlike ImmediateInventory, which is
        /// not stored.
        /// </summary>
        [Label("库存已分配数量")]
        public static readonly Property<decimal> InventoryAllocatedQtyProperty = P<DeliveryPlan>.Register(e => e.InventoryAllocatedQty);
        public decimal InventoryAllocatedQty
        {
            get { return GetProperty(InventoryAllocatedQtyProperty); }
            set { SetProperty(InventoryAllocatedQtyProperty, value); }
        }

        [Label("批号")]
        public static readonly Property<string> F_evtatro_PIHAOProperty = P<DeliveryPlan>.Register(e => e.F_evtatro_PIHAO);
        public string F_evtatro_PIHAO
        {
            get { return GetProperty(F_evtatro_PIHAOProperty); }
            set { SetProperty(F_evtatro_PIHAOProperty, value); }
        }
        #endregion

        #region References

        /// <summary>
        /// In a reference pair the id property is registered first, and the entity property is then
        /// bound to it by passing CustomerIdProperty to RegisterRef. Static field initializers run
        /// in textual order, so the id field must stay above the entity field; if it were placed
        /// after, RegisterRef would receive null.
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<DeliveryPlan>.RegisterRefId(e => e.CustomerId, ReferenceType.Normal);
        public double? CustomerId
        {
            // The nullable id is read through GetRefNullableId and cast to double?, so a row
            // without a customer yields null instead of throwing.
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<DeliveryPlan>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// The customer entity is read through CustomerProperty, which is registered against
        /// CustomerIdProperty, so the entity and the id share one reference registration.
        /// </summary>
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<DeliveryPlan>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            // The item id is read through GetRefId and cast to a non-nullable double, unlike the
            // other three references. In its type, the item is the one reference a row cannot
            // leave empty, and unboxing a null object to double would throw.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<DeliveryPlan>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// This is the referenced warehouse, distinct from TargetWarehouseId and ErpWarehouseId
        /// above, which are bare ids.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<DeliveryPlan>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        public double? WarehouseId
        {
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<DeliveryPlan>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<DeliveryPlan>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        public double? WorkOrderId
        {
            get { return (double?)GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// WorkOrder here resolves through the using alias to CYVIVO.Core.WorkOrders.WorkOrder.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<DeliveryPlan>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// A view property: its value is taken from Item.Code through the Item reference, so it
        /// follows whatever ItemId points at rather than being an independent field.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DeliveryPlan>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// In this mapping the order of calls matters. MapAllProperties runs first, and the length
    /// settings and exclusions after it override single columns.
    /// </summary>
    internal class DeliveryPlanConfig : EntityConfig<DeliveryPlan>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property to a DELIVERY_PLAN column. A property added to the
            // entity later becomes a column too, unless it is excluded here the way
            // ImmediateInventory is.
            Meta.MapTable("DELIVERY_PLAN").MapAllProperties();
            // Both lengths apply to the column metadata only; the entity properties themselves
            // carry no length rule.
            Meta.Property(DeliveryPlan.ItemExtPropProperty).ColumnMeta.HasLength(480);
            Meta.Property(DeliveryPlan.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            // 即时库存为查询时计算的值，不落库
            Meta.Property(DeliveryPlan.ImmediateInventoryProperty).DontMapColumn();
            // Phantom support is switched on for DELIVERY_PLAN rows, as the receipt detail config
            // does for ASN_DTL.
            Meta.EnablePhantoms();
        }
    }
}
