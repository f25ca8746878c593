/*
 * Defines the persisted on-hand adjustment bill, its table mapping, and a small view model for
 * entering one typed value. OnhandAdjust registers managed properties read and written through
 * GetProperty and SetProperty, reference pairs that tie a numeric id to the entity it points to,
 * and lazily loaded lists of detail rows and serial numbers. When a user changes the order type or
 * the warehouse, the bill drops its detail rows, and an order type change also picks a matching
 * transaction. LotAdjustViewModel keeps a string Value in step with whichever typed field was set
 * last.
 */
using System;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ObjectModel.Validation;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.INV.Adjust
{
	/// <summary>
	/// Maps OnhandAdjust onto the INV_ONHAND_ADJUST table, with every registered property as a
	/// column.
	/// </summary>
	internal class OnhandAdjustConfig : EntityConfig<OnhandAdjust>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("INV_ONHAND_ADJUST").MapAllProperties();

			// The column is sized for 4000 characters, while the ReasonDesc property itself
			// carries a MaxLength of 2000.
			Meta.Property(OnhandAdjust.ReasonDescProperty).ColumnMeta.HasLength(4000);

			// TransDate is the only column given an index here.
			Meta.Property(OnhandAdjust.TransDateProperty).ColumnMeta.HasIndex();
			Meta.EnablePhantoms();
		}
	}

	/// <summary>
	/// Root bill for changing on-hand attributes. It displays its No, and its numbering comes from
	/// CommonConfigs.NoConfig.
	/// </summary>
	[Serializable]
	[RootEntity]
	[ConditionQueryType(typeof(OnhandAdjustCriteria))]
	[BillPrintable(typeof(OnhandAdjustPrintable))]
	[CYVIVO.ObjectModel.Label("库存属性变更")]
	[DisplayMember("No")]
	[EntityWithConfig(typeof(CommonConfigs.NoConfig))]
	public class OnhandAdjust : BaseBill
	{
		[CYVIVO.ObjectModel.Label("事务日期")]
		public static readonly Domain.Property<DateTime?> TransDateProperty = P<OnhandAdjust>.Register(e => e.TransDate);

		public DateTime? TransDate
		{
			get { return GetProperty(TransDateProperty); }
			set { SetProperty(TransDateProperty, value); }
		}

		[Domain.MaxLength(2000)]
		[CYVIVO.ObjectModel.Label("备注")]
		public static readonly Domain.Property<string> ReasonDescProperty = P<OnhandAdjust>.Register(e => e.ReasonDesc);

		public string ReasonDesc
		{
			get { return GetProperty(ReasonDescProperty); }
			set { SetProperty(ReasonDescProperty, value); }
		}

		[CYVIVO.ObjectModel.Label("单据小类")]
		public static readonly Domain.IRefIdProperty TransactionIdProperty = P<OnhandAdjust>.RegisterRefId(e => e.TransactionId);

		/// <summary>
		/// TransactionId is a required reference: the getter casts the stored id straight to
		/// double, unlike AuditById and ReasonId, which are nullable.
		/// </summary>
		public double TransactionId
		{
			get { return (double)GetRefId(TransactionIdProperty); }
			set { SetRefId(TransactionIdProperty, value); }
		}

		/// <summary>
		/// The Transaction reference is bound to TransactionIdProperty, so the entity is resolved
		/// from that id.
		/// </summary>
		public static readonly Domain.RefEntityProperty<Transaction> TransactionProperty = P<OnhandAdjust>.RegisterRef(e => e.Transaction, TransactionIdProperty);

		public Transaction Transaction
		{
			get { return GetRefEntity(TransactionProperty); }
			set { SetRefEntity(TransactionProperty, value); }
		}

		[CYVIVO.ObjectModel.Label("状态")]
		public static readonly Domain.Property<OnhandAdjustState> StateProperty = P<OnhandAdjust>.Register(e => e.State);

		public OnhandAdjustState State
		{
			get { return GetProperty(StateProperty); }
			set { SetProperty(StateProperty, value); }
		}

        [CYVIVO.ObjectModel.Label("来源单号")]
        public static readonly Domain.Property<string> SourceBillNoProperty = P<OnhandAdjust>.Register(e => e.SourceBillNo);

        public string SourceBillNo
        {
            get { return GetProperty(SourceBillNoProperty); }
            set { SetProperty(SourceBillNoProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("来源")]
        public static readonly Domain.Property<SourceType> SourceTypeProperty = P<OnhandAdjust>.Register(e => e.SourceType);

        public SourceType SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        /// <summary>
        /// Detail rows load lazily on first access, and this is the collection that
        /// OnPropertyChanged clears.
        /// </summary>
        public static readonly Domain.ListProperty<EntityList<OnhandAdjustDetail>> DetailProperty = P<OnhandAdjust>.RegisterList(e => e.Detail);

        public EntityList<OnhandAdjustDetail> Detail
        {
            get { return GetLazyList(DetailProperty); }
        }

        [CYVIVO.ObjectModel.Label("序列号列表")]
        public static readonly Domain.ListProperty<EntityList<OnhandAdjustSn>> SnListProperty = P<OnhandAdjust>.RegisterList(e => e.SnList);

        /// <summary>
        /// Serial numbers are a separate lazily loaded list and are not cleared when the order type
        /// or warehouse changes.
        /// </summary>
        public EntityList<OnhandAdjustSn> SnList
        {
            get { return GetLazyList(SnListProperty); }
        }


        [CYVIVO.ObjectModel.Label("审批时间")]
        public static readonly Domain.Property<DateTime?> AuditDateProperty = P<OnhandAdjust>.Register(e => e.AuditDate);

        public DateTime? AuditDate
        {
            get { return GetProperty(AuditDateProperty); }
            set { SetProperty(AuditDateProperty, value); }
        }

        public static readonly Domain.IRefIdProperty AuditByIdProperty = P<OnhandAdjust>.RegisterRefId(e => e.AuditById);

        public double? AuditById
        {
            get { return (double?)GetRefNullableId(AuditByIdProperty); }
            set { SetRefNullableId(AuditByIdProperty, value); }
        }

        public static readonly Domain.RefEntityProperty<Employee> AuditByProperty = P<OnhandAdjust>.RegisterRef(e => e.AuditBy, AuditByIdProperty);

        public Employee AuditBy
        {
            get { return GetRefEntity(AuditByProperty); }
            set { SetRefEntity(AuditByProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("操作原因")]
        public static readonly Domain.IRefIdProperty ReasonIdProperty = P<OnhandAdjust>.RegisterRefId(e => e.ReasonId);

        public double? ReasonId
        {
            get { return (double?)GetRefNullableId(ReasonIdProperty); }
            set { SetRefNullableId(ReasonIdProperty, value); }
        }

        public static readonly Domain.RefEntityProperty<Reason> ReasonProperty = P<OnhandAdjust>.RegisterRef(e => e.Reason, ReasonIdProperty);

        public Reason Reason
        {
            get { return GetRefEntity(ReasonProperty); }
            set { SetRefEntity(ReasonProperty, value); }
        }

        /// <summary>
        /// ReasonName is a read-only view property taken from Reason.Name. It has no setter and
        /// follows whatever ReasonId points to.
        /// </summary>
        public static readonly Domain.Property<string> ReasonNameProperty = P<OnhandAdjust>.RegisterView(e => e.ReasonName, p => p.Reason.Name);

        public string ReasonName
        {
            get { return GetProperty(ReasonNameProperty); }
        }

        [CYVIVO.ObjectModel.Label("仓库")]
        public static readonly Domain.IRefIdProperty WarehouseIdProperty = P<OnhandAdjust>.RegisterRefId(e => e.WarehouseId);

        /// <summary>
        /// WarehouseId is non-nullable, like TransactionId, and a user change of the Warehouse
        /// reference clears the details.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        public static readonly Domain.RefEntityProperty<Warehouse> WarehouseProperty = P<OnhandAdjust>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// Only changes made by the user reset the bill, so values set while loading or by code
        /// leave Detail untouched; properties are matched by name. A user change of order type or
        /// warehouse empties Detail. An order type change also replaces Transaction with the first
        /// transaction that TransactionController returns for the new order type, or null when none
        /// exists.
        /// </summary>
        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            if(e.Source == ManagedPropertyChangedSource.UserSetValue && ((e.Property.Name == OrderTypeProperty.Name)|| (e.Property.Name == WarehouseProperty.Name))){
                    this.Detail.Clear();

                if (e.Property.Name == OrderTypeProperty.Name)
                {
                    Transaction = AppRuntime.Service.Resolve<TransactionController>()
                        .GetTransactions(OrderType).FirstOrDefault();
                }
            }
            
            // The base handler is called last, after Detail and Transaction have already been
            // updated.
            base.OnPropertyChanged(e);

        }
	}

    /// <summary>
    /// Holds one value entered in one of three typed forms and exposes it as text in Value. Type is
    /// stored alongside but is not consulted when Value is built.
    /// </summary>
    [Serializable]
    [RootEntity]
    public class LotAdjustViewModel : ViewModel
    {

        [CYVIVO.ObjectModel.Label("日期值")]
        public static readonly Domain.Property<DateTime?> DateTimeValueProperty = P<LotAdjustViewModel>.Register(e => e.DateTimeValue);

        public DateTime? DateTimeValue
        {
            get { return GetProperty(DateTimeValueProperty); }
            set { SetProperty(DateTimeValueProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("文本值")]
        public static readonly Domain.Property<string> StringValueProperty = P<LotAdjustViewModel>.Register(e => e.StringValue);

        public string StringValue
        {
            get { return GetProperty(StringValueProperty); }
            set { SetProperty(StringValueProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("数字值")]
        public static readonly Domain.Property<decimal?> NumberValueProperty = P<LotAdjustViewModel>.Register(e => e.NumberValue);

        public decimal? NumberValue
        {
            get { return GetProperty(NumberValueProperty); }
            set { SetProperty(NumberValueProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("最终值")]
        public static readonly Domain.Property<string> ValueProperty = P<LotAdjustViewModel>.Register(e => e.Value);

        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("Type")]
        public static readonly Domain.Property<DataType> TypeProperty = P<LotAdjustViewModel>.Register(e => e.Type);

        public DataType Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// Each typed field copies its value into Value as text after the base notification runs.
        /// Setting Value re-enters this method but matches no branch, so there is no loop. A null
        /// DateTimeValue or NumberValue gives an empty string. NumberValue 12.5 gives "12.5" under
        /// a culture that uses a dot as the decimal separator. Whichever typed field was set last
        /// wins.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == nameof(DateTimeValue))
            {
                Value = DateTimeValue.ToString();
            }

            if(propertyName == nameof(StringValue))
            {
                Value = StringValue;
            }

            if (propertyName == nameof(NumberValue))
            {
                Value = NumberValue.ToString();
            }
        }
    }
}
