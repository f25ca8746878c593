/*
 * Represents an inventory freeze bill as a root entity that records its transaction type, reason,
 * source, transaction date, remark, audit date and auditor, state and warehouse, plus two lazily
 * loaded child lists: freeze detail lines and tracking-unit lines. Each reference is declared as a
 * pair of static registrations: an id property that stores the key, and an entity property
 * registered against that id. State is kept in the managed properties rather than in fields, so
 * the getters and setters only read and write through the registered property objects. Two
 * handlers tie fields together: changing the warehouse empties the detail list, and an order-type
 * change that comes from the UI or the data portal clears the reason. A companion configuration
 * class maps every property to the INV_FROZEN table and then widens the remark column.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.EventMessages;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV.Frozen;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Frozen.Configs;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WMS.INV.Frozen
{
    /// <summary>
    /// 库存冻结单
    /// </summary>
    [Label("库存冻结")]
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(InventoryFrozenCriteria))]
    [EntityWithConfig(typeof(NoConfig))]
    [EntityWithConfig(typeof(FrozenSnConfig))]
    [BillPrintable(typeof(InventoryFrozenPrintable))]
    public class InventoryFrozen : BaseBill
    {
        /// <summary>
        /// A new bill starts with its transaction date set to the local current time, including the
        /// time of day, so callers don't have to fill it in.
        /// </summary>
        public InventoryFrozen()
        {
            TransDate = DateTime.Now;
        }

        #region property

        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<InventoryFrozen>.RegisterRefId(e => e.TransactionId);
        public double TransactionId
        {
            get { return GetRefId<double>(TransactionIdProperty); }
            set { SetRefId(TransactionIdProperty, value); }
        }

        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<InventoryFrozen>.RegisterRef(e => e.Transaction, TransactionIdProperty);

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
        /// 操作原因
        /// </summary>
        [Label("操作原因")]
        public static readonly IRefIdProperty ReasonIdProperty = P<InventoryFrozen>.RegisterRefId(e => e.ReasonId);
        /// <summary>
        /// Reason can be empty, so the key is stored through the nullable-id API even though the
        /// property type is a plain double.
        /// </summary>
        public double ReasonId
        {
            // ReasonId is registered as nullable but exposed as double; it reads 0 when no
            // reason is set.
            get { return GetRefNullableId<double>(ReasonIdProperty).GetValueOrDefault(); }
            set { SetRefNullableId(ReasonIdProperty, value); }
        }

        public static readonly RefEntityProperty<Reason> ReasonProperty = P<InventoryFrozen>.RegisterRef(e => e.Reason, ReasonIdProperty);

        public Reason Reason
        {
            get
            {
                return GetRefEntity(ReasonProperty);
            }
            set
            {
                SetRefEntity(ReasonProperty, value);
            }
        }

        /// <summary>
        /// This view property has no setter and follows Reason.Name through the reference, so it
        /// changes whenever Reason or ReasonId is changed.
        /// </summary>
        [Label("操作原因")]
        public static readonly Property<string> ReasonNameProperty = P<InventoryFrozen>.RegisterView(e=>e.ReasonName,p=>p.Reason.Name);
        public string ReasonName
        {
            get
            {
                return GetProperty(ReasonNameProperty);
            }
        }

        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<SourceType> SourceTypeProperty = P<InventoryFrozen>.Register(e => e.SourceType);
        public SourceType SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        [Label("事务日期")]
        public static readonly Property<DateTime> TransDateProperty = P<InventoryFrozen>.Register(e => e.TransDate);
        public DateTime TransDate
        {
            get { return GetProperty(TransDateProperty); }
            set { SetProperty(TransDateProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(2000)]
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<InventoryFrozen>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 审批时间
        /// </summary>
        [Label("审批时间")]
        public static readonly Property<DateTime?> AuditDateProperty = P<InventoryFrozen>.Register(e => e.AuditDate);
        public DateTime? AuditDate
        {
            get
            {
                return GetProperty(AuditDateProperty);
            }
            set
            {
                SetProperty(AuditDateProperty, value);
            }
        }

        /// <summary>
        /// 冻结明细
        /// </summary>
        public static readonly ListProperty<EntityList<InventoryFrozenDetail>> DetailProperty = P<InventoryFrozen>.RegisterList(e => e.Detail);
        /// <summary>
        /// Detail is fetched through GetLazyList on first access, so reading it, even only to clear
        /// it, can trigger a load of the child rows.
        /// </summary>
        public EntityList<InventoryFrozenDetail> Detail
        {
            get
            {
                return GetLazyList(DetailProperty);
            }
        }

        /// <summary>
        /// 跟踪单位明细
        /// </summary>
        public static readonly ListProperty<EntityList<InventoryFrozenSn>> InventoryFrozenSnListProperty = P<InventoryFrozen>.RegisterList(e => e.InventoryFrozenSnList);
        public EntityList<InventoryFrozenSn> InventoryFrozenSnList
        {
            get
            {
                return GetLazyList(InventoryFrozenSnListProperty);
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<FrozenState> StateProperty = P<InventoryFrozen>.Register(e => e.State);
        public FrozenState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }


        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<InventoryFrozen>.RegisterRefId(e => e.WarehouseId, new RegisterRefIdArgs<double>
        {
            PropertyChangedCallBack = (o, e) => (o as InventoryFrozen).OnWarehouseChanged(e)
        });
        /// <summary>
        /// The registration for this id attaches a change callback that casts the sender to
        /// InventoryFrozen and calls OnWarehouseChanged, so any assignment that changes the
        /// warehouse runs that handler.
        /// </summary>
        public double WarehouseId
        {
            get { return GetRefId<double>(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<InventoryFrozen>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        public Warehouse Warehouse
        {
            get
            {
                return GetRefEntity(WarehouseProperty);
            }
            set
            {
                SetRefEntity(WarehouseProperty, value);
            }
        }
        /// <summary>
        /// Every detail line is removed, not just the lines that don't match the new warehouse, so
        /// lines entered for one warehouse don't remain after switching to another.
        /// </summary>
        protected void OnWarehouseChanged(ManagedPropertyChangedEventArgs e)
        {
            Detail.Clear();
        }

        /// <summary>
        /// The base handler runs first; the extra rule fires only when the changed property has the
        /// same name as the order-type property.
        /// </summary>
        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Changes that come from other sources, such as code setting the order type, leave
            // Reason untouched, so only an order-type change made in the UI or through the data
            // portal clears the chosen reason.
            if (e.Source == ManagedPropertyChangedSource.FromUIOrDataPortal)
            {
                if (e.Property.Name == OrderTypeProperty.Name)
                {
                    Reason = null;
                }
            }
        }




        public static readonly IRefIdProperty AuditByIdProperty = P<InventoryFrozen>.RegisterRefId(e => e.AuditById);
        /// <summary>
        /// Unlike ReasonId, the auditor key is exposed as nullable, so a bill that has not been
        /// audited reports null here rather than 0, alongside a null AuditDate.
        /// </summary>
        public double? AuditById
        {
            get { return GetRefNullableId<double>(AuditByIdProperty); }
            set { SetRefNullableId(AuditByIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> AuditByProperty = P<InventoryFrozen>.RegisterRef(e => e.AuditBy, AuditByIdProperty);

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

        #endregion
    }

    /// <summary>
    /// Maps InventoryFrozen to its storage table and adjusts the column settings.
    /// </summary>
    class InventoryFrozenConfig : EntityConfig<InventoryFrozen>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties creates a column mapping for each registered property of the
            // entity.
            this.Meta.MapTable("INV_FROZEN").MapAllProperties();

            // This runs after MapAllProperties, so it overrides the generated remark column,
            // setting its length to 4000 even though the property is labelled with MaxLength 2000.
            Meta.Property(InventoryFrozen.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }

}
