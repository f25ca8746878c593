/*
 * Defines the persisted record of an audit of a failed inspection: the inspection number, batch,
 * quantity, inspection mode and type, the item, factory and warehouse it concerns, the audit
 * state, the chosen process mode and who decided it and when. Each value is a managed property
 * registered once through P<FailedListAudit> and read or written through GetProperty/SetProperty,
 * so the framework stores values rather than backing fields. References are pairs of an id
 * property and an entity property registered against that id, and the view properties read through
 * those references. FailedListAuditConfig maps the entity to its table, keeps DisplayAuditors out
 * of the columns, and adds indexes for common filters.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Core.Inspections;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.EventMessages;
using CYVIVO.DataAuth;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;

namespace CYVIVO.QMS.AuditFailedList
{
    /// <summary>
    /// Queries by condition are built from FailedListAuditCriteria, and InspNo is what is shown
    /// when a record is displayed; the two EntityDataAuth attributes tie row visibility to
    /// FactoryId through EmployeeEnterprise and to WarehouseId through WarehouseEmployee.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(FailedListAuditCriteria))]
    [EntityDataAuth(typeof(EmployeeEnterprise), "FactoryId", true)]
    [EntityDataAuth(typeof(WarehouseEmployee), "WarehouseId", true)]
    [DisplayMember("InspNo")]
    [Label("不合格审核")]
    public class FailedListAudit : DataEntity
    {
        #region Property
        /// <summary>
        /// Registered with Register, not RegisterRefId, so BillId is kept as a plain non-nullable
        /// number with no reference behind it and reads 0 when never set.
        /// </summary>
        [Label("单据ID")]
        public static readonly Property<double> BillIdProperty = P<FailedListAudit>.Register(e => e.BillId);
        public double BillId
        {
            get { return GetProperty(BillIdProperty); }
            set { this.SetProperty(BillIdProperty, value); }
        }

        [Label("检验单号")]
        public static readonly Property<string> InspNoProperty =
            P<FailedListAudit>.Register(e => e.InspNo);
        public string InspNo
        {
            get { return this.GetProperty(InspNoProperty); }
            set { this.SetProperty(InspNoProperty, value); }
        }

        /// <summary>
        /// Nullable, so a record can exist before a quantity is known; callers must handle null
        /// rather than assume 0.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal?> QtyProperty =
            P<FailedListAudit>.Register(e => e.Qty);
        public decimal? Qty
        {
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        [Label("批次号")]
        public static readonly Property<string> BatchNoProperty =
            P<FailedListAudit>.Register(e => e.BatchNo);
        public string BatchNo
        {
            get { return this.GetProperty(BatchNoProperty); }
            set { this.SetProperty(BatchNoProperty, value); }
        }

        [Label("检验方式")]
        public static readonly Property<string> InspectionModeNameProperty =
            P<FailedListAudit>.Register(e => e.InspectionModeName);
        public string InspectionModeName
        {
            get { return this.GetProperty(InspectionModeNameProperty); }
            set { this.SetProperty(InspectionModeNameProperty, value); }
        }

        /// <summary>
        /// Child list of employees allowed to audit this record; GetLazyList loads it on first
        /// access, and with no setter it is changed in place through the returned list.
        /// </summary>
        [Label("可审核人")]
        public static readonly ListProperty<EntityList<FailedListAuditEmployee>> AuditorListProperty =
                P<FailedListAudit>.RegisterList(e => e.AuditorList);
        public EntityList<FailedListAuditEmployee> AuditorList
        {
            get { return GetLazyList(AuditorListProperty); }
        }

        /// <summary>
        /// Shares its label with AuditorList, but the config marks it DontMapColumn, so it is never
        /// stored and holds only what code sets on the loaded object.
        /// </summary>
        [Label("可审核人")]
        public static readonly Property<string> DisplayAuditorsProperty = P<FailedListAudit>
                .Register(e => e.DisplayAuditors);
        public string DisplayAuditors
        {
            get { return GetProperty(DisplayAuditorsProperty); }
            set { this.SetProperty(DisplayAuditorsProperty, value); }
        }

        [Label("检验类型")]
        public static readonly Property<InspectionType> InspectionTypeProperty =
            P<FailedListAudit>.Register(e => e.InspectionType);
        public InspectionType InspectionType
        {
            get { return this.GetProperty(InspectionTypeProperty); }
            set { this.SetProperty(InspectionTypeProperty, value); }
        }

        /// <summary>
        /// Registered as a required reference, yet typed double? so an unsaved or half-filled
        /// record can hold null; GetRefNullableId returns an object that the getter casts back to
        /// double?.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<FailedListAudit>.RegisterRefId(e => e.ItemId, ReferenceType.Require);
        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Registered against ItemIdProperty, so this entity and ItemId describe the same
        /// reference, and ItemCode and ItemName read through it.
        /// </summary>
        public static readonly RefEntityProperty<Items.Item> ItemProperty = P<FailedListAudit>.RegisterRef(e => e.Item, ItemIdProperty);
        public Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Part of the composite index with InspectionType in the config, which supports lists
        /// filtered by both state and type.
        /// </summary>
        [Label("审核状态")]
        public static readonly Property<AudittingState> AudittingStateProperty =
            P<FailedListAudit>.Register(e => e.AudittingState);
        public AudittingState AudittingState
        {
            get { return this.GetProperty(AudittingStateProperty); }
            set { this.SetProperty(AudittingStateProperty, value); }
        }

        /// <summary>
        /// Null until a process mode has been chosen for the failed item.
        /// </summary>
        [Label("处理方式")]
        public static readonly Property<ProcessMode?> ProcessModeProperty = P<FailedListAudit>.Register(e => e.ProcessMode);
        public ProcessMode? ProcessMode
        {
            get { return GetProperty(ProcessModeProperty); }
            set { this.SetProperty(ProcessModeProperty, value); }
        }

        /// <summary>
        /// The attribute limits the value to 1000 characters, while the config gives the column a
        /// length of 3000.
        /// </summary>
        [MaxLength(1000)]
        [Label("备注说明")]
        public static readonly Property<string> MemoProperty = P<FailedListAudit>.Register(e => e.Memo);
        public string Memo
        {
            get { return GetProperty(MemoProperty); }
            set { this.SetProperty(MemoProperty, value); }
        }

        /// <summary>
        /// The property named in the first EntityDataAuth attribute, so a null or changed FactoryId
        /// affects which users can see the record.
        /// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<FailedListAudit>.RegisterRefId(e => e.FactoryId, ReferenceType.Require);
        public double? FactoryId
        {
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<FailedListAudit>.RegisterRef(e => e.Factory, FactoryIdProperty);
        public Enterprise Factory
        {
            get { return GetRefEntity(FactoryProperty); }
            set { this.SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>
        /// The property named in the second EntityDataAuth attribute, used the same way as
        /// FactoryId.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<FailedListAudit>.RegisterRefId(e => e.WarehouseId, ReferenceType.Require);
        public double? WarehouseId
        {
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<FailedListAudit>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// Left null until a decision is recorded.
        /// </summary>
        [Label("审核日期")]
        public static readonly Property<DateTime?> DecisionDateProperty = P<FailedListAudit>.Register(e => e.DecisionDate);
        public DateTime? DecisionDate
        {
            get { return this.GetProperty(DecisionDateProperty); }
            set { this.SetProperty(DecisionDateProperty, value); }
        }

        /// <summary>
        /// Points at the Employee who made the decision; DecisionPensonName reads that employee's
        /// Name through this reference.
        /// </summary>
        [Label("审核人")]
        public static readonly IRefIdProperty DecisionPensonIdProperty =
            P<FailedListAudit>.RegisterRefId(e => e.DecisionPensonId, ReferenceType.Require);
        public double? DecisionPensonId
        {
            get { return (double?)GetRefNullableId(DecisionPensonIdProperty); }
            set { this.SetRefNullableId(DecisionPensonIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> DecisionPensonProperty = P<FailedListAudit>
                .RegisterRef(e => e.DecisionPenson, DecisionPensonIdProperty);
        public Employee DecisionPenson
        {
            get { return this.GetRefEntity(DecisionPensonProperty); }
            set { this.SetRefEntity(DecisionPensonProperty, value); }
        }

        /// <summary>
        /// View property: RegisterView follows the Item reference to Item.Code, so it has no setter
        /// and no value of its own.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<FailedListAudit>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<FailedListAudit>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// Follows DecisionPenson to its Name in the same way, so it is empty while no decision
        /// person is set.
        /// </summary>
        [Label("审核人")]
        public static readonly Property<string> DecisionPensonNameProperty =
            P<FailedListAudit>.RegisterView(e => e.DecisionPensonName, p => p.DecisionPenson.Name);
        public string DecisionPensonName
        {
            get { return this.GetProperty(DecisionPensonNameProperty); }
        }
        #endregion
    }

    /// <summary>
    /// Holds the storage metadata for FailedListAudit; ConfigMeta runs against Meta, the mapping
    /// description for this entity.
    /// </summary>
    class FailedListAuditConfig : EntityConfig<FailedListAudit>
    {
        protected override void ConfigMeta()
        {
            // All properties are mapped first, and the calls after it then adjust single
            // properties, so they must stay after this one.
            Meta.MapTable("BD_FAILED_LIST_AUDIT")
                .MapAllProperties();
            Meta.Property(FailedListAudit.MemoProperty).ColumnMeta
                    .HasLength(3000);
            // Keeps DisplayAuditors out of the table even though MapAllProperties included it.
            Meta.Property(FailedListAudit.DisplayAuditorsProperty)
                    .DontMapColumn();
            // Turns on the framework's phantom support for this entity.
            Meta.EnablePhantoms();

            Meta.IndexGroupOnProperties(FailedListAudit.AudittingStateProperty,
                                        FailedListAudit.InspectionTypeProperty);
            // CreateDate comes from DataEntity and gets its own index here, separate from the
            // composite index above.
            Meta.Property(DataEntity.CreateDateProperty).ColumnMeta.HasIndex();
        }
    }

}
