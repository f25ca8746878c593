/*
 * Defines the inventory adjustment bill as a root entity built on BaseBill, with every value held
 * in a registered managed property and read or written through GetProperty and SetProperty. Each
 * reference (reason, warehouse, auditor, transaction) is stored as an id property paired with an
 * entity property. The paired properties let callers set either the id or the object. View
 * properties such as ReasonName and WarehouseCode have no setter and read one field through a
 * reference. InventoryAdjustConfig maps the entity and all its registered properties to the
 * INV_ADJUST table.
 */
using System;
using System.Threading.Tasks;

using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Common.Utils;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory;
using CYVIVO.Warehouses;
using CYVIVO.Common.NumberRules;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Resources.Employees;
using CYVIVO.Common.Prints;
using CYVIVO.WMS.INV.Adjust.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;


namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// The class takes two configuration types, NoConfig and AdjustWorkFlowConfig, a criteria type
    /// for condition queries and a printable type. Its display member "No" is not declared in this
    /// class.
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(NoConfig))]
    [EntityWithConfig(typeof(AdjustWorkFlowConfig))]
    [ConditionQueryType(typeof(InventoryAdjustCriteria))]
    [BillPrintable(typeof(InventoryAdjustPrintable))]
    [DisplayMember("No")]
    [Label("库存调整")]
    public class InventoryAdjust : BaseBill
    {
        [Label("事务日期")]
        public static readonly Property<DateTime> TransDateProperty = P<InventoryAdjust>.Register(e => e.TransDate);
        /// <summary>
        /// TransDate is a non-nullable DateTime, unlike AuditDate, so the property never holds
        /// null.
        /// </summary>
        public DateTime TransDate
        {
            get { return GetProperty(TransDateProperty); }
            set { this.SetProperty(TransDateProperty, value); }
        }

        [Label("来源单号")]
        public static readonly Property<string> SourceNoProperty = P<InventoryAdjust>.Register(e => e.SourceNo);
        public string SourceNo
        {
            get { return GetProperty(SourceNoProperty); }
            set { this.SetProperty(SourceNoProperty, value); }
        }

        [Label("原因描述")]
        public static readonly Property<string> ReasonDescProperty = P<InventoryAdjust>.Register(e => e.ReasonDesc);

        public string ReasonDesc
        {
            get { return GetProperty(ReasonDescProperty); }
            set { this.SetProperty(ReasonDescProperty, value); }
        }


        /// <summary>
        /// The full name selects the SourceType defined in CYVIVO.Inventory.Task.
        /// </summary>
        [Label("来源")]
        public static readonly Property<CYVIVO.Inventory.Task.SourceType> SourceTypeProperty = P<InventoryAdjust>.Register(e => e.SourceType);
        public CYVIVO.Inventory.Task.SourceType SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { this.SetProperty(SourceTypeProperty, value); }
        }


        /// <summary>
        /// Required sits on the id property, so the reason is checked through ReasonId rather than
        /// through the Reason entity.
        /// </summary>
        [Label("操作原因")]
        [Required]
        public static readonly IRefIdProperty ReasonIdProperty = P<InventoryAdjust>.RegisterRefId(e => e.ReasonId);
        public static readonly RefEntityProperty<Reason> ReasonProperty = P<InventoryAdjust>.RegisterRef(e => e.Reason, ReasonIdProperty);

        /// <summary>
        /// This view property is derived through the reference as Reason.Name. It has only a
        /// getter, so changing the name means changing ReasonId or Reason.
        /// </summary>
        public static readonly Property<string> ReasonNameProperty = P<InventoryAdjust>.RegisterView(e => e.ReasonName, p => p.Reason.Name);

        /// <summary>
        /// ReasonId casts the stored id to a non-nullable double, while AuditById and TransactionId
        /// go through the nullable id accessors.
        /// </summary>
        public double ReasonId
        {
            get { return (double)GetRefId(ReasonIdProperty); }
            set { SetRefId(ReasonIdProperty, value); }
        }
        public Reason Reason
        {
            get { return GetRefEntity(ReasonProperty); }
            set { SetRefEntity(ReasonProperty, value); }
        }
        public string ReasonName
        {
            get { return GetProperty(ReasonNameProperty); }
        }


        /// <summary>
        /// The detail lines are a list property with no setter, so callers add or remove lines on
        /// the list that the getter returns.
        /// </summary>
        [Label("明细")]
        public static readonly ListProperty<EntityList<InventoryAdjustDetail>> InventoryAdjustDetailListProperty = P<InventoryAdjust>.RegisterList(e => e.InventoryAdjustDetailList);
        public EntityList<InventoryAdjustDetail> InventoryAdjustDetailList
        {
            // GetLazyList fetches the child list when the property is first read, not together
            // with the bill.
            get { return GetLazyList(InventoryAdjustDetailListProperty); }

        }
        /// <summary>
        /// AdjustState holds the bill's state as an enum value of its own, separate from
        /// SourceType.
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<AdjustState> AdjustStateProperty = P<InventoryAdjust>.Register(e => e.AdjustState);
        public AdjustState AdjustState
        {
            get { return this.GetProperty(AdjustStateProperty); }
            set { this.SetProperty(AdjustStateProperty, value); }
        }



        #region warehouse

        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<InventoryAdjust>.RegisterRefId(e => e.WarehouseId);
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<InventoryAdjust>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// WarehouseId is non-nullable like ReasonId, but it has no Required attribute.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }
        #endregion



        /// <summary>
        /// The nullable type lets AuditDate hold no value, unlike TransDate.
        /// </summary>
        [Label("审核时间")]
        public static readonly Property<DateTime?> AuditDateProperty = P<InventoryAdjust>.Register(e => e.AuditDate);
        public DateTime? AuditDate
        {
            get { return GetProperty(AuditDateProperty); }
            set { this.SetProperty(AuditDateProperty, value); }
        }

        [Label("审核人")]
        public static readonly IRefIdProperty AuditByIdProperty = P<InventoryAdjust>.RegisterRefId(e => e.AuditById);
        public static readonly RefEntityProperty<Employee> AuditByProperty = P<InventoryAdjust>.RegisterRef(e => e.AuditBy, AuditByIdProperty);

        public static readonly Property<string> AuditByNameProperty = P<InventoryAdjust>.RegisterView(e => e.AuditByName, p => p.AuditBy.Name);

        /// <summary>
        /// The auditor reference is optional: the nullable id accessors let AuditById stay null,
        /// and the AuditByName view then has no employee to read from.
        /// </summary>
        public double? AuditById
        {
            get
            {
                return GetRefNullableId(AuditByIdProperty);
            }

            set
            {
                SetRefNullableId(AuditByIdProperty, value);
            }
        }

        public Employee AuditBy
        {
            get
            {
                return GetRefEntity(AuditByProperty);
            }
            set
            {
                SetRefEntity(AuditByProperty, value);
            }
        }

        public string AuditByName
        {
            get
            {
                return GetProperty(AuditByNameProperty);
            }
        }

        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<InventoryAdjust>.RegisterRefId(e => e.TransactionId);
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<InventoryAdjust>.RegisterRef(e => e.Transaction, TransactionIdProperty);

        /// <summary>
        /// The transaction reference is also optional and uses the same nullable id pattern as
        /// AuditById.
        /// </summary>
        public double? TransactionId
        {
            get
            {
                return GetRefNullableId(TransactionIdProperty);
            }

            set
            {
                SetRefNullableId(TransactionIdProperty, value);
            }
        }

        public Transaction Transaction
        {
            get
            {
                return GetRefEntity(TransactionProperty);
            }
            set
            {
                SetRefEntity(TransactionProperty, value);
            }
        }

        /// <summary>
        /// WarehouseCode reads Warehouse.Code through the warehouse reference, in the same way that
        /// ReasonName reads the reason.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<InventoryAdjust>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);

        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }


    }

    /// <summary>
    /// This EntityConfig supplies the persistence metadata for InventoryAdjust.
    /// </summary>
    class InventoryAdjustConfig : EntityConfig<InventoryAdjust>
    {
        protected override void ConfigMeta()
        {
            // The chained calls map the entity to INV_ADJUST, map every registered property above
            // to a column, and turn on phantom support for the entity.
            Meta.MapTable("INV_ADJUST").MapAllProperties().EnablePhantoms();
        }
    }


}
