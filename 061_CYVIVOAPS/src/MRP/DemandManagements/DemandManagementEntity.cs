/*
 * Defines the demand management root entity, one demand line with order code, line number, item,
 * customer, salesperson, product BOM, quantities and dates, and its child DemandComposition rows,
 * which record the supplies or lower-level demands that make up a demand and nest through TreePId.
 * Each value is a managed property registered with P<T>; each reference stores an id property and
 * exposes the linked entity through a second property registered against that id. The config
 * classes map each entity to its own table with all properties, and DemandCompositionController
 * answers whether any composition row points at given source orders.
 */
using System;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.APS.MRP.DemandManagements
{
    /// <summary>
    /// 需求管理：销售订单/预测等需求行，及其分配、需求组成
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("需求管理")]
    [ConditionQueryType(typeof(DemandManagementCriteria))]
    public class DemandManagement : DataEntity
    {
        #region 导入列名
        /// <summary>
        /// These are import column header texts, separate from the Label texts below and not always
        /// equal to them; for example QTY is 订单数量 while the Qty label is 数量.
        /// </summary>
        public const string CODE = "订单编号";
        public const string LINENO = "订单行号";
        public const string DEMANDTYPE = "需求类型";
        public const string ORDERTYPE = "订单类型";
        public const string ITEM = "物料编码";
        public const string QTY = "订单数量";
        public const string ASSIGNQTY = "分配数量";
        public const string CUSTOMER = "客户";
        public const string EMPLOYEE = "销售人员";
        public const string REQUIREDELIVERY = "客户交期";
        public const string PRIORITY = "优先级";
        public const string REMARK = "备注";
        public const string PRODUCTBOM = "产品BOM编码";
        #endregion

        [Label("订单编号")]
        public static readonly Property<string> CodeProperty = P<DemandManagement>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<DemandManagement>.Register(e => e.LineNo);
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// OrderType is a plain string, not an enum or reference, so any text can be stored.
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<string> OrderTypeProperty = P<DemandManagement>.Register(e => e.OrderType);
        public string OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// DemandType and DemandState are the enums that BussinessDataValid checks by display label
        /// during import.
        /// </summary>
        [Label("需求类型")]
        public static readonly Property<DemandType> DemandTypeProperty = P<DemandManagement>.Register(e => e.DemandType);
        public DemandType DemandType
        {
            get { return GetProperty(DemandTypeProperty); }
            set { SetProperty(DemandTypeProperty, value); }
        }

        [Label("净需求状态")]
        public static readonly Property<DemandState> DemandStateProperty = P<DemandManagement>.Register(e => e.DemandState);
        public DemandState DemandState
        {
            get { return GetProperty(DemandStateProperty); }
            set { SetProperty(DemandStateProperty, value); }
        }

        #region 物料
        /// <summary>
        /// ItemId is required: the getter casts GetRefId straight to double, while the customer,
        /// salesperson and BOM ids below are nullable.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<DemandManagement>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Item is registered against ItemIdProperty, pairing the loaded entity with that stored
        /// id.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<DemandManagement>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// ItemExtProp and ItemExtPropName are free strings stored beside the item; nothing here
        /// ties them to Item.
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<DemandManagement>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<DemandManagement>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        #endregion

        #region 客户、业务员
        /// <summary>
        /// CustomerId is nullable, which fits the import check where an empty customer name passes.
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<DemandManagement>.RegisterRefId(e => e.CustomerId, ReferenceType.Normal);
        public double? CustomerId
        {
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<DemandManagement>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        [Label("业务员")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<DemandManagement>.RegisterRefId(e => e.EmployeeId, ReferenceType.Normal);
        public double? EmployeeId
        {
            get { return (double?)GetRefNullableId(EmployeeIdProperty); }
            set { SetRefNullableId(EmployeeIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<DemandManagement>.RegisterRef(e => e.Employee, EmployeeIdProperty);
        public Employee Employee
        {
            get { return GetRefEntity(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }
        #endregion

        [Label("产品BOM")]
        public static readonly IRefIdProperty ProductBomIdProperty = P<DemandManagement>.RegisterRefId(e => e.ProductBomId, ReferenceType.Normal);
        public double? ProductBomId
        {
            get { return (double?)GetRefNullableId(ProductBomIdProperty); }
            set { SetRefNullableId(ProductBomIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProductBom> ProductBomProperty = P<DemandManagement>.RegisterRef(e => e.ProductBom, ProductBomIdProperty);
        public ProductBom ProductBom
        {
            get { return GetRefEntity(ProductBomProperty); }
            set { SetRefEntity(ProductBomProperty, value); }
        }

        #region 数量、日期
        /// <summary>
        /// Qty and AssignQty are independent decimals; nothing in this entity keeps AssignQty at or
        /// below Qty.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<DemandManagement>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        [Label("已分配数量")]
        public static readonly Property<decimal> AssignQtyProperty = P<DemandManagement>.Register(e => e.AssignQty);
        public decimal AssignQty
        {
            get { return GetProperty(AssignQtyProperty); }
            set { SetProperty(AssignQtyProperty, value); }
        }

        [Label("优先级")]
        public static readonly Property<int> PriorityProperty = P<DemandManagement>.Register(e => e.Priority);
        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// RequireDelivery is non-nullable, while RawMaterialDate below is nullable, so a demand
        /// can have no kitting date until one is written.
        /// </summary>
        [Label("要求交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<DemandManagement>.Register(e => e.RequireDelivery);
        public DateTime RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<DemandManagement>.Register(e => e.RawMaterialDate);
        public DateTime? RawMaterialDate
        {
            get { return GetProperty(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }
        #endregion

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<DemandManagement>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 需求组成
        /// </summary>
        public static readonly ListProperty<EntityList<DemandComposition>> DemandCompositionListProperty = P<DemandManagement>.RegisterList(e => e.DemandCompositionList);
        /// <summary>
        /// There is no setter; rows are added to or removed from the list this getter returns.
        /// </summary>
        public EntityList<DemandComposition> DemandCompositionList
        {
            get { return GetLazyList(DemandCompositionListProperty); }
        }
    }

    internal class DemandManagementConfig : EntityConfig<DemandManagement>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_DEMAND_MANAGEMENT").MapAllProperties();
        }
    }

    /// <summary>
    /// 需求组成：需求由哪些供应/下层需求满足
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("需求组成")]
    public class DemandComposition : DataEntity
    {
        /// <summary>
        /// ReferenceType.Parent makes DemandManagementId the link to the owning DemandManagement,
        /// matching the ChildEntity attribute and the parent's DemandCompositionList.
        /// </summary>
        public static readonly IRefIdProperty DemandManagementIdProperty = P<DemandComposition>.RegisterRefId(e => e.DemandManagementId, ReferenceType.Parent);
        public double DemandManagementId
        {
            get { return (double)GetRefId(DemandManagementIdProperty); }
            set { SetRefId(DemandManagementIdProperty, value); }
        }
        public static readonly RefEntityProperty<DemandManagement> DemandManagementProperty = P<DemandComposition>.RegisterRef(e => e.DemandManagement, DemandManagementIdProperty);
        public DemandManagement DemandManagement
        {
            get { return GetRefEntity(DemandManagementProperty); }
            set { SetRefEntity(DemandManagementProperty, value); }
        }

        [Label("单号")]
        public static readonly Property<string> CodeProperty = P<DemandComposition>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// CreateType records how the row was made; DemandCompositionType below reuses
        /// CreateType.Manual for its only member.
        /// </summary>
        [Label("创建方式")]
        public static readonly Property<CreateType> CreateTypeProperty = P<DemandComposition>.Register(e => e.CreateType);
        public CreateType CreateType
        {
            get { return GetProperty(CreateTypeProperty); }
            set { SetProperty(CreateTypeProperty, value); }
        }

        [Label("供需类型")]
        public static readonly Property<DemandSupplyType> DemandSupplyTypeProperty = P<DemandComposition>.Register(e => e.DemandSupplyType);
        public DemandSupplyType DemandSupplyType
        {
            get { return GetProperty(DemandSupplyTypeProperty); }
            set { SetProperty(DemandSupplyTypeProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<DemandComposition>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<DemandComposition>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<DemandComposition>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<DemandComposition>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        [Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<DemandComposition>.Register(e => e.DemandQty);
        public decimal DemandQty
        {
            get { return GetProperty(DemandQtyProperty); }
            set { SetProperty(DemandQtyProperty, value); }
        }

        [Label("要求交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<DemandComposition>.Register(e => e.RequireDelivery);
        public DateTime RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// 来源单据Id（如生产订单Id）
        /// </summary>
        [Label("来源单据")]
        public static readonly Property<double?> SourceOrderIdProperty = P<DemandComposition>.Register(e => e.SourceOrderId);
        /// <summary>
        /// Stored as a plain nullable double rather than a reference property, so ids of any kind
        /// of source document fit; DemandCompositionController queries on this value.
        /// </summary>
        public double? SourceOrderId
        {
            get { return GetProperty(SourceOrderIdProperty); }
            set { SetProperty(SourceOrderIdProperty, value); }
        }

        /// <summary>
        /// 上层需求组成Id（展开时的父节点）
        /// </summary>
        [Label("上层")]
        public static readonly Property<double?> TreePIdProperty = P<DemandComposition>.Register(e => e.TreePId);
        /// <summary>
        /// Holds another composition's Id as a plain nullable double, not a reference, with null at
        /// the top of the tree.
        /// </summary>
        public double? TreePId
        {
            get { return GetProperty(TreePIdProperty); }
            set { SetProperty(TreePIdProperty, value); }
        }
    }

    internal class DemandCompositionConfig : EntityConfig<DemandComposition>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_DEMAND_COMPOSITION").MapAllProperties();
        }
    }

    /// <summary>
    /// 需求组成的创建方式（取值与 CreateType 相同）
    /// </summary>
    public enum DemandCompositionType
    {
        /// <summary>
        /// Input takes the numeric value of CreateType.Manual, so casting between the two enums
        /// keeps the same meaning.
        /// </summary>
        [Label("录入")]
        Input = CreateType.Manual,
    }

    /// <summary>
    /// 需求组成控制器
    /// </summary>
    public class DemandCompositionController : DomainController
    {
        /// <summary>
        /// 是否有需求组成来源于这些单据（如生产订单）
        /// </summary>
        public virtual bool GetExistDemandComposition(System.Collections.Generic.List<double> sourceOrderIds)
        {
            // Null or empty input returns false without running a query.
            if (sourceOrderIds == null || sourceOrderIds.Count == 0) return false;
            // Ids are widened to double? so Contains can compare them with the nullable
            // SourceOrderId inside the query expression.
            var ids = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(sourceOrderIds, p => (double?)p));
            // Example: ids [10, 11] with a row whose SourceOrderId is 11 gives true; rows with a
            // null SourceOrderId never match.
            return Query<DemandComposition>().Where(p => ids.Contains(p.SourceOrderId)).Count() > 0;
        }
    }
}
