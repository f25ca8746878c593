/*
 * Holds one replenishment allocation line as a child record of a ReplenishPlan, built on the
 * managed-property model: each value is a static Property or reference descriptor plus a CLR
 * wrapper that reads and writes through the base helpers. Stored fields carry quantities, LPN
 * strings, and three flag-plus-timestamp groups for run, execute and close. Other records are
 * linked by numeric id through pairs of an id property and an entity property registered on top of
 * it. Read-only view properties project names and codes along those links, and a final group of
 * getters flattens references into strings for printed documents.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Core.Enums;


using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.Warehouses;
using CYVIVO.ShipPlan;
using CYVIVO.Packages;
using CYVIVO.WMS.Containers;
using CYVIVO.Rbac;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WMS.Shipment {
	/// <summary>
	/// ReplenishPlanId is the only reference registered with ReferenceType.Parent; every other
	/// reference uses ReferenceType.Normal, so the plan is the single owning link for this child
	/// entity.
	/// </summary>
	[Serializable]
	[ChildEntity]
	[ObjectModel.Label("补货分配明细")]
	public class ReplenishPlanAssign : BaseAssign {
		/// <summary>
		///分配ID
		/// </summary>
		[ObjectModel.Label("分配ID")]
		public static readonly Property<string> AssignIdProperty = P<ReplenishPlanAssign>.Register(e => e.AssignId);
		/// <summary>
		/// Plain string wrapper; nothing in this class checks its format, uniqueness or emptiness
		/// before SetProperty stores it.
		/// </summary>
		public string AssignId {
			get { return GetProperty(AssignIdProperty); }
			set { SetProperty(AssignIdProperty, value); }
		}

		/// <summary>
		///实际数量
		/// </summary>
		[ObjectModel.Label("实际数量")]
		public static readonly Property<decimal?> ActualQtyProperty = P<ReplenishPlanAssign>.Register(e => e.ActualQty);
		/// <summary>
		/// Nullable, unlike the other quantity fields, so null (no actual quantity set) stays
		/// distinct from an actual quantity of 0.
		/// </summary>
		public decimal? ActualQty {
			get { return GetProperty(ActualQtyProperty); }
			set { SetProperty(ActualQtyProperty, value); }
		}

		/// <summary>
		///在途LPN
		/// </summary>
		[ObjectModel.Label("在途LPN")]
		public static readonly Property<string> PickToLpnProperty = P<ReplenishPlanAssign>.Register(e => e.PickToLpn);
		/// <summary>
		/// Free-text LPN with no link in this class to the PickToLocation reference; keeping the
		/// two consistent is up to the caller.
		/// </summary>
		public string PickToLpn {
			get { return GetProperty(PickToLpnProperty); }
			set { SetProperty(PickToLpnProperty, value); }
		}

		/// <summary>
		///目标LPN
		/// </summary>
		[ObjectModel.Label("目标LPN")]
		public static readonly Property<string> TargetLpnProperty = P<ReplenishPlanAssign>.Register(e => e.TargetLpn);
		/// <summary>
		/// Like PickToLpn, this string is independent of the TargetLocation and Container
		/// references and is not derived from them.
		/// </summary>
		public string TargetLpn {
			get { return GetProperty(TargetLpnProperty); }
			set { SetProperty(TargetLpnProperty, value); }
		}

		/// <summary>
		///是否手工分配
		/// </summary>
		[ObjectModel.Label("是否手工分配")]
		public static readonly Property<Boolean> IsManualProperty = P<ReplenishPlanAssign>.Register(e => e.IsManual);
		/// <summary>
		/// Non-nullable Boolean, so an unset value reads as false rather than null.
		/// </summary>
		public Boolean IsManual {
			get { return GetProperty(IsManualProperty); }
			set { SetProperty(IsManualProperty, value); }
		}

		/// <summary>
		///是否运行
		/// </summary>
		[ObjectModel.Label("是否运行")]
		public static readonly Property<Boolean> IsRunProperty = P<ReplenishPlanAssign>.Register(e => e.IsRun);
		/// <summary>
		/// Forms a group with RunDateTime and Operator, but this class sets none of them when
		/// another changes; callers that flip the flag must also fill in the time and person
		/// themselves.
		/// </summary>
		public Boolean IsRun {
			get { return GetProperty(IsRunProperty); }
			set { SetProperty(IsRunProperty, value); }
		}

		/// <summary>
		///运行时间
		/// </summary>
		[ObjectModel.Label("运行时间")]
		public static readonly Property<DateTime?> RunDateTimeProperty = P<ReplenishPlanAssign>.Register(e => e.RunDateTime);
		/// <summary>
		/// Nullable so that a line that has not run can carry no time; nothing here forces it to be
		/// non-null when IsRun is true.
		/// </summary>
		public DateTime? RunDateTime {
			get { return GetProperty(RunDateTimeProperty); }
			set { SetProperty(RunDateTimeProperty, value); }
		}

		/// <summary>
		///是否执行
		/// </summary>
		[ObjectModel.Label("是否执行")]
		public static readonly Property<Boolean> IsExecuteProperty = P<ReplenishPlanAssign>.Register(e => e.IsExecute);
		/// <summary>
		/// Paired by convention with ExecuteDateTime and Executor; the wrapper only stores the flag
		/// and triggers no other update.
		/// </summary>
		public Boolean IsExecute {
			get { return GetProperty(IsExecuteProperty); }
			set { SetProperty(IsExecuteProperty, value); }
		}

		/// <summary>
		///执行时间
		/// </summary>
		[ObjectModel.Label("执行时间")]
		public static readonly Property<DateTime?> ExecuteDateTimeProperty = P<ReplenishPlanAssign>.Register(e => e.ExecuteDateTime);
		/// <summary>
		/// Stays null until a caller sets it; no code here ties it to IsExecute.
		/// </summary>
		public DateTime? ExecuteDateTime {
			get { return GetProperty(ExecuteDateTimeProperty); }
			set { SetProperty(ExecuteDateTimeProperty, value); }
		}

		/// <summary>
		///是否关闭
		/// </summary>
		[ObjectModel.Label("是否关闭")]
		public static readonly Property<Boolean> IsCloseProperty = P<ReplenishPlanAssign>.Register(e => e.IsClose);
		/// <summary>
		/// Closing is recorded only as this flag plus CloseDateTime and Closeor; the setter does
		/// not stop later changes to other fields.
		/// </summary>
		public Boolean IsClose {
			get { return GetProperty(IsCloseProperty); }
			set { SetProperty(IsCloseProperty, value); }
		}

		/// <summary>
		///关闭时间
		/// </summary>
		[ObjectModel.Label("关闭时间")]
		public static readonly Property<DateTime?> CloseDateTimeProperty = P<ReplenishPlanAssign>.Register(e => e.CloseDateTime);
		/// <summary>
		/// Nullable timestamp for the close step, set independently of IsClose.
		/// </summary>
		public DateTime? CloseDateTime {
			get { return GetProperty(CloseDateTimeProperty); }
			set { SetProperty(CloseDateTimeProperty, value); }
		}

		/// <summary>
		///备注
		/// </summary>
		[ObjectModel.Label("备注")]
		public static readonly Property<string> RemarkProperty = P<ReplenishPlanAssign>.Register(e => e.Remark);
		/// <summary>
		/// Unbounded free-text note; no length or content rule is applied in this wrapper.
		/// </summary>
		public string Remark {
			get { return GetProperty(RemarkProperty); }
			set { SetProperty(RemarkProperty, value); }
		}

		#region 扩展属性
		/// <summary>
		///  [ReplenishPlanAssign]拣货库位
		/// </summary>
		public static readonly IRefIdProperty PickToLocationIdProperty = P<ReplenishPlanAssign>.RegisterRefId<double>(x => x.PickToLocationId, ReferenceType.Normal);
		/// <summary>
		/// Reference keys in this model are doubles. This one is non-nullable and read through
		/// GetRefId, while the optional links (executor, operator, closer, actual stock, lot and
		/// location, container) use GetRefNullableId with double?.
		/// </summary>
		public double PickToLocationId {
			get { return GetRefId(PickToLocationIdProperty); }
			set { SetRefId(PickToLocationIdProperty, value); }
		}

		/// <summary>
		/// Static field initializers run in textual order, so PickToLocationIdProperty must stay
		/// declared above this line; moving it below would pass null into RegisterRef. The same
		/// ordering holds for every id and entity pair in this class.
		/// </summary>
		public static readonly RefEntityProperty<StorageLocation> PickToLocationProperty = P<ReplenishPlanAssign>.RegisterRef<StorageLocation>(e => e.PickToLocation, PickToLocationIdProperty);
		/// <summary>
		/// Entity view of PickToLocationId; setting it goes through SetRefEntity, and the view
		/// property PickToLocationName reads its Name.
		/// </summary>
		public StorageLocation PickToLocation {
			get { return GetRefEntity(PickToLocationProperty); }
			set { SetRefEntity(PickToLocationProperty, value); }
		}

		/// <summary>
		///  [ReplenishPlanAssign]执行人
		/// </summary>
		public static readonly IRefIdProperty ExecutorIdProperty = P<ReplenishPlanAssign>.RegisterRefId<double>(x => x.ExecutorId, ReferenceType.Normal);
		/// <summary>
		/// Optional reference: null means no executor is recorded, even though RegisterRefId is
		/// called with the non-nullable double type argument.
		/// </summary>
		public double? ExecutorId {
			get { return GetRefNullableId(ExecutorIdProperty); }
			set { SetRefNullableId(ExecutorIdProperty, value); }
		}

		/// <summary>
		/// Backs ExecutorName and the printed ExecutorCode, both of which read through this
		/// reference.
		/// </summary>
		public static readonly RefEntityProperty<Employee> ExecutorProperty = P<ReplenishPlanAssign>.RegisterRef<Employee>(e => e.Executor, ExecutorIdProperty);
		public Resources.Employees.Employee Executor {
			get { return GetRefEntity(ExecutorProperty); }
			set { SetRefEntity(ExecutorProperty, value); }
		}

		/// <summary>
		///  [ReplenishPlanAssign]拣货包装规则
		/// </summary>
		public static readonly IRefIdProperty ItemPackageRuleIdProperty = P<ReplenishPlanAssign>.RegisterRefId<double>(x => x.ItemPackageRuleId, ReferenceType.Normal);
		/// <summary>
		/// Non-nullable key, so a line is expected to carry a package rule id; ItemPackageRuleName
		/// projects the rule's Name from it.
		/// </summary>
		public double ItemPackageRuleId {
			get { return GetRefId(ItemPackageRuleIdProperty); }
			set { SetRefId(ItemPackageRuleIdProperty, value); }
		}

		public static readonly RefEntityProperty<ItemPackageRule> ItemPackageRuleProperty = P<ReplenishPlanAssign>.RegisterRef<ItemPackageRule>(e => e.ItemPackageRule, ItemPackageRuleIdProperty);
		/// <summary>
		/// The qualified type name and the imported ItemPackageRule in the registration above refer
		/// to the same class through the Packages namespace.
		/// </summary>
		public Packages.ItemPackageRule ItemPackageRule {
			get { return GetRefEntity(ItemPackageRuleProperty); }
			set { SetRefEntity(ItemPackageRuleProperty, value); }
		}

		/// <summary>
		///  [ReplenishPlanAssign]补货计划明细
		/// </summary>
		public static readonly IRefIdProperty ReplenishPlanDetailIdProperty = P<ReplenishPlanAssign>.RegisterRefId<double>(x => x.ReplenishPlanDetailId, ReferenceType.Normal);
		/// <summary>
		/// Links the allocation to one plan detail line; DetailLineNo reads that line's LineNo
		/// through this reference.
		/// </summary>
		public double ReplenishPlanDetailId {
			get { return GetRefId(ReplenishPlanDetailIdProperty); }
			set { SetRefId(ReplenishPlanDetailIdProperty, value); }
		}

		public static readonly RefEntityProperty<ReplenishPlanDetail> ReplenishPlanDetailProperty = P<ReplenishPlanAssign>.RegisterRef<ReplenishPlanDetail>(e => e.ReplenishPlanDetail, ReplenishPlanDetailIdProperty);
		/// <summary>
		/// Setting the entity goes through SetRefEntity on the descriptor built from
		/// ReplenishPlanDetailIdProperty, so the id and entity stay one reference.
		/// </summary>
		public ReplenishPlanDetail ReplenishPlanDetail {
			get { return GetRefEntity(ReplenishPlanDetailProperty); }
			set { SetRefEntity(ReplenishPlanDetailProperty, value); }
		}

		/// <summary>
		///  [ReplenishPlanAssign]目标库位
		/// </summary>
		public static readonly IRefIdProperty TargetLocationIdProperty = P<ReplenishPlanAssign>.RegisterRefId<double>(x => x.TargetLocationId, ReferenceType.Normal);
		/// <summary>
		/// Non-nullable destination location key; TargetLocationCode, TargetLocationName and the
		/// printed TargetToLocationName all read through it.
		/// </summary>
		public double TargetLocationId {
			get { return GetRefId(TargetLocationIdProperty); }
			set { SetRefId(TargetLocationIdProperty, value); }
		}

		public static readonly RefEntityProperty<StorageLocation> TargetLocationProperty = P<ReplenishPlanAssign>.RegisterRef<StorageLocation>(e => e.TargetLocation, TargetLocationIdProperty);
		public StorageLocation TargetLocation {
			get { return GetRefEntity(TargetLocationProperty); }
			set { SetRefEntity(TargetLocationProperty, value); }
		}

		/// <summary>
		///  [ReplenishPlanAssign]拣货包装规则明细
		/// </summary>
		public static readonly IRefIdProperty ItemPackageRuleDetailIdProperty = P<ReplenishPlanAssign>.RegisterRefId<double>(x => x.ItemPackageRuleDetailId, ReferenceType.Normal);
		/// <summary>
		/// Non-nullable key of the package rule detail; PackageUnitName walks from this detail to
		/// its PackageUnit and then to Name, two hops away.
		/// </summary>
		public double ItemPackageRuleDetailId {
			get { return GetRefId(ItemPackageRuleDetailIdProperty); }
			set { SetRefId(ItemPackageRuleDetailIdProperty, value); }
		}

		public static readonly RefEntityProperty<ItemPackageRuleDetail> ItemPackageRuleDetailProperty = P<ReplenishPlanAssign>.RegisterRef<ItemPackageRuleDetail>(e => e.ItemPackageRuleDetail, ItemPackageRuleDetailIdProperty);
		public ItemPackageRuleDetail ItemPackageRuleDetail {
			get { return GetRefEntity(ItemPackageRuleDetailProperty); }
			set { SetRefEntity(ItemPackageRuleDetailProperty, value); }
		}

		/// <summary>
		///包装单位产品数
		/// </summary>
		[ObjectModel.Label("包装单位产品数")]
		public static readonly Property<decimal> ItemPackageDetailQtyProperty = P<ReplenishPlanAssign>.Register(e => e.ItemPackageDetailQty);
		/// <summary>
		/// Stored decimal registered with Register, not a view, so it is not recomputed from
		/// ItemPackageRuleDetail; callers must set it whenever the detail changes.
		/// </summary>
		public decimal ItemPackageDetailQty {
			get { return GetProperty(ItemPackageDetailQtyProperty); }
			set { SetProperty(ItemPackageDetailQtyProperty, value); }
		}

		/// <summary>
		///  [ReplenishPlanAssign]运行人
		/// </summary>
		public static readonly IRefIdProperty OperatorIdProperty = P<ReplenishPlanAssign>.RegisterRefId<double>(x => x.OperatorId, ReferenceType.Normal);
		/// <summary>
		/// Nullable reference to the employee stored against the run step; read by OperatorName and
		/// the printed RunerCode.
		/// </summary>
		public double? OperatorId {
			get { return GetRefNullableId(OperatorIdProperty); }
			set { SetRefNullableId(OperatorIdProperty, value); }
		}

		public static readonly RefEntityProperty<Employee> OperatorProperty = P<ReplenishPlanAssign>.RegisterRef<Employee>(e => e.Operator, OperatorIdProperty);
		public Resources.Employees.Employee Operator {
			get { return GetRefEntity(OperatorProperty); }
			set { SetRefEntity(OperatorProperty, value); }
		}

		/// <summary>
		///  [ReplenishPlanAssign]关闭人
		/// </summary>
		public static readonly IRefIdProperty CloseorIdProperty = P<ReplenishPlanAssign>.RegisterRefId<double>(x => x.CloseorId, ReferenceType.Normal);
		/// <summary>
		/// Nullable reference to the employee stored against the close step; read by CloseorName
		/// and the printed CloseorCode.
		/// </summary>
		public double? CloseorId {
			get { return GetRefNullableId(CloseorIdProperty); }
			set { SetRefNullableId(CloseorIdProperty, value); }
		}

		public static readonly RefEntityProperty<Employee> CloseorProperty = P<ReplenishPlanAssign>.RegisterRef<Employee>(e => e.Closeor, CloseorIdProperty);
		public Resources.Employees.Employee Closeor {
			get { return GetRefEntity(CloseorProperty); }
			set { SetRefEntity(CloseorProperty, value); }
		}

		/// <summary>
		///  [ReplenishPlanAssign]实际出库的库存
		/// </summary>
		public static readonly IRefIdProperty ActualLotLpnOnhandIdProperty = P<ReplenishPlanAssign>.RegisterRefId<double>(x => x.ActualLotLpnOnhandId, ReferenceType.Normal);
		/// <summary>
		/// Optional link to the stock row actually taken. Three view properties (storage location
		/// name, LPN, lot code, onhand state) and the printed ActualOnhandState all depend on it,
		/// so they have nothing to show while it is null.
		/// </summary>
		public double? ActualLotLpnOnhandId {
			get { return GetRefNullableId(ActualLotLpnOnhandIdProperty); }
			set { SetRefNullableId(ActualLotLpnOnhandIdProperty, value); }
		}

		public static readonly RefEntityProperty<LotLpnOnhand> ActualLotLpnOnhandProperty = P<ReplenishPlanAssign>.RegisterRef<LotLpnOnhand>(e => e.ActualLotLpnOnhand, ActualLotLpnOnhandIdProperty);
		public LotLpnOnhand ActualLotLpnOnhand {
			get { return GetRefEntity(ActualLotLpnOnhandProperty); }
			set { SetRefEntity(ActualLotLpnOnhandProperty, value); }
		}

		/// <summary>
		///实际库位
		/// </summary>
		[ObjectModel.Label("实际库位")]
		public static readonly IRefIdProperty ActualStorageLocationIdProperty = P<ReplenishPlanAssign>.RegisterRefId<double>(x => x.ActualStorageLocationId, ReferenceType.Normal);
		/// <summary>
		/// Optional actual location recorded separately from ActualLotLpnOnhand; nothing here
		/// requires it to match that stock row's StorageLocation.
		/// </summary>
		public double? ActualStorageLocationId {
			get { return GetRefNullableId(ActualStorageLocationIdProperty); }
			set { SetRefNullableId(ActualStorageLocationIdProperty, value); }
		}

		public static readonly RefEntityProperty<StorageLocation> ActualStorageLocationProperty = P<ReplenishPlanAssign>.RegisterRef<StorageLocation>(e => e.ActualStorageLocation, ActualStorageLocationIdProperty);
		public StorageLocation ActualStorageLocation {
			get { return GetRefEntity(ActualStorageLocationProperty); }
			set { SetRefEntity(ActualStorageLocationProperty, value); }
		}

		/// <summary>
		///实际库位
		/// </summary>
		[ObjectModel.Label("实际库位")]
		public static readonly IRefIdProperty ActualLotIdProperty = P<ReplenishPlanAssign>.RegisterRefId<double>(x => x.ActualLotId, ReferenceType.Normal);
		/// <summary>
		/// Optional actual lot, stored independently of ActualLotLpnOnhand and read by the printed
		/// ActualLotCode.
		/// </summary>
		public double? ActualLotId {
			get { return GetRefNullableId(ActualLotIdProperty); }
			set { SetRefNullableId(ActualLotIdProperty, value); }
		}

		public static readonly RefEntityProperty<Lot> ActualLotProperty = P<ReplenishPlanAssign>.RegisterRef<Lot>(e => e.ActualLot, ActualLotIdProperty);
		public Lot ActualLot {
			get { return GetRefEntity(ActualLotProperty); }
			set { SetRefEntity(ActualLotProperty, value); }
		}

		/// <summary>
		///  <<ReplenishPlanAssign>>补货计划
		/// </summary>
		public static readonly IRefIdProperty ReplenishPlanIdProperty = P<ReplenishPlanAssign>.RegisterRefId<double>(x => x.ReplenishPlanId, ReferenceType.Parent);
		/// <summary>
		/// Parent key of this child entity; OrderType, ReplenishPlanCode and WarehouseCode are all
		/// projected from the plan it points to.
		/// </summary>
		public double ReplenishPlanId {
			get { return GetRefId(ReplenishPlanIdProperty); }
			set { SetRefId(ReplenishPlanIdProperty, value); }
		}

		public static readonly RefEntityProperty<ReplenishPlan> ReplenishPlanProperty = P<ReplenishPlanAssign>.RegisterRef<ReplenishPlan>(e => e.ReplenishPlan, ReplenishPlanIdProperty);
		/// <summary>
		/// Gives entity access to the owning plan through the same Parent-typed reference as
		/// ReplenishPlanId.
		/// </summary>
		public ReplenishPlan ReplenishPlan {
			get { return GetRefEntity(ReplenishPlanProperty); }
			set { SetRefEntity(ReplenishPlanProperty, value); }
		}

		/// <summary>
		///目标容器
		/// </summary>
		[ObjectModel.Label("目标容器")]
		public static readonly IRefIdProperty ContainerIdProperty = P<ReplenishPlanAssign>.RegisterRefId<double>(x => x.ContainerId, ReferenceType.Normal);
		/// <summary>
		/// Optional target container; TargetContainerName and the printed TargetContainerCode read
		/// its Name and Code.
		/// </summary>
		public double? ContainerId {
			get { return GetRefNullableId(ContainerIdProperty); }
			set { SetRefNullableId(ContainerIdProperty, value); }
		}

		public static readonly RefEntityProperty<Container> ContainerProperty = P<ReplenishPlanAssign>.RegisterRef<Container>(e => e.Container, ContainerIdProperty);
		public Container Container {
			get { return GetRefEntity(ContainerProperty); }
			set { SetRefEntity(ContainerProperty, value); }
		}


		#endregion

		#region 扩展视图

		/// <summary>
		///行号
		/// </summary>
		[ObjectModel.Label("行号")]
		public static readonly Property<string> DetailLineNoProperty = P<ReplenishPlanAssign>.RegisterView(e => e.DetailLineNo, e => e.ReplenishPlanDetail.LineNo);
		/// <summary>
		/// View properties expose only a getter: RegisterView binds the value to the path in its
		/// second lambda, here ReplenishPlanDetail.LineNo, so it cannot be set on this entity.
		/// </summary>
		public string DetailLineNo {
			get { return GetProperty(DetailLineNoProperty); }
		}

		/// <summary>
		///包装规则名称
		/// </summary>
		[ObjectModel.Label("包装规则名称")]
		public static readonly Property<String> ItemPackageRuleNameProperty = P<ReplenishPlanAssign>.RegisterView(e => e.ItemPackageRuleName, e => e.ItemPackageRule.Name);
		public String ItemPackageRuleName {
			get { return GetProperty(ItemPackageRuleNameProperty); }
		}

		/// <summary>
		///实际源库位
		/// </summary>
		[ObjectModel.Label("实际源库位")]
		public static readonly Property<string> ActualLotLpnOnhandStorageLocationProperty = P<ReplenishPlanAssign>.RegisterView(e => e.ActualLotLpnOnhandStorageLocation, e => e.ActualLotLpnOnhand.StorageLocation.Name);
		/// <summary>
		/// Two-hop projection through ActualLotLpnOnhand to its StorageLocation and then Name,
		/// giving the actual source location as recorded on the stock row.
		/// </summary>
		public string ActualLotLpnOnhandStorageLocation {
			get { return GetProperty(ActualLotLpnOnhandStorageLocationProperty); }
		}

		/// <summary>
		///实际源LPN
		/// </summary>
		[ObjectModel.Label("实际源LPN")]
		public static readonly Property<string> ActualLotLpnOnhandLPNProperty = P<ReplenishPlanAssign>.RegisterView(e => e.ActualLotLpnOnhandLPN, e => e.ActualLotLpnOnhand.Lpn);
		/// <summary>
		/// Reads Lpn from the actual stock row, not the PickToLpn or TargetLpn strings stored on
		/// this entity.
		/// </summary>
		public string ActualLotLpnOnhandLPN {
			get { return GetProperty(ActualLotLpnOnhandLPNProperty); }
		}

		/// <summary>
		///实际源批次
		/// </summary>
		[ObjectModel.Label("实际源批次")]
		public static readonly Property<string> ActualLotLpnOnhandLotCodeProperty = P<ReplenishPlanAssign>.RegisterView(e => e.ActualLotLpnOnhandLotCode, e => e.ActualLotLpnOnhand.LotCode);
		/// <summary>
		/// Reads LotCode from the actual stock row, which can differ from ActualLot when the two
		/// references are set apart.
		/// </summary>
		public string ActualLotLpnOnhandLotCode {
			get { return GetProperty(ActualLotLpnOnhandLotCodeProperty); }
		}

		/// <summary>
		///实际源库存状态
		/// </summary>
		[ObjectModel.Label("实际源库存状态")]
		public static readonly Property<OnhandState> ActualLotLpnOnhandStateProperty = P<ReplenishPlanAssign>.RegisterView(e => e.ActualLotLpnOnhandState, e => e.ActualLotLpnOnhand.State);
		/// <summary>
		/// Typed as the OnhandState enum, unlike the printed ActualOnhandState, which turns the
		/// same value into a string.
		/// </summary>
		public OnhandState ActualLotLpnOnhandState {
			get { return GetProperty(ActualLotLpnOnhandStateProperty); }
		}

		/// <summary>
		///在途库位
		/// </summary>
		[ObjectModel.Label("在途库位")]
		public static readonly Property<string> PickToLocationNameProperty = P<ReplenishPlanAssign>.RegisterView(e => e.PickToLocationName, e => e.PickToLocation.Name);
		/// <summary>
		/// Reads Name through PickToLocation, so it follows the location reference rather than the
		/// PickToLpn string.
		/// </summary>
		public string PickToLocationName {
			get { return GetProperty(PickToLocationNameProperty); }
		}

		/// <summary>
		///目标库位编码
		/// </summary>
		[ObjectModel.Label("目标库位编码")]
		public static readonly Property<string> TargetLocationCodeProperty = P<ReplenishPlanAssign>.RegisterView(e => e.TargetLocationCode, p => p.TargetLocation.Code);
		/// <summary>
		/// Projects Code while TargetLocationName projects Name from the same TargetLocation
		/// reference.
		/// </summary>
		public string TargetLocationCode {
			get { return GetProperty(TargetLocationCodeProperty); }
		}

		/// <summary>
		///目标库位
		/// </summary>
		[ObjectModel.Label("目标库位")]
		public static readonly Property<string> TargetLocationNameProperty = P<ReplenishPlanAssign>.RegisterView(e => e.TargetLocationName, e => e.TargetLocation.Name);
		public string TargetLocationName {
			get { return GetProperty(TargetLocationNameProperty); }
		}

		/// <summary>
		///目标容器
		/// </summary>
		[ObjectModel.Label("目标容器")]
		public static readonly Property<String> TargetContainerNameProperty = P<ReplenishPlanAssign>.RegisterView(e => e.TargetContainerName, e => e.Container.Name);
		/// <summary>
		/// Reads Container.Name; the printed TargetContainerCode reads Code from the same
		/// container.
		/// </summary>
		public String TargetContainerName {
			get { return GetProperty(TargetContainerNameProperty); }
		}

		/// <summary>
		///运行人
		/// </summary>
		[ObjectModel.Label("运行人")]
		public static readonly Property<string> OperatorNameProperty = P<ReplenishPlanAssign>.RegisterView(e => e.OperatorName, e => e.Operator.Name);
		public string OperatorName {
			get { return GetProperty(OperatorNameProperty); }
		}

		/// <summary>
		///执行人
		/// </summary>
		[ObjectModel.Label("执行人")]
		public static readonly Property<string> ExecutorNameProperty = P<ReplenishPlanAssign>.RegisterView(e => e.ExecutorName, e => e.Executor.Name);
		public string ExecutorName {
			get { return GetProperty(ExecutorNameProperty); }
		}

		/// <summary>
		///关闭人
		/// </summary>
		[ObjectModel.Label("关闭人")]
		public static readonly Property<string> CloseorNameProperty = P<ReplenishPlanAssign>.RegisterView(e => e.CloseorName, e => e.Closeor.Name);
		public string CloseorName {
			get { return GetProperty(CloseorNameProperty); }
		}

		/// <summary>
		///补货类型
		/// </summary>
		[ObjectModel.Label("补货类型")]
		public static readonly Property<OrderType> OrderTypeProperty = P<ReplenishPlanAssign>.RegisterView(e => e.OrderType, e => e.ReplenishPlan.OrderType);
		/// <summary>
		/// Taken from the parent plan, so every assignment under one ReplenishPlan reports the same
		/// OrderType.
		/// </summary>
		public OrderType OrderType {
			get { return GetProperty(OrderTypeProperty); }
		}

		/// <summary>
		///包装单位名称
		/// </summary>
		[ObjectModel.Label("包装单位名称")]
		public static readonly Property<string> PackageUnitNameProperty = P<ReplenishPlanAssign>.RegisterView(e => e.PackageUnitName, e => e.ItemPackageRuleDetail.PackageUnit.Name);
		public string PackageUnitName {
			get { return GetProperty(PackageUnitNameProperty); }
		}

		/// <summary>
		///补货编码
		/// </summary>
		[ObjectModel.Label("补货编码")]
		public static readonly Property<string> ReplenishPlanCodeProperty = P<ReplenishPlanAssign>.RegisterView(e => e.ReplenishPlanCode, p => p.ReplenishPlan.Code);
		public string ReplenishPlanCode {
			get { return GetProperty(ReplenishPlanCodeProperty); }
		}

		/// <summary>
		/// 仓库编码
		/// </summary>
		[ObjectModel.Label("仓库编码")]
		public static readonly Property<string> WarehouseCodeProperty = P<ReplenishPlanAssign>.RegisterView(e => e.WarehouseCode, p => p.ReplenishPlan.SourceWarehouse.Code);
		/// <summary>
		/// Despite its name, this view reads the code of the plan's SourceWarehouse, two hops away
		/// through ReplenishPlan.
		/// </summary>
		public string WarehouseCode {
			get { return GetProperty(WarehouseCodeProperty); }
		}

		/// <summary>
		/// Stored value registered with Register although it sits among the view properties, so it
		/// has a setter and is not derived from any path.
		/// </summary>
		public static readonly Property<decimal> AssignQtyFirstProperty = P<ReplenishPlanAssign>.Register(e => e.AssignQtyFirst);
		public decimal AssignQtyFirst {
			get { return GetProperty(AssignQtyFirstProperty); }
			set { SetProperty(AssignQtyFirstProperty, value); }
		}

		/// <summary>
		/// Stored decimal like AssignQtyFirst; nothing in this class computes either value from the
		/// other quantities.
		/// </summary>
		public static readonly Property<decimal> AssignQtySecondProperty = P<ReplenishPlanAssign>.Register(e => e.AssignQtySecond);
		public decimal AssignQtySecond {
			get { return GetProperty(AssignQtySecondProperty); }
			set { SetProperty(AssignQtySecondProperty, value); }
		}


		/// <summary>
		/// Stored value set directly by callers; it is independent of the nullable ActualQty.
		/// </summary>
		public static readonly Property<decimal> ActualQtyFirstProperty = P<ReplenishPlanAssign>.Register(e => e.ActualQtyFirst);
		public decimal ActualQtyFirst {
			get { return GetProperty(ActualQtyFirstProperty); }
			set { SetProperty(ActualQtyFirstProperty, value); }
		}

		/// <summary>
		///实际数后半部分
		/// </summary>
		[ObjectModel.Label("实际数后半部分")]
		public static readonly Property<decimal> ActualQtySecondProperty = P<ReplenishPlanAssign>.Register(e => e.ActualQtySecond);
		/// <summary>
		/// Plain stored decimal paired with ActualQtyFirst; this class does not combine or check
		/// the two.
		/// </summary>
		public decimal ActualQtySecond {
			get { return GetProperty(ActualQtySecondProperty); }
			set { SetProperty(ActualQtySecondProperty, value); }
		}


		/// <summary>
		///分配数
		/// </summary>
		[ObjectModel.Label("分配数")]
		public static readonly Property<decimal> AssignQtyExtProperty = P<ReplenishPlanAssign>.Register(e => e.AssignQtyExt);
		/// <summary>
		/// Stored decimal with a setter, not a view; it is kept separately from the other
		/// assignment quantity fields.
		/// </summary>
		public decimal AssignQtyExt {
			get { return GetProperty(AssignQtyExtProperty); }
			set { SetProperty(AssignQtyExtProperty, value); }
		}
		#endregion

		#region 打印字段
		// 单据打印的字段，取值与打印转换一致
		public string ItemSpec => this.Item?.SpecificationModel;
		/// <summary>
		/// Each print getter uses null-conditional access, so a missing reference at any step
		/// yields null instead of throwing; here either a null Item or a null Unit gives null.
		/// </summary>
		public string UnitName => this.Item?.Unit?.Name;
		/// <summary>
		/// The source-side print values read SourceStorageLocation, Lot and LotLpnOnhand, which
		/// this class inherits rather than declares.
		/// </summary>
		public string SourceLocationName => this.SourceStorageLocation?.Name;
		public string SourceLotCode => this.Lot?.Code;
		/// <summary>
		/// Null when LotLpnOnhand is null; otherwise ToString on the enum gives the member name, or
		/// the number if the value matches no defined member.
		/// </summary>
		public string SourceOnhandState => this.LotLpnOnhand?.State.ToString();
		/// <summary>
		/// Reads the separately stored ActualStorageLocation, not the location on
		/// ActualLotLpnOnhand that the view ActualLotLpnOnhandStorageLocation uses.
		/// </summary>
		public string ActualLocationName => this.ActualStorageLocation?.Name;
		public string ActualLotCode => this.ActualLot?.Code;
		/// <summary>
		/// String form of the same state exposed as the enum view ActualLotLpnOnhandState, null
		/// when no actual stock row is linked.
		/// </summary>
		public string ActualOnhandState => this.ActualLotLpnOnhand?.State.ToString();
		/// <summary>
		/// Reads TargetLocation.Name, the same value TargetLocationName gives through its view
		/// registration, but computed in memory here.
		/// </summary>
		public string TargetToLocationName => this.TargetLocation?.Name;
		public string TargetContainerCode => this.Container?.Code;
		/// <summary>
		/// Reads Operator, the employee reference for the run step, and returns its Code.
		/// </summary>
		public string RunerCode => this.Operator?.Code;
		public string ExecutorCode => this.Executor?.Code;
		/// <summary>
		/// Returns the Code of Closeor, or null when no closer is linked.
		/// </summary>
		public string CloseorCode => this.Closeor?.Code;
		#endregion
	}
}
