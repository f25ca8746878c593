/*
 * Holds the filter values for a shipping-order search as framework-managed properties and passes
 * itself to ShippingOrderService when the base Criteria calls Fetch. Each filter is a static
 * Property registered through P<ShippingOrderCriteria>, and its instance property reads and writes
 * through GetProperty/SetProperty, so values live in the managed property store, not in backing
 * fields. Warehouse, ERP warehouse and employee references each come as a pair: a nullable id
 * property, and an entity property registered against that id. The constructor seeds the release
 * and delivery date ranges and clears the return flag before callers set any filter. Fetch then
 * hands the whole object to the service, which decides how each value is applied.
 */
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment;
using CYVIVO.Warehouses;
using System;
using System.Collections;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// Serializable lets the whole criteria object, with all its managed property values, be
    /// serialized. QueryEntity and the Label attribute are framework markers read by the
    /// surrounding infrastructure, not by this class.
    /// </summary>
    [Serializable, QueryEntity, Label("发运单查询实体")]
    public class ShippingOrderCriteria : Criteria
    {
        /// <summary>
        /// Calls base() first so the Criteria infrastructure is ready before any SetProperty call
        /// below writes into the managed property store.
        /// </summary>
        public ShippingOrderCriteria()
            : base()
        {
            // ReleaseDate starts as a non-null DateRange set to day precision and by-date mode, so
            // code reading ReleaseDate.DateTimePart after construction does not hit a null. The
            // registration's PropertyMetadata also declares DateTimePart.Day, so the instance and
            // the metadata agree on day precision.
            this.ReleaseDate = new DateRange
            {
                DateTimePart = DateTimePart.Day,
                DateRangeType = DateRangeType.byDate
            };
            // DeliveryDate gets its own DateRange instance rather than sharing ReleaseDate's.
            // Editing one range's bounds therefore leaves the other unchanged.
            this.DeliveryDate = new DateRange
            {
                DateTimePart = DateTimePart.Day,
                DateRangeType = DateRangeType.byDate
            };
            // Writes null explicitly into the managed store for the nullable YesNo filter, leaving
            // neither Yes nor No selected on a new criteria object.
            IsRecBillReturn = null;
        }
        /// <summary>
        /// Every simple filter follows this pattern: a static Property&lt;T&gt; registered once per
        /// type from a lambda naming the instance property, and an instance property that delegates
        /// to GetProperty/SetProperty. To add a filter, register a new static field in the same way
        /// and wrap it. The Register lambda must point at its own wrapper property.
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<ShippingOrderCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        [Label("相关单号")]
        public static readonly Property<string> OrderNoProperty = P<ShippingOrderCriteria>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }
        [Label("采购订单号")]
        public static readonly Property<string> PurchaseOrderNoProperty = P<ShippingOrderCriteria>.Register(e => e.PurchaseOrderNo);
        public string PurchaseOrderNo
        {
            get { return GetProperty(PurchaseOrderNoProperty); }
            set { SetProperty(PurchaseOrderNoProperty, value); }
        }
        [Label("运单号")]
        public static readonly Property<string> TransportNoProperty = P<ShippingOrderCriteria>.Register(e => e.TransportNo);
        public string TransportNo
        {
            get { return GetProperty(TransportNoProperty); }
            set { SetProperty(TransportNoProperty, value); }
        }
        /// <summary>
        /// Nullable OrderType, so null stays distinct from every enum value and means no order type
        /// has been chosen.
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<OrderType?> TypeProperty = P<ShippingOrderCriteria>.Register(e => e.Type);
        public OrderType? Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }
        [Label("委外产品")]
        public static readonly Property<string> OutWorkFeedItemNoProperty = P<ShippingOrderCriteria>.Register(e => e.OutWorkFeedItemNo);
        public string OutWorkFeedItemNo
        {
            get { return GetProperty(OutWorkFeedItemNoProperty); }
            set { SetProperty(OutWorkFeedItemNoProperty, value); }
        }
        [Label("客户")]
        public static readonly Property<string> CustomerCodeProperty = P<ShippingOrderCriteria>.Register(e => e.CustomerCode);
        public string CustomerCode
        {
            get { return GetProperty(CustomerCodeProperty); }
            set { SetProperty(CustomerCodeProperty, value); }
        }
        [Label("货主")]
        public static readonly Property<string> ShipperCodeProperty = P<ShippingOrderCriteria>.Register(e => e.ShipperCode);
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
            set { SetProperty(ShipperCodeProperty, value); }
        }
        [Label("物料编码/名称")]
        public static readonly Property<string> ItemCodeProperty = P<ShippingOrderCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// Single-state filter. States further down carries a list of states under the same label,
        /// so a caller can supply one value, a collection, or both. This class does not reconcile
        /// the two.
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<ShippingOrderState?> StateProperty = P<ShippingOrderCriteria>.Register(e => e.State);
        public ShippingOrderState? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
        /// <summary>
        /// The second argument to Register attaches metadata fixing day precision for this
        /// property. It is separate from the DateRange object the constructor assigns.
        /// </summary>
        [Label("释放日期")]
        public static readonly Property<DateRange> ReleaseDateProperty = P<ShippingOrderCriteria>.Register(e => e.ReleaseDate,
            new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.Day });
        public DateRange ReleaseDate
        {
            get { return GetProperty(ReleaseDateProperty); }
            set { SetProperty(ReleaseDateProperty, value); }
        }
        [Label("交货日期")]
        public static readonly Property<DateRange> DeliveryDateProperty = P<ShippingOrderCriteria>.Register(e => e.DeliveryDate,
            new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.Day });
        public DateRange DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }
        /// <summary>
        /// Nullable enum recording where the query comes from. Only the service that receives this
        /// object reads it.
        /// </summary>
        [Label("查询来源")]
        public static readonly Property<ShippingOrderCriteriaSource?> SourceProperty = P<ShippingOrderCriteria>.Register(e => e.Source);
        public ShippingOrderCriteriaSource? Source
        {
            get { return GetProperty(SourceProperty); }
            set { SetProperty(SourceProperty, value); }
        }
        /// <summary>
        /// Unlike ShippingWareHouseId, this id is a plain non-nullable double with no paired entity
        /// property. It cannot hold null, so an unset value is whatever default the property store
        /// returns for double.
        /// </summary>
        [Label("仓库Id")]
        public static readonly Property<double> WarehouseIdProperty = P<ShippingOrderCriteria>.Register(e => e.WarehouseId);
        public double WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// IsNotShowType and IsNotShowWarehouse carry no Label, unlike the searchable fields around
        /// them. They are plain non-nullable bools, so each is always either true or false.
        /// </summary>
        public static readonly Property<bool> IsNotShowTypeProperty = P<ShippingOrderCriteria>.Register(e => e.IsNotShowType);
        public bool IsNotShowType
        {
            get { return GetProperty(IsNotShowTypeProperty); }
            set { SetProperty(IsNotShowTypeProperty, value); }
        }
        public static readonly Property<bool> IsNotShowWarehouseProperty = P<ShippingOrderCriteria>.Register(e => e.IsNotShowWarehouse);
        public bool IsNotShowWarehouse
        {
            get { return GetProperty(IsNotShowWarehouseProperty); }
            set { SetProperty(IsNotShowWarehouseProperty, value); }
        }
        /// <summary>
        /// RegisterRefId declares a nullable reference id. GetRefNullableId and SetRefNullableId
        /// return and accept null when no warehouse is referenced.
        /// </summary>
        [Label("发货仓库")]
        public static readonly IRefIdProperty ShippingWareHouseIdProperty = P<ShippingOrderCriteria>.RegisterRefId(e => e.ShippingWareHouseId);
        public double? ShippingWareHouseId
        {
            get { return GetRefNullableId(ShippingWareHouseIdProperty); }
            set { SetRefNullableId(ShippingWareHouseIdProperty, value); }
        }
        /// <summary>
        /// RegisterRef ties the Warehouse entity property to ShippingWareHouseIdProperty. Both
        /// properties go through the framework's reference accessors, which manage the link between
        /// the id and the entity.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> ShippingWareHouseProperty = P<ShippingOrderCriteria>.RegisterRef(e => e.ShippingWareHouse, ShippingWareHouseIdProperty);
        public Warehouse ShippingWareHouse
        {
            get { return GetRefEntity(ShippingWareHouseProperty); }
            set { SetRefEntity(ShippingWareHouseProperty, value); }
        }
        /// <summary>
        /// Tri-state flag: null leaves the choice open, while true and false are distinct explicit
        /// values.
        /// </summary>
        public static readonly Property<bool?> IsWaveProperty = P<ShippingOrderCriteria>.Register(e => e.IsWave);
        public bool? IsWave
        {
            get { return GetProperty(IsWaveProperty); }
            set { SetProperty(IsWaveProperty, value); }
        }
        /// <summary>
        /// Registered without the day-precision metadata used for the release and delivery dates.
        /// The constructor does not assign a DateRange here either, so CreateDate holds whatever
        /// the store yields until a caller sets it.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<ShippingOrderCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        /// <summary>
        /// Creator filter, stored as a nullable employee id. The CreateBy entity property below is
        /// registered against this id.
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<ShippingOrderCriteria>.RegisterRefId(e => e.CreateById);
        public double? CreateById
        {
            get { return GetRefNullableId(CreateByIdProperty); }
            set { SetRefNullableId(CreateByIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> CreateByProperty = P<ShippingOrderCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        public Employee CreateBy
        {
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<ShippingOrderCriteria>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<ShippingOrderCriteria>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }
        /// <summary>
        /// Free-text string. The Label says nothing about its format, so any parsing of this value
        /// happens outside this class.
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> CrossItemsProperty = P<ShippingOrderCriteria>.Register(e => e.CrossItems);
        public string CrossItems
        {
            get { return GetProperty(CrossItemsProperty); }
            set { SetProperty(CrossItemsProperty, value); }
        }
        /// <summary>
        /// Nullable so the criteria can express released, not released, or no preference.
        /// </summary>
        [Label("是否释放")]
        public static readonly Property<bool?> IsReleaseProperty = P<ShippingOrderCriteria>.Register(e => e.IsRelease);
        public bool? IsRelease
        {
            get { return GetProperty(IsReleaseProperty); }
            set { SetProperty(IsReleaseProperty, value); }
        }
        /// <summary>
        /// A nullable id stored as a plain Property&lt;double?&gt;, not through RegisterRefId. No
        /// entity property is paired with it, and setting it loads nothing.
        /// </summary>
        [Label("波次计划")]
        public static readonly Property<double?> WaveplanIdProperty = P<ShippingOrderCriteria>.Register(e => e.WaveplanId);
        public double? WaveplanId
        {
            get { return GetProperty(WaveplanIdProperty); }
            set { SetProperty(WaveplanIdProperty, value); }
        }
        /// <summary>
        /// The ERP warehouse filters come in three id-and-entity pairs: this one, the source (调出)
        /// and the target (调入). Each id property is paired with its own ErpWarehouse entity
        /// property, so setting one does not affect the other two.
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<ShippingOrderCriteria>.RegisterRefId(e => e.ErpWarehouseId);
        public double? ErpWarehouseId
        {
            get { return GetRefNullableId(ErpWarehouseIdProperty); }
            set { SetRefNullableId(ErpWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<ShippingOrderCriteria>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        public ErpWarehouse ErpWarehouse
        {
            get { return GetRefEntity(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }
        /// <summary>
        /// Source-side ERP warehouse id. Its entity property below is registered against this id,
        /// not against ErpWarehouseIdProperty.
        /// </summary>
        [Label("调出ERP子库")]
        public static readonly IRefIdProperty SourceErpWarehouseIdProperty = P<ShippingOrderCriteria>.RegisterRefId(e => e.SourceErpWarehouseId);
        public double? SourceErpWarehouseId
        {
            get { return GetRefNullableId(SourceErpWarehouseIdProperty); }
            set { SetRefNullableId(SourceErpWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<ErpWarehouse> SourceErpWarehouseProperty = P<ShippingOrderCriteria>.RegisterRef(e => e.SourceErpWarehouse, SourceErpWarehouseIdProperty);
        public ErpWarehouse SourceErpWarehouse
        {
            get { return GetRefEntity(SourceErpWarehouseProperty); }
            set { SetRefEntity(SourceErpWarehouseProperty, value); }
        }
        /// <summary>
        /// Target-side ERP warehouse id. Like the other two, it is nullable, so null means no
        /// reference is set.
        /// </summary>
        [Label("调入ERP子库")]
        public static readonly IRefIdProperty ToErpWarehouseIdProperty = P<ShippingOrderCriteria>.RegisterRefId(e => e.ToErpWarehouseId);
        public double? ToErpWarehouseId
        {
            get { return GetRefNullableId(ToErpWarehouseIdProperty); }
            set { SetRefNullableId(ToErpWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<ErpWarehouse> ToErpWarehouseProperty = P<ShippingOrderCriteria>.RegisterRef(e => e.ToErpWarehouse, ToErpWarehouseIdProperty);
        public ErpWarehouse ToErpWarehouse
        {
            get { return GetRefEntity(ToErpWarehouseProperty); }
            set { SetRefEntity(ToErpWarehouseProperty, value); }
        }
        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerProperty = P<ShippingOrderCriteria>.Register(e => e.ItemManager);
        public string ItemManager
        {
            get { return GetProperty(ItemManagerProperty); }
            set { SetProperty(ItemManagerProperty, value); }
        }
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<ShippingOrderCriteria>.Register(e => e.WorkOrderNo);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<ShippingOrderCriteria>.Register(e => e.ItemSpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }
        [Label("ERP单号")]
        public static readonly Property<string> ErpNoProperty = P<ShippingOrderCriteria>.Register(e => e.ErpNo);
        public string ErpNo
        {
            get { return GetProperty(ErpNoProperty); }
            set { SetProperty(ErpNoProperty, value); }
        }
        [Label("来源单号")]
        public static readonly Property<string> SourceNoProperty = P<ShippingOrderCriteria>.Register(e => e.SourceNo);
        public string SourceNo
        {
            get { return GetProperty(SourceNoProperty); }
            set { SetProperty(SourceNoProperty, value); }
        }
        /// <summary>
        /// Nullable YesNo. The constructor sets it to null, so a fresh criteria object holds
        /// neither Yes nor No.
        /// </summary>
        [Label("是否原单退")]
        public static readonly Property<YesNo?> IsRecBillReturnProperty = P<ShippingOrderCriteria>.Register(e => e.IsRecBillReturn);
        public YesNo? IsRecBillReturn
        {
            get { return GetProperty(IsRecBillReturnProperty); }
            set { SetProperty(IsRecBillReturnProperty, value); }
        }
        [Label("生产车间")]
        public static readonly Property<string> ProductDepartmentProperty = P<ShippingOrderCriteria>.Register(e => e.ProductDepartment);
        public string ProductDepartment
        {
            get { return GetProperty(ProductDepartmentProperty); }
            set { SetProperty(ProductDepartmentProperty, value); }
        }
        [Label("生产订单号")]
        public static readonly Property<string> ErpWorkOrderNoProperty = P<ShippingOrderCriteria>.Register(e => e.ErpWorkOrderNo);
        public string ErpWorkOrderNo
        {
            get { return GetProperty(ErpWorkOrderNoProperty); }
            set { SetProperty(ErpWorkOrderNoProperty, value); }
        }
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<ShippingOrderCriteria>.Register(e => e.LineNo);
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }
        /// <summary>
        /// Typed as Shipment.PrintStatus. It shares the enum type of the picking print filter below
        /// but is stored under a separate property, so each print status is chosen on its own.
        /// </summary>
        [Label("完单打印状态")]
        public static readonly Property<Shipment.PrintStatus?> FinishedPrintStatusProperty = P<ShippingOrderCriteria>.Register(e => e.FinishedPrintStatus);
        public Shipment.PrintStatus? FinishedPrintStatus
        {
            get { return GetProperty(FinishedPrintStatusProperty); }
            set { SetProperty(FinishedPrintStatusProperty, value); }
        }
        [Label("拣货打印状态")]
        public static readonly Property<Shipment.PrintStatus?> PickingStatusProperty = P<ShippingOrderCriteria>.Register(e => e.PickingStatus);
        public Shipment.PrintStatus? PickingStatus
        {
            get { return GetProperty(PickingStatusProperty); }
            set { SetProperty(PickingStatusProperty, value); }
        }
        /// <summary>
        /// String filter for the ERP number on allocation details (分配明细ERP单号), kept in its own
        /// property apart from ErpNo above.
        /// </summary>
        [Label("分配明细ERP单号")]
        public static readonly Property<string> AssignErpNoProperty = P<ShippingOrderCriteria>.Register(e => e.AssignErpNo);
        public string AssignErpNo
        {
            get { return GetProperty(AssignErpNoProperty); }
            set { SetProperty(AssignErpNoProperty, value); }
        }

        [Label("销售部门")]
        public static readonly Property<string> SalesDepartmentProperty = P<ShippingOrderCriteria>.Register(e => e.SalesDepartment);
        public string SalesDepartment
        {
            get { return GetProperty(SalesDepartmentProperty); }
            set { SetProperty(SalesDepartmentProperty, value); }
        }
        /// <summary>
        /// Untyped ArrayList, so the compiler does not restrict its items to ShippingOrderState.
        /// Whatever the caller puts in is passed to the service as-is, and null and an empty list
        /// are different values in the store.
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<ArrayList> StatesProperty = P<ShippingOrderCriteria>.Register(e => e.States);
        public ArrayList States
        {
            get { return GetProperty(StatesProperty); }
            set { SetProperty(StatesProperty, value); }
        }

        /// <summary>
        /// SupplierKey and the two outsourcing order-number filters that follow are independent
        /// string filters, each with its own registered property.
        /// </summary>
        [Label("供应商")]
        public static readonly Property<string> SupplierKeyProperty = P<ShippingOrderCriteria>.Register(e => e.SupplierKey);
        public string SupplierKey
        {
            get { return GetProperty(SupplierKeyProperty); }
            set { SetProperty(SupplierKeyProperty, value); }
        }
        [Label("委外采购订单")]
        public static readonly Property<string> OutWorkFeedPoNoProperty = P<ShippingOrderCriteria>.Register(e => e.OutWorkFeedPoNo);
        public string OutWorkFeedPoNo
        {
            get { return GetProperty(OutWorkFeedPoNoProperty); }
            set { SetProperty(OutWorkFeedPoNoProperty, value); }
        }
        [Label("委外订单")]
        public static readonly Property<string> OutWorkFeedBillNoProperty = P<ShippingOrderCriteria>.Register(e => e.OutWorkFeedBillNo);
        public string OutWorkFeedBillNo
        {
            get { return GetProperty(OutWorkFeedBillNoProperty); }
            set { SetProperty(OutWorkFeedBillNoProperty, value); }
        }
        /// <summary>
        /// Override the base Criteria calls to run the query. It builds no expression itself; the
        /// service receives this entire object and reads every property it needs.
        /// </summary>
        protected override Domain.EntityList Fetch()
        {
            // The service is resolved from AppRuntime.Service each time Fetch runs, and its result
            // is returned directly as the EntityList. This class keeps no cached result, so the
            // current filter values are what the service sees.
            return AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderForCriter(this);
        }
    }
}
