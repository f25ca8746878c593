/*
 * Defines a persisted stock transfer bill: a warehouse-to-warehouse and
 * organisation-to-organisation movement with its dates, people, flags, detail rows, serial numbers
 * and requirement rows, all stored as registered managed properties. Each CLR property only
 * forwards to GetProperty/SetProperty or to the reference id and entity accessors, so every value
 * lives in the entity's managed property store. OnPropertyChanged is the one place with logic.
 * When the source warehouse reference changes internally, it derives the in-transit location
 * PickTo from that warehouse and then calls RuleChange. RuleChange re-selects the assign and
 * turnover rules of every requirement row for the new warehouse. When OrderType changes from any
 * source, it replaces Transaction with the first transaction found for that type.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses.Stations;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Inventory.Strategy;
using CYVIVO.WMS.Common;
using CYVIVO.Items;
using CYVIVO.Common.Prints;
using CYVIVO.EventMessages;
using CYVIVO.Core.Configs;
using CYVIVO.WMS.INV.Allocate.Configs;
using CYVIVO.ManagedProperty;


namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 库存调拨
    /// </summary>
    [System.Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(InventoryAllocateNoConfig))]
    [ConditionQueryType(typeof(InventoryAllocateCriteria))]
    [BillPrintable(typeof(InventoryAllocatePrintable))]
    [Label("库存调拨")]
    [DisplayMember("No")]
    public class InventoryAllocate : BaseBill
    {
        /// <summary>
        /// Looks the service up in AppRuntime.Service on every call, with nothing cached in this
        /// class, so each change notification and each RuleChange run resolves its controllers
        /// afresh.
        /// </summary>
        private static T Resolve<T>() where T : IService
            => AppRuntime.Service.Resolve<T>();

        /// <summary>
        /// 操作类型
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<InventoryAllocate>.Register(e => e.OrderType);
        /// <summary>
        /// 操作类型
        /// </summary>
        public OrderType OrderType
        {
            // Reads the enum from the managed store; a change here is picked up by
            // OnPropertyChanged.
            get { return GetProperty(OrderTypeProperty); }
            // Assigning a new order type leads OnPropertyChanged to overwrite Transaction, so any
            // Transaction set before OrderType is replaced; set OrderType first if both are given.
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<InventoryAllocate>.RegisterRefId<double>(e => e.TransactionId, ReferenceType.Normal);
        /// <summary>
        /// 单据小类
        /// </summary>
        public double TransactionId
        {
            // Raw id of the transaction subtype, stored as a double; Transaction below is the
            // entity view of the same reference.
            get { return GetRefId(TransactionIdProperty); }
            set { SetRefId(TransactionIdProperty, value); }
        }
        /// <summary>
        /// Registered with TransactionIdProperty as its id, so this entity reference and
        /// TransactionId describe one link.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<InventoryAllocate>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        public Transaction Transaction
        {
            // Resolves the Transaction entity for the stored TransactionId through the framework's
            // reference accessor.
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }

        /// <summary>
        /// 原因描述
        /// </summary>
        [Label("原因描述")]
        [MaxLength(2000)]
        public static readonly Property<string> ReasonDescProperty = P<InventoryAllocate>.Register(e => e.ReasonDesc);
        /// <summary>
        /// 原因描述
        /// </summary>
        public string ReasonDesc
        {
            // Free-text reason, capped by the MaxLength(2000) attribute on its property; it is
            // independent of the Reason reference further down.
            get { return GetProperty(ReasonDescProperty); }
            set { SetProperty(ReasonDescProperty, value); }
        }

        /// <summary>
        /// 事务日期
        /// </summary>
        [Label("事务日期")]
        public static readonly Property<DateTime> TransDateProperty = P<InventoryAllocate>.Register(e => e.TransDate);
        /// <summary>
        /// 事务日期
        /// </summary>
        public DateTime TransDate
        {
            // Non-nullable, so it always yields a DateTime value, unlike ReleaseDate and
            // AuditDate.
            get { return GetProperty(TransDateProperty); }
            set { SetProperty(TransDateProperty, value); }
        }

        /// <summary>
        /// 任务释放日期
        /// </summary>
        [Label("任务释放日期")]
        public static readonly Property<DateTime?> ReleaseDateProperty = P<InventoryAllocate>.Register(e => e.ReleaseDate);
        /// <summary>
        /// 任务释放日期
        /// </summary>
        public DateTime? ReleaseDate
        {
            // Nullable, so a bill can carry no release date at all.
            get { return GetProperty(ReleaseDateProperty); }
            set { SetProperty(ReleaseDateProperty, value); }
        }

        /// <summary>
        /// 审核时间
        /// </summary>
        [Label("审核时间")]
        public static readonly Property<DateTime?> AuditDateProperty = P<InventoryAllocate>.Register(e => e.AuditDate);
        /// <summary>
        /// 审核时间
        /// </summary>
        public DateTime? AuditDate
        {
            // Nullable like ReleaseDate; paired with AuditById and AuditBy below, though nothing
            // in this class sets them together.
            get { return GetProperty(AuditDateProperty); }
            set { SetProperty(AuditDateProperty, value); }
        }

        /// <summary>
        /// 来源单号
        /// </summary>
        [Label("来源单号")]
        [MaxLength(80)]
        public static readonly Property<string> SourceNoProperty = P<InventoryAllocate>.Register(e => e.SourceNo);
        /// <summary>
        /// 来源单号
        /// </summary>
        public string SourceNo
        {
            // Source document number, limited to 80 characters by its attribute.
            get { return GetProperty(SourceNoProperty); }
            set { SetProperty(SourceNoProperty, value); }
        }

        /// <summary>
        /// 明细
        /// </summary>
        [Label("明细")]
        public static readonly ListProperty<EntityList<InventoryAllocateDetail>> InventoryAllocateDetailListProperty = P<InventoryAllocate>.RegisterList(e => e.InventoryAllocateDetailList);
        /// <summary>
        /// 明细
        /// </summary>
        public EntityList<InventoryAllocateDetail> InventoryAllocateDetailList
        {
            // No setter: callers change detail rows through the returned list instead of replacing
            // it.
            get { return GetLazyList(InventoryAllocateDetailListProperty); }
        }

        /// <summary>
        /// 来源仓库
        /// </summary>
        [Label("来源仓库")] 
        public static readonly IRefIdProperty SourceWHIdProperty = P<InventoryAllocate>.RegisterRefId<double>(e => e.SourceWHId, ReferenceType.Normal);
        /// <summary>
        /// 来源仓库
        /// </summary>
        public double SourceWHId
        {
            // Id half of the source warehouse reference; RuleChange requires it to be greater than
            // zero before it assigns any rules.
            get { return GetRefId(SourceWHIdProperty); }
            set { SetRefId(SourceWHIdProperty, value); }
        }
        /// <summary>
        /// The change handler compares against this entity property's name, not against
        /// SourceWHIdProperty's.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> SourceWHProperty = P<InventoryAllocate>.RegisterRef(e => e.SourceWH, SourceWHIdProperty);
        public Warehouse SourceWH
        {
            // Resolves the Warehouse entity for SourceWHId.
            get { return GetRefEntity(SourceWHProperty); }
            // Internal changes to this reference make OnPropertyChanged recompute PickTo and the
            // requirement rules.
            set { SetRefEntity(SourceWHProperty, value); }
        }
        
        /// <summary>
        /// 来源仓库类型
        /// </summary>
        [Label("来源仓库类型")] 
        public static readonly Property<LibraryType> SourceWhTypeProperty = P<InventoryAllocate>.RegisterView(e => e.SourceWhType, p => p.SourceWH.LibraryType);
        /// <summary>
        /// Read-only view registered on SourceWH.LibraryType, so it follows whatever warehouse is
        /// referenced and has no setter.
        /// </summary>
        public LibraryType SourceWhType
        {
            // Served from the managed store via the view registration instead of being computed in
            // this getter.
            get { return this.GetProperty(SourceWhTypeProperty); }
        }
        /// <summary>
        /// View of SourceWH.Name, read-only like SourceWhType.
        /// </summary>
        public static readonly Property<string> SourceWHNameProperty = P<InventoryAllocate>.RegisterView(e => e.SourceWHName, p => p.SourceWH.Name);
        public string SourceWHName
        {
            // Returns the name projected from the source warehouse through the view registration.
            get { return this.GetProperty(SourceWHNameProperty); }
        }

        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<SourceType> SourceTypeProperty = P<InventoryAllocate>.Register(e => e.SourceType);
        /// <summary>
        /// 来源
        /// </summary>
        public SourceType SourceType
        {
            // Plain stored enum; nothing in this class reads it.
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }
     
        /// <summary>
        /// 目标仓库
        /// </summary>
        [Label("目标仓库")] 
        public static readonly IRefIdProperty TargetWHIdProperty = P<InventoryAllocate>.RegisterRefId<double>(e => e.TargetWHId, ReferenceType.Normal);
        /// <summary>
        /// 目标仓库
        /// </summary>
        public double TargetWHId
        {
            // Id half of the target warehouse reference.
            get { return GetRefId(TargetWHIdProperty); }
            set { SetRefId(TargetWHIdProperty, value); }
        }
        /// <summary>
        /// Registered against TargetWHIdProperty as its id column.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> TargetWHProperty = P<InventoryAllocate>.RegisterRef(e => e.TargetWH, TargetWHIdProperty);
        /// <summary>
        /// Unlike SourceWH, a change to the target warehouse triggers no extra logic in
        /// OnPropertyChanged.
        /// </summary>
        public Warehouse TargetWH
        {
            // Resolves the Warehouse entity for TargetWHId.
            get { return GetRefEntity(TargetWHProperty); }
            set { SetRefEntity(TargetWHProperty, value); }
        }
        
        /// <summary>
        /// 目标仓库类型
        /// </summary>
        [Label("目标仓库类型")] 
        public static readonly Property<LibraryType> TargetWhTypeProperty = P<InventoryAllocate>.RegisterView(e => e.TargetWhType, p => p.TargetWH.LibraryType);
        /// <summary>
        /// Read-only view of TargetWH.LibraryType.
        /// </summary>
        public LibraryType TargetWhType
        {
            // Served from the managed store via the view registration.
            get { return this.GetProperty(TargetWhTypeProperty); }
        }
        /// <summary>
        /// View of TargetWH.Name, read-only.
        /// </summary>
        public static readonly Property<string> TargetWHNameProperty = P<InventoryAllocate>.RegisterView(e => e.TargetWHName, p => p.TargetWH.Name);
        public string TargetWHName
        {
            // Returns the target warehouse name projected through the view registration.
            get { return this.GetProperty(TargetWHNameProperty); }
        }        
	
        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<AllocateState> AllocateStateProperty = P<InventoryAllocate>.Register(e => e.AllocateState);
        /// <summary>
        /// 单据状态
        /// </summary>
        public AllocateState AllocateState
        {
            // Bill status; this class neither checks nor changes it.
            get { return GetProperty(AllocateStateProperty); }
            set { SetProperty(AllocateStateProperty, value); }
        }

        /// <summary>
        /// 需求
        /// </summary>
        [Label("需求")]
        public static readonly ListProperty<EntityList<Requirement>> RequirementListProperty = P<InventoryAllocate>.RegisterList(e => e.RequirementList);
        /// <summary>
        /// 需求
        /// </summary>
        public EntityList<Requirement> RequirementList
        {
            // Rows whose AssignRuleId, AssignRule, TurnOverRuleId and TurnOverRule RuleChange
            // rewrites when the source warehouse changes; no setter, so rows are edited in place.
            get { return GetLazyList(RequirementListProperty); }
        }

        /// <summary>
        /// 任务优先级
        /// </summary>
        [Label("任务优先级")]
        public static readonly Property<TaskLevel> TaskLevelProperty = P<InventoryAllocate>.Register(e => e.TaskLevel);
        /// <summary>
        /// 任务优先级
        /// </summary>
        public TaskLevel TaskLevel
        {
            // Task priority stored as an enum.
            get { return GetProperty(TaskLevelProperty); }
            set { SetProperty(TaskLevelProperty, value); }
        }
        /// <summary>
        /// Registered as a double reference id, but the accessor below reads and writes it through
        /// the nullable id methods.
        /// </summary>
        public static readonly IRefIdProperty ReleaseByIdProperty = P<InventoryAllocate>.RegisterRefId<double>(e => e.ReleaseById, ReferenceType.Normal);
        /// <summary>
        /// Exposed as double?, so a bill with no releasing employee reads as null.
        /// </summary>
        public double? ReleaseById
        {
            get { return (double?)GetRefNullableId(ReleaseByIdProperty); }
            set { SetRefNullableId(ReleaseByIdProperty, value); }
        }
        /// <summary>
        /// Employee reference tied to ReleaseByIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Employee> ReleaseByProperty = P<InventoryAllocate>.RegisterRef(e => e.ReleaseBy, ReleaseByIdProperty);
        public Employee ReleaseBy
        {
            // Resolves the releasing employee for ReleaseById.
            get { return GetRefEntity(ReleaseByProperty); }
            set { SetRefEntity(ReleaseByProperty, value); }
        }
        /// <summary>
        /// Read-only view of ReleaseBy.Name.
        /// </summary>
        public static readonly Property<string> ReleaseByNameProperty = P<InventoryAllocate>.RegisterView(e => e.ReleaseByName, p => p.ReleaseBy.Name);
        public string ReleaseByName
        {
            // Returns the releasing employee's name through the view registration.
            get { return this.GetProperty(ReleaseByNameProperty); }
        }

         

        /// <summary>
        /// 指派操作员
        /// </summary>
        [Label("指派操作员")]
        public static readonly IRefIdProperty OutboundOperatorIdProperty = P<InventoryAllocate>.RegisterRefId<double>(e => e.OutboundOperatorId, ReferenceType.Normal);
        /// <summary>
        /// Nullable id of the assigned outbound operator, handled through the nullable id
        /// accessors.
        /// </summary>
        public double? OutboundOperatorId
        {
            // Casts the framework's nullable id to double? for callers.
            get { return (double?)GetRefNullableId(OutboundOperatorIdProperty); }
            set { SetRefNullableId(OutboundOperatorIdProperty, value); }
        }
        /// <summary>
        /// Employee reference tied to OutboundOperatorIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Employee> OutboundOperatorProperty = P<InventoryAllocate>.RegisterRef(e => e.OutboundOperator, OutboundOperatorIdProperty);
        public Employee OutboundOperator
        {
            // Resolves the assigned operator for OutboundOperatorId.
            get { return GetRefEntity(OutboundOperatorProperty); }
            set { SetRefEntity(OutboundOperatorProperty, value); }
        }
        /// <summary>
        /// Read-only view of OutboundOperator.Name.
        /// </summary>
        public static readonly Property<string> OutboundOperatorNameProperty = P<InventoryAllocate>.RegisterView(e => e.OutboundOperatorName, p => p.OutboundOperator.Name);
        public string OutboundOperatorName
        {
            // Returns the operator's name through the view registration.
            get { return this.GetProperty(OutboundOperatorNameProperty); }
        }

        /// <summary>
        /// 操作原因
        /// </summary>
        [Label("操作原因")]
        public static readonly IRefIdProperty ReasonIdProperty = P<InventoryAllocate>.RegisterRefId<double>(e => e.ReasonId, ReferenceType.Normal);
        /// <summary>
        /// 操作原因
        /// </summary>
        public double? ReasonId
        {
            // Nullable id of the structured reason, separate from the free-text ReasonDesc.
            get { return (double?)GetRefNullableId(ReasonIdProperty); }
            set { SetRefNullableId(ReasonIdProperty, value); }
        }
        /// <summary>
        /// Reason entity reference tied to ReasonIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Reason> ReasonProperty = P<InventoryAllocate>.RegisterRef(e => e.Reason, ReasonIdProperty);
        public Reason Reason
        {
            // Resolves the Reason entity for ReasonId.
            get { return GetRefEntity(ReasonProperty); }
            set { SetRefEntity(ReasonProperty, value); }
        }
        
        /// <summary>
        /// 原因名称
        /// </summary>
        [Label("原因名称")]
        [MaxLength(80)]
        public static readonly Property<string> ReasonNameProperty = P<InventoryAllocate>.RegisterView(e => e.ReasonName, p => p.Reason.Name);
        /// <summary>
        /// Read-only view of Reason.Name; its MaxLength attribute sits on a projected value, not an
        /// editable field.
        /// </summary>
        public string ReasonName
        {
            // Returns the reason name through the view registration.
            get { return this.GetProperty(ReasonNameProperty); }
        }

        /// <summary>
        /// 在途库位
        /// </summary>
        [Label("在途库位")]
        public static readonly IRefIdProperty PickToIdProperty = P<InventoryAllocate>.RegisterRefId<double>(e => e.PickToId, ReferenceType.Normal);
        /// <summary>
        /// 在途库位
        /// </summary>
        public double PickToId
        {
            // Non-nullable id of the in-transit location. OnPropertyChanged sets its reference
            // from the source warehouse and clears it when the source warehouse becomes null.
            get { return GetRefId(PickToIdProperty); }
            set { SetRefId(PickToIdProperty, value); }
        }
        /// <summary>
        /// StorageLocation reference tied to PickToIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> PickToProperty = P<InventoryAllocate>.RegisterRef(e => e.PickTo, PickToIdProperty);
        public StorageLocation PickTo
        {
            // Resolves the in-transit StorageLocation for PickToId.
            get { return GetRefEntity(PickToProperty); }
            // Also assigned by OnPropertyChanged, so a value set by hand is overwritten the next
            // time the source warehouse changes internally.
            set { SetRefEntity(PickToProperty, value); }
        }
        /// <summary>
        /// Read-only view of PickTo.Name.
        /// </summary>
        public static readonly Property<string> PickToNameProperty = P<InventoryAllocate>.RegisterView(e => e.PickToName, p => p.PickTo.Name);
        public string PickToName
        {
            // Returns the in-transit location's name through the view registration.
            get { return this.GetProperty(PickToNameProperty); }
        }
       
        /// <summary>
        /// Nullable reference id of the auditing employee.
        /// </summary>
        [Label("审核人")]
        public static readonly IRefIdProperty AuditByIdProperty = P<InventoryAllocate>.RegisterRefId<double>(e => e.AuditById, ReferenceType.Normal);
        public double? AuditById
        {
            // Casts the nullable id to double?, so an unaudited bill can read null here.
            get { return (double?)GetRefNullableId(AuditByIdProperty); }
            set { SetRefNullableId(AuditByIdProperty, value); }
        }
        /// <summary>
        /// Employee reference tied to AuditByIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Employee> AuditByProperty = P<InventoryAllocate>.RegisterRef(e => e.AuditBy, AuditByIdProperty);
        public Employee AuditBy
        {
            // Resolves the auditing employee for AuditById.
            get { return GetRefEntity(AuditByProperty); }
            set { SetRefEntity(AuditByProperty, value); }
        }        
        /// <summary>
        /// 审核人名称
        /// </summary>
        [Label("审核人名称")]
        [MaxLength(80)]
        public static readonly Property<string> AuditByNameProperty = P<InventoryAllocate>.RegisterView(e => e.AuditByName, p => p.AuditBy.Name);
        /// <summary>
        /// Read-only view of AuditBy.Name.
        /// </summary>
        public string AuditByName
        {
            // Returns the auditor's name through the view registration.
            get { return this.GetProperty(AuditByNameProperty); }
        }
		
        /// <summary>
        /// 序列号
        /// </summary>
		[Label("序列号")]
        public static readonly ListProperty<EntityList<InventoryAllocateSn>> InventoryAllocateSnListProperty = P<InventoryAllocate>.RegisterList(e => e.InventoryAllocateSnList);
        /// <summary>
        /// 序列号
        /// </summary>
        public EntityList<InventoryAllocateSn> InventoryAllocateSnList
        {
            // No setter: serial number rows are added and removed through the returned list.
            get { return GetLazyList(InventoryAllocateSnListProperty); }
        }				

        /// <summary>
        /// Stored flag: nothing in this class derives it from InventoryAllocateDetailList, so it
        /// changes only when assigned.
        /// </summary>
        public static readonly Property<bool> HasDetailProperty = P<InventoryAllocate>.Register(e => e.HasDetail);
        /// <summary>
        /// 是否有明细
        /// </summary>
        public bool HasDetail
        {
            // Reads the stored flag as is, with no check against the detail rows.
            get { return GetProperty(HasDetailProperty); }
            set { SetProperty(HasDetailProperty, value); }
        }

        /// <summary>
        /// 无需求调拨
        /// </summary>
        [Label("无需求调拨")]
        public static readonly Property<bool?> IsDemandAllocateProperty = P<InventoryAllocate>.Register(e => e.IsDemandAllocate);
        /// <summary>
        /// 无需求调拨
        /// </summary>
        public bool? IsDemandAllocate
        {
            // Three-valued flag: true, false and null are all distinct states in the store.
            get { return GetProperty(IsDemandAllocateProperty); }
            set { SetProperty(IsDemandAllocateProperty, value); }
        }

        /// <summary>
        /// 是否有需求
        /// </summary>
        public static readonly Property<bool> HasRequirementProperty = P<InventoryAllocate>.Register(e => e.HasRequirement);
        /// <summary>
        /// Stored flag like HasDetail; this class never computes it from RequirementList.
        /// </summary>
        public bool HasRequirement
        {
            get { return GetProperty(HasRequirementProperty); }
            set { SetProperty(HasRequirementProperty, value); }
        }

        /// <summary>
        /// 货主编码
        /// </summary>
        [Label("货主编码")]
        [MaxLength(80)]
        public static readonly Property<string> ShipperCodeProperty = P<InventoryAllocate>.Register(e => e.ShipperCode);
        /// <summary>
        /// 货主编码
        /// </summary>
        public string ShipperCode
        {
            // Shipper code capped at 80 characters by its attribute.
            get { return GetProperty(ShipperCodeProperty); }
            set { SetProperty(ShipperCodeProperty, value); }
        }

        /// <summary>
        /// 按包装分配
        /// </summary>
        [Label("按包装分配")]
        public static readonly Property<bool> IsAssignByPackProperty = P<InventoryAllocate>.Register(e => e.IsAssignByPack);
        /// <summary>
        /// 按包装分配
        /// </summary>
        public bool IsAssignByPack
        {
            // Plain stored flag; this class applies no logic to it.
            get { return GetProperty(IsAssignByPackProperty); }
            set { SetProperty(IsAssignByPackProperty, value); }
        }

        /// <summary>
        /// 包装号（整包调拨时的父标签）
        /// </summary>
        [Label("包装号")]
        public static readonly Property<string> PackageNoProperty = P<InventoryAllocate>.Register(e => e.PackageNo);
        /// <summary>
        /// Parent package label; a plain string, not a reference property.
        /// </summary>
        public string PackageNo { get { return GetProperty(PackageNoProperty); } set { SetProperty(PackageNoProperty, value); } }

        /// <summary>
        /// 工序Id
        /// </summary>
        [Label("工序")]
        public static readonly Property<double?> ProcessIdProperty = P<InventoryAllocate>.Register(e => e.ProcessId);
        /// <summary>
        /// Plain nullable double rather than a reference id, so it has no linked entity or name
        /// view.
        /// </summary>
        public double? ProcessId { get { return GetProperty(ProcessIdProperty); } set { SetProperty(ProcessIdProperty, value); } }

        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<InventoryAllocate>.Register(e => e.ProductionNoteNo);
        /// <summary>
        /// Production notice number kept as free text.
        /// </summary>
        public string ProductionNoteNo { get { return GetProperty(ProductionNoteNoProperty); } set { SetProperty(ProductionNoteNoProperty, value); } }

        /// <summary>
        /// 库存转移类型
        /// </summary>
        [Label("库存转移类型")]
        public static readonly Property<OnhandMoveType?> OnhandMoveTypeProperty = P<InventoryAllocate>.Register(e => e.OnhandMoveType);
        /// <summary>
        /// Nullable enum, so a bill can leave the move type unset.
        /// </summary>
        public OnhandMoveType? OnhandMoveType { get { return GetProperty(OnhandMoveTypeProperty); } set { SetProperty(OnhandMoveTypeProperty, value); } }

        /// <summary>
        /// 调拨单主类型（数据权限、程序判定用）
        /// </summary>
        [Label("调拨单主类型")]
        public static readonly Property<AllocateBillType?> AllocateBillTypeProperty = P<InventoryAllocate>.Register(e => e.AllocateBillType);
        /// <summary>
        /// Nullable enum; this class stores it without reading it.
        /// </summary>
        public AllocateBillType? AllocateBillType { get { return GetProperty(AllocateBillTypeProperty); } set { SetProperty(AllocateBillTypeProperty, value); } }

        /// <summary>
        /// 跨组织调拨
        /// </summary>
        [Label("跨组织调拨")]
        public static readonly Property<bool> IsCrossOrgAllotProperty = P<InventoryAllocate>.Register(e => e.IsCrossOrgAllot);
        /// <summary>
        /// 跨组织调拨
        /// </summary>
        public bool IsCrossOrgAllot
        {
            // Stored flag; this class does not compare SourceOrgId with TargetOrgId to set it.
            get { return GetProperty(IsCrossOrgAllotProperty); }
            set { SetProperty(IsCrossOrgAllotProperty, value); }
        }

        /// <summary>
        /// 来源库存组织
        /// </summary>
        [Label("来源库存组织")] 
        public static readonly IRefIdProperty SourceOrgIdProperty = P<InventoryAllocate>.RegisterRefId<double>(e => e.SourceOrgId, ReferenceType.Normal);
        /// <summary>
        /// Nullable id of the source inventory organisation.
        /// </summary>
        public double? SourceOrgId
        {
            get { return (double?)GetRefNullableId(SourceOrgIdProperty); }
            set { SetRefNullableId(SourceOrgIdProperty, value); }
        }
        /// <summary>
        /// InvOrg reference tied to SourceOrgIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<InvOrg> SourceOrgProperty = P<InventoryAllocate>.RegisterRef(e => e.SourceOrg, SourceOrgIdProperty);
        public InvOrg SourceOrg
        {
            // Resolves the source organisation for SourceOrgId.
            get { return GetRefEntity(SourceOrgProperty); }
            set { SetRefEntity(SourceOrgProperty, value); }
        }
        /// <summary>
        /// 来源库存组织
        /// </summary>
        [Label("来源库存组织")]
        public static readonly Property<string> SourceOrgNameProperty = P<InventoryAllocate>.RegisterView(e => e.SourceOrgName, p => p.SourceOrg.Name);
        /// <summary>
        /// 来源库存组织
        /// </summary>
        public string SourceOrgName
        {
            // Returns SourceOrg.Name through the view registration; there is no setter.
            get { return this.GetProperty(SourceOrgNameProperty); }
        }

        /// <summary>
        /// 目标库存组织
        /// </summary>
        [Label("目标库存组织")] 
        public static readonly IRefIdProperty TargetOrgIdProperty = P<InventoryAllocate>.RegisterRefId<double>(e => e.TargetOrgId, ReferenceType.Normal);
        /// <summary>
        /// Nullable id of the target inventory organisation.
        /// </summary>
        public double? TargetOrgId
        {
            get { return (double?)GetRefNullableId(TargetOrgIdProperty); }
            set { SetRefNullableId(TargetOrgIdProperty, value); }
        }
        /// <summary>
        /// InvOrg reference tied to TargetOrgIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<InvOrg> TargetOrgProperty = P<InventoryAllocate>.RegisterRef(e => e.TargetOrg, TargetOrgIdProperty);
        public InvOrg TargetOrg
        {
            // Resolves the target organisation for TargetOrgId.
            get { return GetRefEntity(TargetOrgProperty); }
            set { SetRefEntity(TargetOrgProperty, value); }
        }
        /// <summary>
        /// 目标库存组织
        /// </summary>
        [Label("目标库存组织")]
        public static readonly Property<string> TargetOrgNameProperty = P<InventoryAllocate>.RegisterView(e => e.TargetOrgName, p => p.TargetOrg.Name);
        /// <summary>
        /// 目标库存组织
        /// </summary>
        public string TargetOrgName
        {
            // Returns TargetOrg.Name through the view registration.
            get { return this.GetProperty(TargetOrgNameProperty); }
        }

        /// <summary>
        /// 出库站台
        /// </summary>
        [Label("出库站台")]
        public static readonly IRefIdProperty StationIdProperty = P<InventoryAllocate>.RegisterRefId<double>(e => e.StationId, ReferenceType.Normal);
        /// <summary>
        /// Nullable id of the outbound station.
        /// </summary>
        public double? StationId
        {
            get { return (double?)GetRefNullableId(StationIdProperty); }
            set { SetRefNullableId(StationIdProperty, value); }
        }
        /// <summary>
        /// Station reference tied to StationIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Station> StationProperty = P<InventoryAllocate>.RegisterRef(e => e.Station, StationIdProperty);
        public Station Station
        {
            // Resolves the Station entity for StationId.
            get { return GetRefEntity(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }

        /// <summary>
        /// Recommended station is kept as a plain string, separate from and not synced with the
        /// Station reference above.
        /// </summary>
        [Label("推荐站台")]
        public static readonly Property<string> RecommendStationProperty = P<InventoryAllocate>.Register(e => e.RecommendStation);
        /// <summary>
        /// Stores and returns the string unchanged.
        /// </summary>
        public string RecommendStation { get { return GetProperty(RecommendStationProperty); } set { SetProperty(RecommendStationProperty, value); } }

        /// <summary>
        /// 是否已发货
        /// </summary>
        [Label("是否已发货")]
        public static readonly Property<bool> IsDeliveredProperty = P<InventoryAllocate>.Register(e => e.IsDelivered);
        /// <summary>
        /// 是否已发货
        /// </summary>
        public bool IsDelivered
        {
            // Stored delivery flag with no logic attached in this class.
            get { return GetProperty(IsDeliveredProperty); }
            set { SetProperty(IsDeliveredProperty, value); }
        }
		
        /// <summary>
        /// 必填字段是否已修改
        /// </summary>
        [Label("必填字段是否已修改")]
        public static readonly Property<bool> IsMustEditProperty = P<InventoryAllocate>.Register(e => e.IsMustEdit);
        /// <summary>
        /// 必填字段是否已修改
        /// </summary>
        public bool IsMustEdit
        {
            // Stored flag; this class neither sets nor reads it.
            get { return GetProperty(IsMustEditProperty); }
            set { SetProperty(IsMustEditProperty, value); }
        }	
		
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<InventoryAllocate>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Unlike ReasonDesc, this property carries no MaxLength attribute.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }	

        /// <summary>
        /// Holds the only logic in the class. The base handler runs first, then two independent
        /// name checks: one for the source warehouse reference and one for the order type.
        /// </summary>
        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            // Calling the base first lets the framework finish its own handling before this
            // override changes further properties.
            base.OnPropertyChanged(e);
            
            // Only changes tagged FromInternal reach the warehouse logic; changes from any other
            // source leave PickTo and the requirement rules as they were.
            if (e.Source == ManagedPropertyChangedSource.FromInternal)
            {
                // Properties are matched by Name, and only SourceWHProperty triggers this branch.
                if (e.Property.Name == SourceWHProperty.Name)
                {                    
                    // With no source warehouse, only PickTo is cleared; RuleChange is not called,
                    // so requirement rows keep their earlier rule ids.
                    if (SourceWH == null)
                    {
                        // Clearing the reference leaves no in-transit location on the bill.
                        this.PickTo = null;

                    }
                    else
                    {
                        // Asks the warehouse controller for that warehouse's in-transit location;
                        // whatever it returns, including null, becomes PickTo.
                        this.PickTo = Resolve<WarehouseController>().GetPickToStorageLocation(this.SourceWHId);
                        // Passes this bill so every requirement row gets rules matching the new
                        // source warehouse.
                        this.RuleChange(this);
                    }
                }
            }

            // Runs whatever the change source is, unlike the warehouse check above.
            if (e.Property.Name == OrderTypeProperty.Name)
            {
                // The null-conditional plus FirstOrDefault sets Transaction to null when the
                // controller returns null or an empty set. If assigning Transaction raises another
                // notification, it matches neither check, so the handler does not loop.
                Transaction = Resolve<TransactionController>().GetTransactions((OrderType)OrderType)?.FirstOrDefault();
            }
        }
       
        /// <summary>
        /// For each requirement row, sets an assign rule and a turnover rule: first from the
        /// item-and-warehouse IO limit, else from the default rule if it is Active, else clearing
        /// both id and entity. For example, with an IO limit giving AssignRuleId 12 and no
        /// TurnOverRuleId, and an active default turnover rule with Id 7, the row ends with
        /// AssignRuleId 12 and TurnOverRuleId 7.
        /// </summary>
        private void RuleChange(InventoryAllocate invAllocate)
        {
            // Both controllers are resolved once per call, outside the row loop.
            var ruleController = Resolve<RuleController>();
            // Supplies the per-item, per-warehouse IO limit data.
            var itemCtl = Resolve<ItemExtController>();
            // With no requirement rows, the method changes nothing.
            if (invAllocate.RequirementList.Count > 0)
            {
                // Updates each row in place; no rows are added or removed.
                invAllocate.RequirementList.ForEach(p =>
                {
                    // Needs both a positive item id and a positive source warehouse id; otherwise
                    // the else branch clears all four rule fields.
                    if (p.ItemId > 0 && invAllocate.SourceWHId > 0)
                    {
                        // The item and warehouse ids are copied into locals and passed to the
                        // lookup below.
                        var itemId = p.ItemId;
                        var whId = invAllocate.SourceWHId;
                        // Fetched once per row and reused for both the assign and the turnover
                        // decision; a null result sends both to the default-rule path.
                        var ioLimitObj = itemCtl.GetItemIOLimitData(itemId, whId);

                        //重新赋值分配规则
                        if (ioLimitObj != null && ioLimitObj.AssignRuleId.HasValue)
                        {
                            // An item-level rule takes priority over the default, whatever the
                            // default's state.
                            p.AssignRuleId = ioLimitObj.AssignRuleId.Value;
                        }
                        else
                        {
                            // Queried again for each row that lacks an item-level assign rule,
                            // since nothing here caches it.
                            var assignDefaultRuleObj = ruleController.GetAssignRuleData(string.Empty, true);
                            // A default rule that was found but is not Active is treated like no
                            // rule at all.
                            if (assignDefaultRuleObj != null && assignDefaultRuleObj.State == CYVIVO.Domain.State.Active)
                            {
                                // Only the id is set here; the AssignRule entity is left to the
                                // reference accessors.
                                p.AssignRuleId = assignDefaultRuleObj.Id;
                            }
                            else
                            {
                                // Both the id (0) and the entity (null) are cleared, so neither
                                // holds a stale rule.
                                p.AssignRuleId = 0d;
                                // Drops any loaded AssignRule entity along with the id.
                                p.AssignRule = null;
                            }
                        }

                        //重新赋值翻仓规则
                        if (ioLimitObj != null && ioLimitObj.TurnOverRuleId.HasValue)
                        {
                            // An item-level turnover rule overrides any default.
                            p.TurnOverRuleId = ioLimitObj.TurnOverRuleId.Value;
                        }
                        else
                        {

                            // Same fallback as the assign rule, but through the turnover-rule
                            // lookup.
                            var tifDefaultRuleObj = ruleController.GetTurnOverRuleData(string.Empty, true);
                            // Only an Active default turnover rule is applied.
                            if (tifDefaultRuleObj != null && tifDefaultRuleObj.State == CYVIVO.Domain.State.Active)
                            {
                                // Takes the default turnover rule's id.
                                p.TurnOverRuleId = tifDefaultRuleObj.Id;
                            }
                            else
                            {
                                // Cleared to 0 and null when no usable turnover rule exists.
                                p.TurnOverRuleId = 0d;
                                // Drops any loaded TurnOverRule entity along with the id.
                                p.TurnOverRule = null;
                            }

                        }
                    }
                    else
                    {
                        // Rows with no positive item id, or a bill with no positive source
                        // warehouse id, lose both rules.
                        p.AssignRuleId = 0d;
                        // Clears the assign rule entity along with its id.
                        p.AssignRule = null;
                        // The turnover rule is cleared together with the assign rule.
                        p.TurnOverRuleId = 0d;
                        // Clears the turnover rule entity along with its id.
                        p.TurnOverRule = null;
                    }
                });


            }

        }
    }
}
