/*
 * Defines the persisted stock count bill: its header fields, references to a reason, an assigned
 * operator and an auditor, and three lazily loaded child lists for ranges, details and serial
 * numbers. StockCount derives from BaseBill and is marked as a root entity. Its config, print and
 * condition-query types are attached through attributes. Its one piece of behaviour is the order
 * type callback, which rewrites a Staking value chosen in the UI and copies the order type onto
 * every range. StockCountConfig maps the entity to the INV_STOCK_COUNT table, widens one column,
 * leaves one property unmapped, indexes the transaction date and enables phantoms.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using System;
using System.ComponentModel.DataAnnotations;
using SourceType = CYVIVO.Inventory.Task.SourceType;
using MaxLengthAttribute = CYVIVO.Domain.MaxLengthAttribute;
using RequiredAttribute = CYVIVO.Domain.RequiredAttribute;

namespace CYVIVO.WMS.INV.Count
{
    [Serializable]
    [RootEntity]
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(NoConfig))]
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(StockEnableStandardConfig))]
    [BillPrintable(typeof(StockCountPrintable))]
    [MetaModel.ConditionQueryType(typeof(StockCountCriteria))]
    [Label("盘点单")]
    public class StockCount : BaseBill
    {
        /// <summary>
        /// Registered with a change callback, so each change to OrderType, including the one made
        /// inside the callback itself, goes through OnOrderTypeChanged.
        /// </summary>
        [Label("操作类型")]
        [Required]
        public static readonly Property<OrderType> OrderTypeProperty = P<StockCount>.Register(e => e.OrderType,
            new PropertyMetadata<OrderType>
            {
                PropertyChangedCallBack = (o, e) => (o as StockCount).OnOrderTypeChanged(e)
            });
        public OrderType OrderType
        {
            get => GetProperty(OrderTypeProperty);
            set => this.SetProperty(OrderTypeProperty, value);
        }

        /// <summary>
        /// Virtual, so a derived bill can change how an order type change spreads to the ranges.
        /// </summary>
        protected virtual void OnOrderTypeChanged(ManagedPropertyChangedEventArgs e)
        {
            // The swap applies only to changes that come from UI operation; Staking assigned in
            // code skips this branch, so the order can still hold Staking and copies it unchanged
            // to the ranges.
            if (e.Source == ManagedPropertyChangedSource.FromUIOperating && (OrderType)e.NewValue == OrderType.Staking)
            {
                OrderType = OrderType.TemporaryQuancePositionAdjust;
                return;
            }
            // Every count range is set to e.NewValue. After the Staking replacement the outer call
            // returns, so the nested call leaves the ranges with TemporaryQuancePositionAdjust,
            // matching the order.
            if (StockCountRangeList.Count > 0)
            {
                // Ranges are updated in place at the moment of the change; ranges added afterwards
                // are not touched here and keep whatever order type they were given.
                StockCountRangeList.ForEach(t => { t.OrderType = (OrderType)e.NewValue; });
            }
        }

        /// <summary>
        /// Uses the same OrderType enum and the same label as OrderType, but the config marks it
        /// DontMapColumn, so its value is not stored in INV_STOCK_COUNT with the bill.
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<OrderType> OrderTypeNameProperty = P<StockCount>.Register(e => e.OrderTypeName);
        public OrderType OrderTypeName
        {
            get => GetProperty(OrderTypeNameProperty);
            set => this.SetProperty(OrderTypeNameProperty, value);
        }

        /// <summary>
        /// Required, and the only property the config below gives an index.
        /// </summary>
        [Label("事务日期")]
        [Required]
        public static readonly Property<DateTime> TransactionDateProperty = P<StockCount>.Register(e => e.TransactionDate);
        public DateTime TransactionDate
        {
            get => GetProperty(TransactionDateProperty);
            set => this.SetProperty(TransactionDateProperty, value);
        }

        /// <summary>
        /// Validation caps the text at 2000 characters, while the config sets the column length to
        /// 4000, so the column leaves room beyond the validated limit.
        /// </summary>
        [Label("原因描述"), MaxLength(2000)]
        public static readonly Property<string> ReasonDescProperty = P<StockCount>.Register(e => e.ReasonDesc);
        public string ReasonDesc
        {
            get => GetProperty(ReasonDescProperty);
            set => this.SetProperty(ReasonDescProperty, value);
        }

        [Label("任务释放时间")]
        public static readonly Property<DateTime?> ReleaseDateProperty = P<StockCount>.Register(e => e.ReleaseDate);
        public DateTime? ReleaseDate
        {
            get => GetProperty(ReleaseDateProperty);
            set => this.SetProperty(ReleaseDateProperty, value);
        }

        [Label("来源单号")]
        public static readonly Property<string> SourceBillNoProperty = P<StockCount>.Register(e => e.SourceBillNo);
        public string SourceBillNo
        {
            get => GetProperty(SourceBillNoProperty);
            set => this.SetProperty(SourceBillNoProperty, value);
        }

        [Label("任务优先级")]
        public static readonly Property<TaskLevel?> TaskLevelProperty = P<StockCount>.Register(e => e.TaskLevel);
        public TaskLevel? TaskLevel
        {
            get => GetProperty(TaskLevelProperty);
            set => this.SetProperty(TaskLevelProperty, value);
        }

        [Label("来源")]
        public static readonly Property<SourceType> SourceTypeProperty = P<StockCount>.Register(e => e.SourceType);
        public SourceType SourceType
        {
            get => GetProperty(SourceTypeProperty);
            set => this.SetProperty(SourceTypeProperty, value);
        }

        [Label("盘点状态")]
        public static readonly Property<CountState> StateProperty = P<StockCount>.Register(e => e.State);
        public CountState State
        {
            get => GetProperty(StateProperty);
            set => this.SetProperty(StateProperty, value);
        }

        /// <summary>
        /// Child collections come from GetLazyList and are loaded lazily on first access, so
        /// reading StockCountRangeList, as OnOrderTypeChanged does, may trigger a load.
        /// </summary>
        [Label("盘点范围")]
        public static readonly ListProperty<EntityList<StockCountRange>> StockCountRangeListProperty = P<StockCount>.RegisterList(e => e.StockCountRangeList);
        public EntityList<StockCountRange> StockCountRangeList
        {
            get => GetLazyList(StockCountRangeListProperty);
        }

        [Label("盘点结果")]
        public static readonly Property<StockCountResult?> StockCountResultProperty = P<StockCount>.Register(e => e.StockCountResult);
        public StockCountResult? StockCountResult
        {
            get => GetProperty(StockCountResultProperty);
            set => this.SetProperty(StockCountResultProperty, value);
        }

        #region Reason
        [Label("操作原因")]
        public static readonly IRefIdProperty ReasonIdProperty = P<StockCount>.RegisterRefId(e => e.ReasonId);
        public double? ReasonId
        {
            get => GetRefNullableId(ReasonIdProperty);
            set => SetRefNullableId(ReasonIdProperty, value);
        }
        public static readonly RefEntityProperty<CYVIVO.Warehouses.Reason> ReasonProperty = P<StockCount>.RegisterRef(e => e.Reason, ReasonIdProperty);
        public CYVIVO.Warehouses.Reason Reason
        {
            get => GetRefEntity(ReasonProperty);
            set => SetRefEntity(ReasonProperty, value);
        }

        [Label("操作原因"), View(typeof(CYVIVO.Warehouses.Reason))]
        public static readonly Property<string> ReasonNameProperty = P<StockCount>.RegisterView(e => e.ReasonName, p => p.Reason.Name);
        public string ReasonName
        {
            get => GetProperty(ReasonNameProperty);
        }
        #endregion

        #region Operator
        [Label("指派操作员")]
        public static readonly IRefIdProperty OperatorIdProperty = P<StockCount>.RegisterRefId(e => e.OperatorId);
        public double? OperatorId
        {
            get => GetRefNullableId(OperatorIdProperty);
            set => SetRefNullableId(OperatorIdProperty, value);
        }
        public static readonly RefEntityProperty<Employee> OperatorProperty = P<StockCount>.RegisterRef(e => e.Operator, OperatorIdProperty);
        public Employee Operator
        {
            get => GetRefEntity(OperatorProperty);
            set => SetRefEntity(OperatorProperty, value);
        }

        [Label("指派操作员"), View(typeof(Employee))]
        public static readonly Property<string> OperatorNameProperty = P<StockCount>.RegisterView(e => e.OperatorName, p => p.Operator.Name);
        public string OperatorName
        {
            get => GetProperty(OperatorNameProperty);
        }
        #endregion

        #region AuditBy
        /// <summary>
        /// Unlike the other id properties, this one has no Label; only its name view carries the
        /// auditor label.
        /// </summary>
        public static readonly IRefIdProperty AuditByIdProperty = P<StockCount>.RegisterRefId(e => e.AuditById);
        public double? AuditById
        {
            get => GetRefNullableId(AuditByIdProperty);
            set => SetRefNullableId(AuditByIdProperty, value);
        }
        public static readonly RefEntityProperty<Employee> AuditByProperty = P<StockCount>.RegisterRef(e => e.AuditBy, AuditByIdProperty);
        public Employee AuditBy
        {
            get => GetRefEntity(AuditByProperty);
            set => SetRefEntity(AuditByProperty, value);
        }

        [Label("审核人"), View(typeof(Employee))]
        public static readonly Property<string> AuditByNameProperty = P<StockCount>.RegisterView(e => e.AuditByName, p => p.AuditBy.Name);
        public string AuditByName
        {
            get => GetProperty(AuditByNameProperty);
        }

        /// <summary>
        /// Nullable, so a bill that has not been audited can hold no audit time.
        /// </summary>
        [Label("审核时间")]
        public static readonly Property<DateTime?> AuditDateProperty = P<StockCount>.Register(e => e.AuditDate);
        public DateTime? AuditDate
        {
            get => GetProperty(AuditDateProperty);
            set => this.SetProperty(AuditDateProperty, value);
        }

        #endregion

        /// <summary>
        /// Details and serial numbers are separate lazy lists; nothing in this class links them to
        /// the ranges.
        /// </summary>
        [Label("盘点明细")]
        public static readonly ListProperty<EntityList<StockCountDetail>> StockCountDetailListProperty = P<StockCount>.RegisterList(e => e.StockCountDetailList);
        public EntityList<StockCountDetail> StockCountDetailList
        {
            get => GetLazyList(StockCountDetailListProperty);
        }
        [Label("序列号列表")]
        public static readonly ListProperty<EntityList<StockCountSn>> StockCountSnListProperty = P<StockCount>.RegisterList(e => e.StockCountSnList);
        public EntityList<StockCountSn> StockCountSnList
        {
            get => GetLazyList(StockCountSnListProperty);
        }

        [Label("盘点场景")]
        public static readonly Property<SceneType> SceneTypeProperty = P<StockCount>.Register(e => e.SceneType);
        public SceneType SceneType
        {
            get => GetProperty(SceneTypeProperty);
            set => this.SetProperty(SceneTypeProperty, value);
        }

        /// <summary>
        /// Held as a full nullable DateTime even though it is labelled as a month; nothing here
        /// truncates it to the first day.
        /// </summary>
        [Label("盘点月份")]
        public static readonly Property<DateTime?> StockDateProperty = P<StockCount>.Register(e => e.StockDate);
        public DateTime? StockDate
        {
            get => GetProperty(StockDateProperty);
            set => this.SetProperty(StockDateProperty, value);
        }

        [Label("处置方式")]
        public static readonly Property<DisposalMethod?> DisposalMethodProperty = P<StockCount>.Register(e => e.DisposalMethod);
        public DisposalMethod? DisposalMethod
        {
            get => GetProperty(DisposalMethodProperty);
            set => this.SetProperty(DisposalMethodProperty, value);
        }
    }

    /// <summary>
    /// Metadata setup for StockCount: MapAllProperties runs first, so the later calls override the
    /// default mapping for single properties or drop them from it.
    /// </summary>
    class StockCountConfig : EntityConfig<StockCount>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_STOCK_COUNT").MapAllProperties();
            // Overrides the column length set by the default mapping; see ReasonDesc for the 2000
            // character validation limit.
            this.Meta.Property(p => p.ReasonDesc).ColumnMeta.HasLength(4000);

            this.Meta.Property(p => p.OrderTypeName).DontMapColumn();


            Meta.Property(p => p.TransactionDate).ColumnMeta.HasIndex();

            // Turns on the framework's phantom support for this entity; its behaviour is defined
            // by the framework, not in this class.
            Meta.EnablePhantoms();

        }
    }

}
