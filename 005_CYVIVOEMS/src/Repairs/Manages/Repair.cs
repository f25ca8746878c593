/*
 * Defines the repair application record as a data entity that keeps no fields of its own. Each
 * value lives in a statically registered property descriptor, and every getter and setter just
 * passes that descriptor to the base class's GetProperty/SetProperty or reference helpers.
 * References to other records come in pairs: an id property registered with RegisterRefId, and an
 * entity property registered with RegisterRef against that same id descriptor. Child collections
 * are exposed as list properties. A set of view properties, registered with a path lambda, reads
 * names, codes and hours off the referenced employees, equipment and score record.
 */
namespace CYVIVO.EMS.Repairs.Manages
{
	using System;
	using CYVIVO.Common.Configs;
	using CYVIVO.Domain;
	using CYVIVO.CSM;
	using CYVIVO.EMS.Equipments.Accounts;
	using CYVIVO.EMS.Faults;
	using CYVIVO.EMS.Fittings.Changes;
	using CYVIVO.EMS.Repairs.Norms;
	using CYVIVO.EMS.Repairs.Configs;
	using CYVIVO.MetaModel;
	using CYVIVO.ObjectModel;
	using CYVIVO.Resources.Enterprises;
	using CYVIVO.Resources.Employees;
	using CYVIVO.Tech.Processs;

