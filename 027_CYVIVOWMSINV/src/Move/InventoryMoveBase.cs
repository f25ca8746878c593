/*
 * Declares a movement document entity that is persisted to the INV_MOVE table through a
 * property-registration framework. Each field is a static registered property, and its instance
 * accessor reads and writes through GetProperty/SetProperty or the reference-id helpers. A
 * reference such as transaction, reason, releaser, warehouse or assigned employee is a pair: an id
 * property from RegisterRefId and an entity property from RegisterRef bound to that id. Read-only
 * view properties are computed through the referenced warehouse or reason. A config class maps the
 * entity to its table, overrides one column length and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Task;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.WMS.INV.Move
{
	/// <summary>
	/// 移动单据基类
	/// </summary>
	[Serializable, RootEntity]
	[Label("移动单据基类")]
	public class InventoryMoveBase : BaseBill
	#region 属性定义
	{
		public const string CatalogReason = "MOVE_REASON";

		#region 单据小类
		/// <summary>
		/// 单据小类
		/// </summary>
		[Label("单据小类")]
		public static readonly IRefIdProperty TransactionIdProperty = P<InventoryMoveBase>.RegisterRefId<double>(e => e.TransactionId, ReferenceType.None);
		/// <summary>
		/// Non-nullable: the getter casts the result of GetRefId straight to double, so every move
		/// carries a transaction id.
		/// </summary>
		public double TransactionId
		{
			get { return (double)GetRefId(TransactionIdProperty); }
			set { SetRefId(TransactionIdProperty, value); }
		}

		/// <summary>
		/// Bound to TransactionIdProperty, so this entity accessor and TransactionId describe the
		/// same reference through two registrations.
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.Inventory.Transactions.Transaction> TransactionProperty = P<InventoryMoveBase>.RegisterRef(e => e.Transaction, TransactionIdProperty);
		public CYVIVO.Inventory.Transactions.Transaction Transaction
		{
			get { return GetRefEntity(TransactionProperty); }
			set { SetRefEntity(TransactionProperty, value); }
		}
		#endregion

		#region 单号
		/// <summary>
		/// 单号
		/// </summary>
		[Label("单号")]
		[Required]
		[NotDuplicate]
		[MaxLength(80)]
		public static readonly Property<string> NoProperty = P<InventoryMoveBase>.Register(e => e.No);
		public string No
		{
			get { return GetProperty(NoProperty); }
			set { SetProperty(NoProperty, value); }
		}
		#endregion

		#region 操作原因
		/// <summary>
		/// 操作原因
		/// </summary>
		[Label("操作原因")]
		public static readonly IRefIdProperty ReasonIdProperty = P<InventoryMoveBase>.RegisterRefId<double>(e => e.ReasonId, ReferenceType.None);
		/// <summary>
		/// Exposed as double? and read with GetRefNullableId, unlike TransactionId, so a move can
		/// exist without a reason.
		/// </summary>
		public double? ReasonId
		{
			get { return (double?)GetRefNullableId(ReasonIdProperty); }
			set { SetRefNullableId(ReasonIdProperty, value); }
		}

		/// <summary>
		/// Paired with ReasonIdProperty; ReasonName below reads Name through this reference.
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.Warehouses.Reason> ReasonProperty = P<InventoryMoveBase>.RegisterRef(e => e.Reason, ReasonIdProperty);
		public CYVIVO.Warehouses.Reason Reason
		{
			get { return GetRefEntity(ReasonProperty); }
			set { SetRefEntity(ReasonProperty, value); }
		}
		#endregion

		#region 原因描述
		/// <summary>
		/// 原因描述
		/// </summary>
		[Label("原因描述")]
		[MaxLength(2000)]
		public static readonly Property<string> ReasonDescProperty = P<InventoryMoveBase>.Register(e => e.ReasonDesc);
		/// <summary>
		/// Validation caps this property at 2000 characters, while the config below sets the
		/// database column length to 4000.
		/// </summary>
		public string ReasonDesc
		{
			get { return GetProperty(ReasonDescProperty); }
			set { SetProperty(ReasonDescProperty, value); }
		}
		#endregion

		#region 事务日期
		/// <summary>
		/// 事务日期
		/// </summary>
		[Label("事务日期")]
		public static readonly Property<DateTime> TransDateProperty = P<InventoryMoveBase>.Register(e => e.TransDate);
		/// <summary>
		/// Plain non-nullable DateTime stored directly, with no reference or view logic.
		/// </summary>
		public DateTime TransDate
		{
			get { return GetProperty(TransDateProperty); }
			set { SetProperty(TransDateProperty, value); }
		}
		#endregion

		#region 任务释放时间
		/// <summary>
		/// 任务释放时间
		/// </summary>
		[Label("任务释放时间")]
		public static readonly Property<DateTime?> ReleaseDateProperty = P<InventoryMoveBase>.Register(e => e.ReleaseDate);
		/// <summary>
		/// Nullable, unlike TransDate, so the release time can stay unset.
		/// </summary>
		public DateTime? ReleaseDate
		{
			get { return GetProperty(ReleaseDateProperty); }
			set { SetProperty(ReleaseDateProperty, value); }
		}
		#endregion

		#region 释放人
		/// <summary>
		/// 释放人
		/// </summary>
		[Label("释放人")]
		public static readonly IRefIdProperty ReleaseByIdProperty = P<InventoryMoveBase>.RegisterRefId<double>(e => e.ReleaseById, ReferenceType.None);
		public double? ReleaseById
		{
			// Read through GetRefNullableId, so the releasing employee is optional, like ReasonId.
			get { return (double?)GetRefNullableId(ReleaseByIdProperty); }
			set { SetRefNullableId(ReleaseByIdProperty, value); }
		}

		public static readonly RefEntityProperty<Employee> ReleaseByProperty = P<InventoryMoveBase>.RegisterRef(e => e.ReleaseBy, ReleaseByIdProperty);
		public Employee ReleaseBy
		{
			get { return GetRefEntity(ReleaseByProperty); }
			set { SetRefEntity(ReleaseByProperty, value); }
		}
		#endregion

		#region 仓库
		/// <summary>
		/// 仓库
		/// </summary>
		[Label("仓库")]
		public static readonly IRefIdProperty WarehouseIdProperty = P<InventoryMoveBase>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.None);
		public double WarehouseId
		{
			// Non-nullable like TransactionId; the cast to double expects a warehouse id to be
			// present.
			get { return (double)GetRefId(WarehouseIdProperty); }
			set { SetRefId(WarehouseIdProperty, value); }
		}

		/// <summary>
		/// The two view properties, WarehouseCode and Name, both follow this reference to the
		/// warehouse's Code.
		/// </summary>
		public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<InventoryMoveBase>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
		public CYVIVO.Warehouses.Warehouse Warehouse
		{
			get { return GetRefEntity(WarehouseProperty); }
			set { SetRefEntity(WarehouseProperty, value); }
		}
		#endregion

		#region 仓库编码
		/// <summary>
		/// 仓库编码
		/// </summary>
		[Label("仓库")]
		[MaxLength(80)]
		public static readonly Property<string> WarehouseCodeProperty = P<InventoryMoveBase>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
		/// <summary>
		/// Registered with RegisterView from p.Warehouse.Code, so it has no setter and is changed
		/// only by pointing WarehouseId or Warehouse at another warehouse.
		/// </summary>
		public string WarehouseCode
		{
			get { return GetProperty(WarehouseCodeProperty); }
		}
		#endregion

		#region 来源
		/// <summary>
		/// 来源
		/// </summary>
		[Label("来源")]
		public static readonly Property<SourceType> SourceTypeProperty = P<InventoryMoveBase>.Register(e => e.SourceType);
		public SourceType SourceType
		{
			get { return GetProperty(SourceTypeProperty); }
			set { SetProperty(SourceTypeProperty, value); }
		}
		#endregion

		#region 指派操作员
		/// <summary>
		/// 指派操作员
		/// </summary>
		[Label("指派操作员")]
		public static readonly IRefIdProperty EmployeeIdProperty = P<InventoryMoveBase>.RegisterRefId<double>(e => e.EmployeeId, ReferenceType.None);
		public double? EmployeeId
		{
			// Optional assigned operator, read and written with the nullable id helpers.
			get { return (double?)GetRefNullableId(EmployeeIdProperty); }
			set { SetRefNullableId(EmployeeIdProperty, value); }
		}

		public static readonly RefEntityProperty<Employee> EmployeeProperty = P<InventoryMoveBase>.RegisterRef(e => e.Employee, EmployeeIdProperty);
		public CYVIVO.Resources.Employees.Employee Employee
		{
			get { return GetRefEntity(EmployeeProperty); }
			set { SetRefEntity(EmployeeProperty, value); }
		}
		#endregion

		#region 任务优先级
		/// <summary>
		/// 任务优先级
		/// </summary>
		[Label("任务优先级")]
		public static readonly Property<TaskLevel> TaskLevelProperty = P<InventoryMoveBase>.Register(e => e.TaskLevel);
		/// <summary>
		/// Stored enum value; the allowed values come from TaskLevel.
		/// </summary>
		public TaskLevel TaskLevel
		{
			get { return GetProperty(TaskLevelProperty); }
			set { SetProperty(TaskLevelProperty, value); }
		}
		#endregion

		#region 单据状态
		/// <summary>
		/// 单据状态
		/// </summary>
		[Label("单据状态")]
		public static readonly Property<InvState> InvStateProperty = P<InventoryMoveBase>.Register(e => e.InvState);
		/// <summary>
		/// Document state held as an InvState enum and written directly through SetProperty.
		/// </summary>
		public InvState InvState
		{
			get { return GetProperty(InvStateProperty); }
			set { SetProperty(InvStateProperty, value); }
		}
		#endregion

		#region 操作原因
		/// <summary>
		/// 操作原因
		/// </summary>
		[Label("操作原因")]
		public static readonly Property<string> ReasonNameProperty = P<InventoryMoveBase>.RegisterView<string>(e => e.ReasonName, p => p.Reason.Name);
		/// <summary>
		/// View over p.Reason.Name, read-only, and it follows whatever reason ReasonId currently
		/// points to.
		/// </summary>
		public string ReasonName
		{
			get { return GetProperty(ReasonNameProperty); }
		}
		#endregion

		#region 仓库编码
		/// <summary>
		/// 仓库编码
		/// </summary>
		[Label("仓库编码")]
		public static readonly Property<string> NameProperty = P<InventoryMoveBase>.RegisterView<string>(e => e.Name, p => p.Warehouse.Code);
		/// <summary>
		/// Despite its name, this view resolves p.Warehouse.Code, the same path as WarehouseCode,
		/// so the two always read the same value.
		/// </summary>
		public string Name
		{
			get { return GetProperty(NameProperty); }
		}
		#endregion

		#region 是否立库
		/// <summary>
		/// 是否立库
		/// </summary>
		[Label("是否立库")]
		public static readonly Property<bool> IsAutomatedProperty = P<InventoryMoveBase>.Register(e => e.IsAutomated);
		/// <summary>
		/// An ordinary stored flag set on the move itself and not computed from the referenced
		/// warehouse.
		/// </summary>
		public bool IsAutomated
		{
			get { return GetProperty(IsAutomatedProperty); }
			set { SetProperty(IsAutomatedProperty, value); }
		}
		#endregion
		#endregion
	}

	/// <summary>
	/// Framework configuration for InventoryMoveBase; ConfigMeta supplies the table mapping and
	/// column settings for the entity.
	/// </summary>
	internal class InventoryMoveBaseConfig : EntityConfig<InventoryMoveBase>
	{
		protected override void ConfigMeta()
		{
			// Maps the entity to INV_MOVE and maps all registered properties in one call before
			// any single column is adjusted.
			Meta.MapTable("INV_MOVE").MapAllProperties();
			// Runs after MapAllProperties because it changes the column metadata of a property
			// that must already be mapped; the column is set to length 4000.
			Meta.Property(InventoryMoveBase.ReasonDescProperty).ColumnMeta.HasLength(4000);

			// Turns on the framework's phantom support for this entity as the last configuration
			// step.
			Meta.EnablePhantoms();
		}
	}
}
