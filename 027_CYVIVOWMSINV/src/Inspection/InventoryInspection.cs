/*
 * Defines the persisted inventory inspection bill, its table mapping and a query criteria object
 * used to search such bills. Each field is a static registered property, and its instance accessor
 * reads and writes through GetProperty/SetProperty, so values live in the framework's property
 * store rather than in C# fields. Each reference is a pair: an id property and an entity property
 * registered against that id. Serial-number and detail rows are exposed as lazily loaded child
 * lists. The config maps the bill to the INV_INSPECT table, and the criteria's Fetch hands itself
 * to the inspection controller to produce the result list.
 */
using System;

using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Configs;
using CYVIVO.WorkFlow;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.INV.Inspection.Configs;
using CYVIVO.WMS.Labels;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.INV.Inspection
{

    /// <summary>
    /// Root aggregate for an inventory inspection bill, extending BaseBill. The ConditionQueryType
    /// attribute ties it to InventoryInspectionCriteria for searches. The two EntityWithConfig
    /// attributes attach a no-op common config and the IqcRecheckQmsConfig type to the entity.
    /// </summary>
    [Serializable]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [EntityWithConfig(typeof(IqcRecheckQmsConfig))]
    [ConditionQueryType(typeof(InventoryInspectionCriteria))]
    [RootEntity]
    [Label("库存报检")]
    public class InventoryInspection : BaseBill
    {
        #region 属性
        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> SaleOrderNoProperty = P<InventoryInspection>.Register(e => e.SaleOrderNo);
        /// <summary>
        /// Sales order number carried on the bill as plain text, with no length limit or validation
        /// attribute on its registered property.
        /// </summary>
        public string SaleOrderNo
        {
            get { return this.GetProperty(SaleOrderNoProperty); }
            set { this.SetProperty(SaleOrderNoProperty, value); }
        }
        /// <summary>
        /// 原因描述
        /// </summary>
        [Label("原因描述")]
        public static readonly Property<String> ReasonDescProperty = P<InventoryInspection>.Register(e => e.ReasonDesc);
        /// <summary>
        /// 原因描述
        /// </summary>
        public String ReasonDesc
        {
            get { return this.GetProperty(ReasonDescProperty); }
            set { this.SetProperty(ReasonDescProperty, value); }
        }
        /// <summary>
        /// 事务日期
        /// </summary>
        [Label("事务日期")]
        [Required]
        public static readonly Property<DateTime> TransDateProperty = P<InventoryInspection>.Register(e => e.TransDate);
        /// <summary>
        /// 事务日期
        /// </summary>
        public DateTime TransDate
        {
            // Transaction date; the Required attribute sits on the registered TransDateProperty,
            // so validation is driven by the static descriptor, not by this accessor.
            get { return this.GetProperty(TransDateProperty); }
            set { this.SetProperty(TransDateProperty, value); }
        }
        /// <summary>
        /// 其中一个库存同批次合并时，默认是否合并
        /// </summary>
        [Label("同批次合并")]
        public static readonly Property<bool> IsSameBatchMergeProperty
            = P<InventoryInspection>.Register(e => e.IsSameBatchMerge);

        /// <summary>
        /// 其中一个库存同批次合并时，默认是否合并
        /// </summary>
        public bool IsSameBatchMerge
        {
            // Default for merging stock of the same batch. It is a non-nullable bool, so a bill
            // that never sets it reads false.
            get { return GetProperty(IsSameBatchMergeProperty); }
            set { SetProperty(IsSameBatchMergeProperty, value); }
        }
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(4000)]
        public static readonly Property<String> RemarkProperty = P<InventoryInspection>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark
        {
            // Remark text; the MaxLength(4000) attribute on the property and the HasLength(4000)
            // column setting in the config are declared separately, and both must change together
            // to keep validation and storage in step.
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// 原因Id
        /// </summary>
        [Label("操作原因")]
        public static readonly IRefIdProperty ReasonIdProperty
            = P<InventoryInspection>.RegisterRefId(e => e.ReasonId);

        /// <summary>
        /// 原因Id
        /// </summary>
        public double ReasonId
        {
            // The reason key is stored as a double through SetRefId on ReasonIdProperty.
            // ReasonProperty is registered against this same id property, so the id and the entity
            // accessor are bound to one stored key.
            get { return this.GetRefId(ReasonIdProperty); }
            set { this.SetRefId(ReasonIdProperty, value); }
        }

        /// <summary>
        /// 原因
        /// </summary>
        public static readonly RefEntityProperty<Reason> ReasonProperty =
            P<InventoryInspection>.RegisterRef(e => e.Reason, ReasonIdProperty);

        /// <summary>
        /// 原因
        /// </summary>
        public Reason Reason
        {
            // Resolves the Reason entity for the current ReasonId through the reference property
            // registered against ReasonIdProperty.
            get { return this.GetRefEntity(ReasonProperty); }
            set { this.SetRefEntity(ReasonProperty, value); }
        }
        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<SourceType> SourceTypeProperty
            = P<InventoryInspection>.Register(e => e.SourceType);
        /// <summary>
        /// 来源
        /// </summary>
        public SourceType SourceType
        {
            // Records where the bill came from, using the SourceType enum.
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }
        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<InvInspectState> InvInspectStateProperty
            = P<InventoryInspection>.Register(e => e.InvInspectState);
        /// <summary>
        /// 单据状态
        /// </summary>
        public InvInspectState InvInspectState
        {
            // Current state of the bill as an InvInspectState value; the criteria class filters on
            // a nullable form of this same enum.
            get { return GetProperty(InvInspectStateProperty); }
            set { SetProperty(InvInspectStateProperty, value); }
        }
        /// <summary>
        /// 序列号状态明细（只读）
        /// </summary>
        public static readonly ListProperty<EntityList<InventoryInspectionSn>> InventoryInspectionSnListProperty =
            P<InventoryInspection>.RegisterList(e => e.InventoryInspectionSnList);

        /// <summary>
        /// 序列号状态明细（只读）
        /// </summary>
        public EntityList<InventoryInspectionSn> InventoryInspectionSnList
        {
            // There is no setter, so callers never replace the list. They add or remove
            // serial-number rows on the list returned here, which is loaded lazily on first
            // access.
            get { return GetLazyList(InventoryInspectionSnListProperty); }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [Label("优先级")]
        public static readonly Property<PriorityType> PriorityTypeProperty
            = P<InventoryInspection>.Register(e => e.PriorityType);
        /// <summary>
        /// 优先级
        /// </summary>
        public PriorityType PriorityType
        {
            // Priority of the bill as a PriorityType enum value.
            get { return GetProperty(PriorityTypeProperty); }
            set { SetProperty(PriorityTypeProperty, value); }
        }


        /// <summary>
        /// 报检明细
        /// </summary>
        public static readonly ListProperty<EntityList<InventoryInspectionDetail>>
            InventoryInspectionDetailListProperty =
            P<InventoryInspection>.RegisterList(e => e.InventoryInspectionDetailList);

        /// <summary>
        /// 报检明细
        /// </summary>
        public EntityList<InventoryInspectionDetail> InventoryInspectionDetailList
        {
            // Detail lines of the inspection, also get-only and lazily loaded, so the first read
            // triggers the load of child rows.
            get { return GetLazyList(InventoryInspectionDetailListProperty); }
        }

        ///<summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库")]
        [Required]
        public static readonly IRefIdProperty WarehouseIdProperty
            = P<InventoryInspection>.RegisterRefId(e => e.WarehouseId);

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId
        {
            // Warehouse key. The Required attribute on WarehouseIdProperty makes a warehouse
            // mandatory for a valid bill, and WarehouseProperty is registered against this id.
            get { return this.GetRefId(WarehouseIdProperty); }
            set { this.SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty =
            P<InventoryInspection>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            // Loads the Warehouse entity matching WarehouseId through the reference registered on
            // WarehouseIdProperty.
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }
        /// <summary>
        /// 操作类型
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<InspectionType> InspectionTypeProperty
            = P<InventoryInspection>.Register(e => e.InspectionType);
        /// <summary>
        /// 操作类型
        /// </summary>
        public InspectionType InspectionType
        {
            // Operation type of the inspection; the criteria class offers a nullable
            // InspectionType filter for the same enum.
            get { return GetProperty(InspectionTypeProperty); }
            set { SetProperty(InspectionTypeProperty, value); }
        }
        /// <summary>
        /// 事务类型
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty
            = P<InventoryInspection>.RegisterRefId(e => e.TransactionId);

        /// <summary>
        /// 事务类型
        /// </summary>
        public double TransactionId
        {
            // Key of the Transaction record; TransactionProperty is registered against this id
            // property, so both accessors work on one stored key.
            get { return this.GetRefId(TransactionIdProperty); }
            set { this.SetRefId(TransactionIdProperty, value); }
        }

        /// <summary>
        /// 事务类型
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty =
            P<InventoryInspection>.RegisterRef(e => e.Transaction, TransactionIdProperty);

        /// <summary>
        /// 事务类型
        /// </summary>
        public Transaction Transaction
        {
            get { return this.GetRefEntity(TransactionProperty); }
            set { this.SetRefEntity(TransactionProperty, value); }
        }
        /// <summary>
        /// 详细信息是否存在（可能为空）
        /// </summary>
        public static readonly Property<bool> HasDetailProperty
            = P<InventoryInspection>.Register(e => e.HasDetail);

        /// <summary>
        /// 详细信息是否存在（可能为空）
        /// </summary>
        public bool HasDetail
        {
            // In-memory flag only. The config excludes HasDetailProperty from column mapping, so
            // its value is not saved with the bill and reads false on a freshly loaded entity
            // unless code sets it.
            get { return GetProperty(HasDetailProperty); }
            set { SetProperty(HasDetailProperty, value); }
        }
        #endregion
    }
    /// <summary>
    /// 库存报检主表配置类
    /// </summary>
    class InventoryInspectionConfig : EntityConfig<InventoryInspection>
    {
        /// <summary>
        /// Runs the table mapping for InventoryInspection. The steps must keep their order:
        /// properties are first mapped in bulk, then individual ones are adjusted or excluded.
        /// </summary>
        protected override void ConfigMeta()
        {
            // Binds the entity to the INV_INSPECT table and maps every registered property to a
            // column. The following lines then refine or remove individual mappings, so any new
            // property is persisted by default.
            Meta.MapTable("INV_INSPECT").MapAllProperties();
            // Sets the Remark column length to 4000, matching the MaxLength attribute on
            // RemarkProperty.
            Meta.Property(InventoryInspection.RemarkProperty).ColumnMeta.HasLength(4000);
            // Removes HasDetail from the column mapping made by MapAllProperties; without this
            // line the table would need a matching column.
            Meta.Property(InventoryInspection.HasDetailProperty).DontMapColumn();
            // Turns on the framework's phantom option in this entity's metadata.
            Meta.EnablePhantoms();
        }

    }

    /// <summary>
    /// 库存报检查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("库存报检查询")]
    public class InventoryInspectionCriteria : Criteria
    {

        /// <summary>
        /// 单号
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<InventoryInspectionCriteria>.Register(e => e.No);
        /// <summary>
        /// 单号
        /// </summary>
        public string No { get { return GetProperty(NoProperty); } set { SetProperty(NoProperty, value); } }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InventoryInspectionCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } set { SetProperty(ItemCodeProperty, value); } }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InventoryInspectionCriteria>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get { return GetProperty(ItemNameProperty); } set { SetProperty(ItemNameProperty, value); } }

        /// <summary>
        /// 原批次
        /// </summary>
        [Label("原批次")]
        public static readonly Property<string> OldLotProperty = P<InventoryInspectionCriteria>.Register(e => e.OldLot);
        /// <summary>
        /// 原批次
        /// </summary>
        public string OldLot { get { return GetProperty(OldLotProperty); } set { SetProperty(OldLotProperty, value); } }

        /// <summary>
        /// 新批次
        /// </summary>
        [Label("新批次")]
        public static readonly Property<string> NewLotProperty = P<InventoryInspectionCriteria>.Register(e => e.NewLot);
        /// <summary>
        /// 新批次
        /// </summary>
        public string NewLot { get { return GetProperty(NewLotProperty); } set { SetProperty(NewLotProperty, value); } }

        /// <summary>
        /// 操作类型
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<InspectionType?> InspectionTypeProperty = P<InventoryInspectionCriteria>.Register(e => e.InspectionType);
        /// <summary>
        /// 操作类型
        /// </summary>
        public InspectionType? InspectionType
        {
            // Nullable here, unlike the non-nullable InspectionType on the bill, so a search can
            // hold no value for this field.
            get { return GetProperty(InspectionTypeProperty); }
            set { SetProperty(InspectionTypeProperty, value); }
        }

        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<InvInspectState?> InvInspectStateProperty = P<InventoryInspectionCriteria>.Register(e => e.InvInspectState);
        /// <summary>
        /// 单据状态
        /// </summary>
        public InvInspectState? InvInspectState
        {
            // Nullable state filter, allowing the criteria to carry no state at all.
            get { return GetProperty(InvInspectStateProperty); }
            set { SetProperty(InvInspectStateProperty, value); }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<InventoryInspectionCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateRange CreateDate { get { return GetProperty(CreateDateProperty); } set { SetProperty(CreateDateProperty, value); } }

        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty =
            P<InventoryInspectionCriteria>.RegisterRefId(e => e.CreateById);

        /// <summary>
        /// 创建人Id
        /// </summary>
        public double? CreateById
        {
            // Uses the nullable ref-id accessors, so CreateById is null when no creator has been
            // chosen, rather than a default number.
            get { return this.GetRefNullableId(CreateByIdProperty); }
            set { this.SetRefNullableId(CreateByIdProperty, value); }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> CreateByProperty =
            P<InventoryInspectionCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);

        /// <summary>
        /// 创建人
        /// </summary>
        public CYVIVO.Resources.Employees.Employee CreateBy
        {
            // Resolves the Employee entity for CreateById through CreateByProperty, which is
            // registered against CreateByIdProperty.
            get { return this.GetRefEntity(CreateByProperty); }
            set { this.SetRefEntity(CreateByProperty, value); }
        }


        /// <summary>
        /// Produces the query result by resolving InspectionController from AppRuntime.Service at
        /// each call and passing this whole criteria object, so every filter property above reaches
        /// the controller unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<InspectionController>().GetInventoryInspections(this);
        }
    }
}