	/// <summary>
	/// The attributes bind the entity to two config types, name RepairCriteria as its condition
	/// query type and mark it as a root entity. They also make No the member shown when a record is
	/// displayed.
	/// </summary>
	[EntityWithConfig(typeof(RepairNoConfig))]
	[EntityWithConfig(typeof(RepairDepartmentConfig))]
	[Serializable]
	[ConditionQueryType(typeof(RepairCriteria))]
	[RootEntity]
	[DisplayMember("No")]
	[Label("设备维修申请单")]
	public class Repair : DataEntity
	{
		#region 属性
		#region ProposerDeptId
		/// <summary>
		/// Id of the applicant's department, stored through the nullable reference helpers. A
		/// record can therefore exist with no applicant department, and the getter then yields null
		/// rather than a number.
		/// </summary>
		[Label("申请人部门")]
		public static readonly IRefIdProperty ProposerDeptIdProperty = P<Repair>.RegisterRefId<double>(e => e.ProposerDeptId);
		public double? ProposerDeptId
		{
			get { return GetRefNullableId(ProposerDeptIdProperty); }
			set { SetRefNullableId(ProposerDeptIdProperty, value); }
		}
		#endregion
		#region ProposerDept
		/// <summary>
		/// Registered against ProposerDeptIdProperty, which pairs this Enterprise reference with
		/// that id descriptor. The same id-then-entity pattern repeats for every reference below.
		/// </summary>
		public static readonly RefEntityProperty<Enterprise> ProposerDeptProperty = P<Repair>.RegisterRef(e => e.ProposerDept, ProposerDeptIdProperty);
		public Enterprise ProposerDept
		{
			get { return GetRefEntity(ProposerDeptProperty); }
			set { this.SetRefEntity(ProposerDeptProperty, value); }
		}
		#endregion
		#region 申请人部门(显示上级+本级 的组织名称)
		/// <summary>
		/// Ordinary stored text, not a view. This class does not build it from ProposerDept, so it
		/// holds whatever combined parent-and-own organisation name was last assigned.
		/// </summary>
		[Label("申请人部门(显示上级+本级 的组织名称)")]
		public static readonly Property<string> ProposerDeptNameProperty = P<Repair>.Register(e => e.ProposerDeptName);
		public string ProposerDeptName
		{
			get { return GetProperty(ProposerDeptNameProperty); }
			set { this.SetProperty(ProposerDeptNameProperty, value); }
		}
		#endregion
		#region 申请人电话
		/// <summary>
		/// MaxLength(40) caps the applicant phone at 40 characters.
		/// </summary>
		[Label("申请人电话")]
		[MaxLength(40)]
		public static readonly Property<string> ApplyPhoneProperty = P<Repair>.Register(e => e.ApplyPhone);
		public string ApplyPhone
		{
			get { return GetProperty(ApplyPhoneProperty); }
			set { this.SetProperty(ApplyPhoneProperty, value); }
		}
		#endregion
		#region 维修单号
		/// <summary>
		/// Repair order number, which is also the entity's display member. Required, NotDuplicate
		/// and MaxLength(40) together mean each record needs a number of at most 40 characters that
		/// no other record shares.
		/// </summary>
		[Label("维修单号")]
		[Required]
		[NotDuplicate]
		[MaxLength(40)]
		public static readonly Property<string> NoProperty = P<Repair>.Register(e => e.No);
		public string No
		{
			get { return GetProperty(NoProperty); }
			set { this.SetProperty(NoProperty, value); }
		}
		#endregion
		#region 工序
		[Label("工序")]
		public static readonly IRefIdProperty ProcessIdProperty = P<Repair>.RegisterRefId<double>(e => e.ProcessId);
		/// <summary>
		/// Non-nullable id read and written through GetRefId/SetRefId, so the getter always yields
		/// a double. ProcessName further down does not read this reference; it follows the
		/// equipment's own process instead.
		/// </summary>
		public double ProcessId
		{
			get { return GetRefId(ProcessIdProperty); }
			set { SetRefId(ProcessIdProperty, value); }
		}
		#endregion
		#region Process
		public static readonly RefEntityProperty<Process> ProcessProperty = P<Repair>.RegisterRef(e => e.Process, ProcessIdProperty);
		public Process Process
		{
			get { return GetRefEntity(ProcessProperty); }
			set { this.SetRefEntity(ProcessProperty, value); }
		}
		#endregion
		#region HappenTime
		/// <summary>
		/// Nullable, so a record can be saved without knowing when the fault happened.
		/// </summary>
		[Label("故障发生时间")]
		public static readonly Property<DateTime?> HappenTimeProperty = P<Repair>.Register(e => e.HappenTime);
		public DateTime? HappenTime
		{
			get { return GetProperty(HappenTimeProperty); }
			set { this.SetProperty(HappenTimeProperty, value); }
		}
		#endregion
		#region ApplyTime
		/// <summary>
		/// ApplyTime is the only plain DateTime among the timestamps. Reading it never yields null,
		/// unlike HappenTime, TakeTime, PlanFinishTime and FixEndTime.
		/// </summary>
		[Label("申请时间")]
		public static readonly Property<DateTime> ApplyTimeProperty = P<Repair>.Register(e => e.ApplyTime);
		public DateTime ApplyTime
		{
			get { return GetProperty(ApplyTimeProperty); }
			set { this.SetProperty(ApplyTimeProperty, value); }
		}
		#endregion
		#region TakeTime
		/// <summary>
		/// Nullable like TakeById, so a record can carry neither a taking time nor a taker.
		/// </summary>
		[Label("接单时间")]
		public static readonly Property<DateTime?> TakeTimeProperty = P<Repair>.Register(e => e.TakeTime);
		public DateTime? TakeTime
		{
			get { return GetProperty(TakeTimeProperty); }
			set { this.SetProperty(TakeTimeProperty, value); }
		}
		#endregion
		#region EquipDeptId
		/// <summary>
		/// Equipment-using department, held as a non-nullable id. ProposerDeptId and DepartmentId
		/// also point at Enterprise but are nullable. All three Enterprise references are stored
		/// independently and may name different organisations.
		/// </summary>
		[Label("设备使用部门")]
		public static readonly IRefIdProperty EquipDeptIdProperty = P<Repair>.RegisterRefId<double>(e => e.EquipDeptId);
		public double EquipDeptId
		{
			get { return GetRefId(EquipDeptIdProperty); }
			set { SetRefId(EquipDeptIdProperty, value); }
		}
		#endregion
		#region EquipDept
		public static readonly RefEntityProperty<Enterprise> EquipDeptProperty = P<Repair>.RegisterRef(e => e.EquipDept, EquipDeptIdProperty);
		public Enterprise EquipDept
		{
			get { return GetRefEntity(EquipDeptProperty); }
			set { this.SetRefEntity(EquipDeptProperty, value); }
		}
		#endregion
		#region 故障现象报告
		/// <summary>
		/// ErrorReport and OtherError carry no MaxLength attribute, unlike the four 1000-character
		/// text fields that follow.
		/// </summary>
		[Label("故障现象报告")]
		public static readonly Property<string> ErrorReportProperty = P<Repair>.Register(e => e.ErrorReport);
		public string ErrorReport
		{
			get { return GetProperty(ErrorReportProperty); }
			set { this.SetProperty(ErrorReportProperty, value); }
		}
		#endregion
        #region PlanFinishTime
        /// <summary>
        /// Planned repair-finish time, stored as a nullable value. This class does not derive it
        /// from any other time.
        /// </summary>
        [Label("预计修复时间")]
        public static readonly Property<DateTime?> PlanFinishTimeProperty = P<Repair>.Register(e => e.PlanFinishTime);
        public DateTime? PlanFinishTime
        {
            get { return GetProperty(PlanFinishTimeProperty); }
            set { this.SetProperty(PlanFinishTimeProperty, value); }
        }
		#endregion
		#region OtherError
		[Label("其它故障")]
		public static readonly Property<string> OtherErrorProperty = P<Repair>.Register(e => e.OtherError);
		public string OtherError
		{
			get { return GetProperty(OtherErrorProperty); }
			set { this.SetProperty(OtherErrorProperty, value); }
		}
		#endregion
		#region 故障描述
		/// <summary>
		/// ReasonDescription, RepairSolutionStep, PreventSolution and OtherSuggest each carry
		/// MaxLength(1000). That caps every one of them at 1000 characters.
		/// </summary>
		[Label("故障描述")]
		[MaxLength(1000)]
		public static readonly Property<string> ReasonDescriptionProperty = P<Repair>.Register(e => e.ReasonDescription);
		public string ReasonDescription
		{
			get { return GetProperty(ReasonDescriptionProperty); }
			set { this.SetProperty(ReasonDescriptionProperty, value); }
		}
		#endregion
		#region 维修方法步骤
		[Label("维修方法步骤")]
		[MaxLength(1000)]
		public static readonly Property<string> RepairSolutionStepProperty = P<Repair>.Register(e => e.RepairSolutionStep);
		public string RepairSolutionStep
		{
			get { return GetProperty(RepairSolutionStepProperty); }
			set { this.SetProperty(RepairSolutionStepProperty, value); }
		}
		#endregion
		#region 预防措施
		[Label("预防措施")]
		[MaxLength(1000)]
		public static readonly Property<string> PreventSolutionProperty = P<Repair>.Register(e => e.PreventSolution);
		public string PreventSolution
		{
			get { return GetProperty(PreventSolutionProperty); }
			set { this.SetProperty(PreventSolutionProperty, value); }
		}
		#endregion
		#region 其他建议
		[Label("其他建议")]
		[MaxLength(1000)]
		public static readonly Property<string> OtherSuggestProperty = P<Repair>.Register(e => e.OtherSuggest);
		public string OtherSuggest
		{
			get { return GetProperty(OtherSuggestProperty); }
			set { this.SetProperty(OtherSuggestProperty, value); }
		}
		#endregion
		#region EquipmentId
		/// <summary>
		/// Equipment ledger id, held as non-nullable. The view properties EquipCode, MachineNo,
		/// EquipmentWorkshopName and ProcessName all read their values through the Equipment
		/// reference built on this id.
		/// </summary>
		[Label("设备台账")]
		public static readonly IRefIdProperty EquipmentIdProperty = P<Repair>.RegisterRefId<double>(e => e.EquipmentId);
		public double EquipmentId
		{
			get { return GetRefId(EquipmentIdProperty); }
			set { SetRefId(EquipmentIdProperty, value); }
		}
		#endregion
		#region Equipment
		public static readonly RefEntityProperty<EquipAccount> EquipmentProperty = P<Repair>.RegisterRef(e => e.Equipment, EquipmentIdProperty);
		public EquipAccount Equipment
		{
			get { return GetRefEntity(EquipmentProperty); }
			set { this.SetRefEntity(EquipmentProperty, value); }
		}
		#endregion
		#region 紧急程度
		/// <summary>
		/// Urgency held directly as an enum value rather than as a reference.
		/// </summary>
		[Label("紧急程度")]
		public static readonly Property<UrgencyLevel> UrgencyLevelProperty = P<Repair>.Register(e => e.UrgencyLevel);
		public UrgencyLevel UrgencyLevel
		{
			get { return GetProperty(UrgencyLevelProperty); }
			set { this.SetProperty(UrgencyLevelProperty, value); }
		}
		#endregion
		#region State
		/// <summary>
		/// Repair status stored as a RepairState value. This class only holds it and defines no
		/// rules for moving from one state to another.
		/// </summary>
		[Label("维修状态")]
		public static readonly Property<RepairState> StateProperty = P<Repair>.Register(e => e.State);
		public RepairState State
		{
			get { return GetProperty(StateProperty); }
			set { this.SetProperty(StateProperty, value); }
		}
		#endregion
		#region DepartmentId
		/// <summary>
		/// Repair department, nullable, so a record may have no repair department assigned.
		/// </summary>
		[Label("维修部门")]
		public static readonly IRefIdProperty DepartmentIdProperty = P<Repair>.RegisterRefId<double>(e => e.DepartmentId);
		public double? DepartmentId
		{
			get { return GetRefNullableId(DepartmentIdProperty); }
			set { SetRefNullableId(DepartmentIdProperty, value); }
		}
		#endregion
		#region Department
		public static readonly RefEntityProperty<Enterprise> DepartmentProperty = P<Repair>.RegisterRef(e => e.Department, DepartmentIdProperty);
		public Enterprise Department
		{
			get { return GetRefEntity(DepartmentProperty); }
			set { this.SetRefEntity(DepartmentProperty, value); }
		}
		#endregion
		#region ApplyById
		/// <summary>
		/// Applicant id, held as non-nullable. ApplyByCode, ApplyByName and ApplyByEmployeeType
		/// below read their values through the ApplyBy reference that pairs with it.
		/// </summary>
		[Label("申请人")]
		public static readonly IRefIdProperty ApplyByIdProperty = P<Repair>.RegisterRefId<double>(e => e.ApplyById);
		public double ApplyById
		{
			get { return GetRefId(ApplyByIdProperty); }
			set { SetRefId(ApplyByIdProperty, value); }
		}
		#endregion
		#region ApplyBy
		public static readonly RefEntityProperty<Employee> ApplyByProperty = P<Repair>.RegisterRef(e => e.ApplyBy, ApplyByIdProperty);
		public Employee ApplyBy
		{
			get { return GetRefEntity(ApplyByProperty); }
			set { this.SetRefEntity(ApplyByProperty, value); }
		}
		#endregion
		#region TakeById
		/// <summary>
		/// Nullable taker id. TakeByName, TakeByCode and TakeByEmployeeType read through the TakeBy
		/// reference that pairs with it.
		/// </summary>
		[Label("接单人")]
		public static readonly IRefIdProperty TakeByIdProperty = P<Repair>.RegisterRefId<double>(e => e.TakeById);
		public double? TakeById
		{
			get { return GetRefNullableId(TakeByIdProperty); }
			set { SetRefNullableId(TakeByIdProperty, value); }
		}
		#endregion
		#region TakeBy
		public static readonly RefEntityProperty<Employee> TakeByProperty = P<Repair>.RegisterRef(e => e.TakeBy, TakeByIdProperty);
		public Employee TakeBy
		{
			get { return GetRefEntity(TakeByProperty); }
			set { this.SetRefEntity(TakeByProperty, value); }
		}
		#endregion
		#region EquipLargeFaultId
		/// <summary>
		/// First of three fault-class levels (large, middle, small). Each level is a separate
		/// nullable reference, so as far as this class goes, any level can be set or left empty on
		/// its own.
		/// </summary>
		[Label("设备故障大类")]
		public static readonly IRefIdProperty EquipLargeFaultIdProperty = P<Repair>.RegisterRefId<double>(e => e.EquipLargeFaultId);
		public double? EquipLargeFaultId
		{
			get { return GetRefNullableId(EquipLargeFaultIdProperty); }
			set { SetRefNullableId(EquipLargeFaultIdProperty, value); }
		}
		#endregion
		#region EquipLargeFault
		public static readonly RefEntityProperty<EquipLargeFault> EquipLargeFaultProperty = P<Repair>.RegisterRef(e => e.EquipLargeFault, EquipLargeFaultIdProperty);
		public EquipLargeFault EquipLargeFault
		{
			get { return GetRefEntity(EquipLargeFaultProperty); }
			set { this.SetRefEntity(EquipLargeFaultProperty, value); }
		}
		#endregion
		#region EquipMiddleFaultId
		[Label("设备故障中类")]
		public static readonly IRefIdProperty EquipMiddleFaultIdProperty = P<Repair>.RegisterRefId<double>(e => e.EquipMiddleFaultId);
		public double? EquipMiddleFaultId
		{
			get { return GetRefNullableId(EquipMiddleFaultIdProperty); }
			set { SetRefNullableId(EquipMiddleFaultIdProperty, value); }
		}
		#endregion
		#region EquipMiddleFault
		public static readonly RefEntityProperty<EquipMiddleFault> EquipMiddleFaultProperty = P<Repair>.RegisterRef(e => e.EquipMiddleFault, EquipMiddleFaultIdProperty);
		public EquipMiddleFault EquipMiddleFault
		{
			get { return GetRefEntity(EquipMiddleFaultProperty); }
			set { this.SetRefEntity(EquipMiddleFaultProperty, value); }
		}
		#endregion
		#region EquipSmallFaultId
		[Label("设备故障小类")]
		public static readonly IRefIdProperty EquipSmallFaultIdProperty = P<Repair>.RegisterRefId<double>(e => e.EquipSmallFaultId);
		public double? EquipSmallFaultId
		{
			get { return GetRefNullableId(EquipSmallFaultIdProperty); }
			set { SetRefNullableId(EquipSmallFaultIdProperty, value); }
		}
		#endregion
		#region EquipSmallFault
		public static readonly RefEntityProperty<EquipSmallFault> EquipSmallFaultProperty = P<Repair>.RegisterRef(e => e.EquipSmallFault, EquipSmallFaultIdProperty);
		public EquipSmallFault EquipSmallFault
		{
			get { return GetRefEntity(EquipSmallFaultProperty); }
			set { this.SetRefEntity(EquipSmallFaultProperty, value); }
		}
		#endregion
		#region Type
		/// <summary>
		/// Type and ReasonType are enum values stored directly, not references to other records.
		/// </summary>
		[Label("维修类型")]
		public static readonly Property<RepairType> TypeProperty = P<Repair>.Register(e => e.Type);
		public RepairType Type
		{
			get { return GetProperty(TypeProperty); }
			set { this.SetProperty(TypeProperty, value); }
		}
		#endregion
		#region ReasonType
		[Label("故障原因类型")]
		public static readonly Property<ReasonType> ReasonTypeProperty = P<Repair>.Register(e => e.ReasonType);
		public ReasonType ReasonType
		{
			get { return GetProperty(ReasonTypeProperty); }
			set { this.SetProperty(ReasonTypeProperty, value); }
		}
		#endregion
		#region ScoreId
		/// <summary>
		/// Nullable link to the repair score record. The FixHours view at the end reads its value
		/// through the Score reference paired with this id.
		/// </summary>
		[Label("维修评分")]
		public static readonly IRefIdProperty ScoreIdProperty = P<Repair>.RegisterRefId<double>(e => e.ScoreId);
		public double? ScoreId
		{
			get { return GetRefNullableId(ScoreIdProperty); }
			set { SetRefNullableId(ScoreIdProperty, value); }
		}
		#endregion
		#region Score
		public static readonly RefEntityProperty<RepairScore> ScoreProperty = P<Repair>.RegisterRef(e => e.Score, ScoreIdProperty);
		public RepairScore Score
		{
			get { return GetRefEntity(ScoreProperty); }
			set { this.SetRefEntity(ScoreProperty, value); }
		}
		#endregion
		#region MachineName
		/// <summary>
		/// Stored machine-name text, separate from MachineNo below. MachineNo is a view of
		/// Equipment.Name and is not kept in step with this field.
		/// </summary>
		[Label("机器名")]
		public static readonly Property<string> MachineNameProperty = P<Repair>.Register(e => e.MachineName);
		public string MachineName
		{
			get { return GetProperty(MachineNameProperty); }
			set { this.SetProperty(MachineNameProperty, value); }
		}
		#endregion
		#region FittingChangeId
		/// <summary>
		/// Optional link to a fitting-change record, held as a nullable reference pair like the
		/// others.
		/// </summary>
		[Label("配件更换单据")]
		public static readonly IRefIdProperty FittingChangeIdProperty = P<Repair>.RegisterRefId<double>(e => e.FittingChangeId);
		public double? FittingChangeId
		{
			get { return GetRefNullableId(FittingChangeIdProperty); }
			set { SetRefNullableId(FittingChangeIdProperty, value); }
		}
		#endregion
		#region FittingChange
		public static readonly RefEntityProperty<FittingChange> FittingChangeProperty = P<Repair>.RegisterRef(e => e.FittingChange, FittingChangeIdProperty);
		public FittingChange FittingChange
		{
			get { return GetRefEntity(FittingChangeProperty); }
			set { this.SetRefEntity(FittingChangeProperty, value); }
		}
		#endregion
		#region LogList
		/// <summary>
		/// Child list of RepairLog entries returned through GetLazyList. It has no setter, so the
		/// list itself cannot be replaced through this property.
		/// </summary>
		[Label("操作明细")]
		public static readonly ListProperty<EntityList<RepairLog>> LogListProperty = P<Repair>.RegisterList(e => e.LogList);
		public EntityList<RepairLog> LogList { get { return GetLazyList(LogListProperty); } }
		#endregion
		#region 到场时间(分钟)
		/// <summary>
		/// Stored as an int? holding minutes, per its label. Nothing in this class computes it from
		/// ApplyTime or TakeTime, so it holds only what is assigned.
		/// </summary>
		[Label("到场用时（分钟）")]
		public static readonly Property<int?> ArrivalTimeProperty = P<Repair>.Register(e => e.ArrivalTime);
		public int? ArrivalTime
		{
			get { return GetProperty(ArrivalTimeProperty); }
			set { this.SetProperty(ArrivalTimeProperty, value); }
		}
		#endregion
		#region IT服务台单号
		/// <summary>
		/// Registered with Register rather than RegisterRefId. It is a bare nullable number with no
		/// entity reference to navigate.
		/// </summary>
		[Label("IT服务台单据Id")]
		public static readonly Property<double?> ItFrontDeskIdProperty = P<Repair>.Register(e => e.ItFrontDeskId);
		public double? ItFrontDeskId
		{
			get { return GetProperty(ItFrontDeskIdProperty); }
			set { this.SetProperty(ItFrontDeskIdProperty, value); }
		}
		#endregion
        #region 处理班组

        /// <summary>
        /// 处理班组关系属性
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<Repair>.RegisterRefId<double>(e => e.WorkGroupId);
        /// <summary>
        /// Nullable, through the nullable reference helpers, so a record may have no work group.
        /// </summary>
        public double? WorkGroupId
        {
            get { return GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }
        /// <summary>
        /// Registered against WorkGroupIdProperty, pairing the WorkGroup entity with the id above.
        /// </summary>
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty =
                                          P<Repair>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        public WorkGroup WorkGroup
        {
            get { return GetRefEntity(WorkGroupProperty); }
            set { this.SetRefEntity(WorkGroupProperty, value); }
        }
        #endregion
        #region 是否重点设备
        /// <summary>
        /// Nullable YesNo, so besides yes and no the flag can be left unset.
        /// </summary>
        [Label("是否重点设备")]
        public static readonly Property<YesNo?> IsKeyEquipmentProperty = P<Repair>.Register(e => e.IsKeyEquipment);
        public YesNo? IsKeyEquipment
        {
            get { return GetProperty(IsKeyEquipmentProperty); }
            set { this.SetProperty(IsKeyEquipmentProperty, value); }
        }
        #endregion
        #region 维修单结束时间
        /// <summary>
        /// Nullable end time of the repair order. This class does not derive it from TakeTime or
        /// from FixHours.
        /// </summary>
        [Label("维修单结束时间")]
        public static readonly Property<DateTime?> FixEndTimeProperty = P<Repair>.Register(e => e.FixEndTime);
        public DateTime? FixEndTime
        {
            get { return GetProperty(FixEndTimeProperty); }
            set { this.SetProperty(FixEndTimeProperty, value); }
        }
        #endregion
        #region 关联单据
        /// <summary>
        /// Child list of RepairRelateBill entries, exposed read-only through GetLazyList like the
        /// other lists.
        /// </summary>
        [Label("关联单据")]
        public static readonly ListProperty<EntityList<RepairRelateBill>> RelateBillListProperty = P<Repair>.RegisterList(e => e.RelateBillList);
        public EntityList<RepairRelateBill> RelateBillList { get { return GetLazyList(RelateBillListProperty); } } 
        #endregion
        #region RepairNoticeList   
        /// <summary>
        /// Child list of RepairNotice entries. It is registered and exposed the same way as LogList
        /// and RelateBillList.
        /// </summary>
        public static readonly ListProperty<EntityList<RepairNotice>> RepairNoticeListProperty = P<Repair>.RegisterList(e => e.RepairNoticeList);
        [Label("通知人员列表")]
        public EntityList<RepairNotice> RepairNoticeList { get { return GetLazyList(RepairNoticeListProperty); } }
        #endregion
        #region AttachmentList
        /// <summary>
        /// AttachmentList and ApplyAttachmentList are separate lists of separate entity types,
        /// RepairAttachment and RepairApplyAttachment. Items in one do not appear in the other.
        /// </summary>
        public static readonly ListProperty<EntityList<RepairAttachment>> AttachmentListProperty = P<Repair>.RegisterList(e => e.AttachmentList);
        public EntityList<RepairAttachment> AttachmentList { get { return GetLazyList(AttachmentListProperty); } }
        #endregion
        #region ApplyAttachmentList
        public static readonly ListProperty<EntityList<RepairApplyAttachment>> ApplyAttachmentListProperty = P<Repair>.RegisterList(e => e.ApplyAttachmentList);
        public EntityList<RepairApplyAttachment> ApplyAttachmentList { get { return GetLazyList(ApplyAttachmentListProperty); } }
        #endregion
        #region ApplyByCode
        /// <summary>
        /// View property registered with RegisterView and the path p =&gt; p.ApplyBy.Code, so its
        /// value comes from the employee that ApplyBy refers to. It keeps a setter, as do the other
        /// employee-based views. The equipment and score views further down have getters only.
        /// </summary>
        [Label("申请人员编码")]
        public static readonly Property<string> ApplyByCodeProperty = P<Repair>.RegisterView(e => e.ApplyByCode, p => p.ApplyBy.Code);
        public string ApplyByCode
        {
            get { return GetProperty(ApplyByCodeProperty); }
            set { this.SetProperty(ApplyByCodeProperty, value); }
        }
        #endregion
        #region ApplyByName
        /// <summary>
        /// Reads the applicant's name along the path ApplyBy.Name.
        /// </summary>
        [Label("申请人员名称")]
        public static readonly Property<string> ApplyByNameProperty = P<Repair>.RegisterView(e => e.ApplyByName, p => p.ApplyBy.Name);
        public string ApplyByName
        {
            get { return GetProperty(ApplyByNameProperty); }
            set { this.SetProperty(ApplyByNameProperty, value); }
        }
        #endregion
        #region TakeByName
        /// <summary>
        /// Reads the taker's name along TakeBy.Name. TakeById is nullable, so this path can lead
        /// from a record with no taker.
        /// </summary>
        [Label("当前接单人")]
        public static readonly Property<string> TakeByNameProperty = P<Repair>.RegisterView(e => e.TakeByName, p => p.TakeBy.Name);
        public string TakeByName
        {
            get { return GetProperty(TakeByNameProperty); }
            set { this.SetProperty(TakeByNameProperty, value); }
        }
        #endregion
        #region TakeByCode
        /// <summary>
        /// Reads the taker's code along TakeBy.Code, in the same way TakeByName reads the name.
        /// </summary>
        [Label("人员编号")]
        public static readonly Property<string> TakeByCodeProperty = P<Repair>.RegisterView(e => e.TakeByCode, p => p.TakeBy.Code);
        public string TakeByCode
        {
            get { return GetProperty(TakeByCodeProperty); }
            set { this.SetProperty(TakeByCodeProperty, value); }
        }
        #endregion
        #region TakeByEmployeeType
        /// <summary>
        /// Nullable EmployeeType read from TakeBy.EmployeeType. ApplyByEmployeeType below follows
        /// the same shape for the applicant.
        /// </summary>
        [Label("职务")]
        public static readonly Property<EmployeeType?> TakeByEmployeeTypeProperty = P<Repair>.RegisterView(e => e.TakeByEmployeeType, p => p.TakeBy.EmployeeType);
        public EmployeeType? TakeByEmployeeType
        {
            get { return GetProperty(TakeByEmployeeTypeProperty); }
            set { this.SetProperty(TakeByEmployeeTypeProperty, value); }
        }
        #endregion
        #region ApplyByEmployeeType
        /// <summary>
        /// Reads the applicant's EmployeeType along ApplyBy.EmployeeType.
        /// </summary>
        [Label("申请人员职位")]
        public static readonly Property<EmployeeType?> ApplyByEmployeeTypeProperty = P<Repair>.RegisterView(e => e.ApplyByEmployeeType, p => p.ApplyBy.EmployeeType);
        public EmployeeType? ApplyByEmployeeType
        {
            get { return GetProperty(ApplyByEmployeeTypeProperty); }
            set { this.SetProperty(ApplyByEmployeeTypeProperty, value); }
        }
        #endregion
        #region EquipmentWorkshopName
        /// <summary>
        /// Read-only view that crosses two references, Equipment then WorkShop, to reach the
        /// workshop's Name.
        /// </summary>
        [Label("设备使用车间")]
        public static readonly Property<string> EquipmentWorkshopNameProperty = P<Repair>.RegisterView(e => e.EquipmentWorkshopName, p => p.Equipment.WorkShop.Name);
        public string EquipmentWorkshopName
        {
            get { return GetProperty(EquipmentWorkshopNameProperty); }
        }
        #endregion
        #region ProcessName
        /// <summary>
        /// The path runs through Equipment.Process, not through this record's own Process
        /// reference. The name shown is therefore the equipment's process even when ProcessId here
        /// points at another one.
        /// </summary>
        [Label("工序")]
        public static readonly Property<string> ProcessNameProperty = P<Repair>.RegisterView(e => e.ProcessName, p => p.Equipment.Process.Name);
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
        }
        #endregion
        #region EquipCode
        /// <summary>
        /// Read-only view of the referenced equipment's Code.
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> EquipCodeProperty = P<Repair>.RegisterView(e => e.EquipCode, p => p.Equipment.Code);
        public string EquipCode
        {
            get { return GetProperty(EquipCodeProperty); }
        }
        #endregion
        #region MachineNo
        /// <summary>
        /// Read-only view of Equipment.Name. It is distinct from the stored MachineName field
        /// above.
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineNoProperty = P<Repair>.RegisterView(e => e.MachineNo, p => p.Equipment.Name);
        public string MachineNo
        {
            get { return GetProperty(MachineNoProperty); }
        }
        #endregion
        #region FixHours
        /// <summary>
        /// Read-only decimal view of Score.FixHours. Repair hours come from the linked score record
        /// and are not computed here from TakeTime and FixEndTime.
        /// </summary>
        [Label("维修时长")]
        public static readonly Property<decimal> FixHoursProperty = P<Repair>.RegisterView(e => e.FixHours, p => p.Score.FixHours); 
        public decimal FixHours
        {
            get { return GetProperty(FixHoursProperty); }
        }
        #endregion
        #endregion

    }
}
