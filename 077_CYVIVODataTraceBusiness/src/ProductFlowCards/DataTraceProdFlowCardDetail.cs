/*
 * Describes one row of a production flow card, recording a process step with its name, operator
 * and rechecker, report, OK, NG and defect quantities, a temperature setting, equipment and
 * parameter values with units, review status, and links to a report record and a dispatch task.
 * Each value is registered once as a static descriptor through P<DataTraceProdFlowCardDetail>, and
 * the instance accessors only read and write through the base DataEntity's GetProperty/SetProperty
 * family, so the class has no backing fields of its own. Each reference is a pair: an id property,
 * and an entity property registered against that id property, so both accessors work on the same
 * link. The config class maps all registered properties to table DTRC_FLOW_CARD_DTL and indexes
 * the parent card id.
 */
using CYVIVO.DataTrace.Business.ProductFlowCards.Enums;
using CYVIVO.Domain;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using System;

namespace CYVIVO.DataTrace.Business.ProductFlowCards
{
    /// <summary>
    /// 生产流转卡明细
    /// </summary>
    [LabelAttribute("生产流转卡明细")]
    [ChildEntity]
    [Serializable]
    public class DataTraceProdFlowCardDetail : DataEntity
    {

        #region IRefId - DataTraceProdFlowCardId : Double

        /// <summary>
        /// IRefId-流转卡
        /// </summary>
        [LabelAttribute("流转卡")]
        public static readonly IRefIdProperty DataTraceProdFlowCardIdProperty = P<DataTraceProdFlowCardDetail>.RegisterRefId<double>(e => e.DataTraceProdFlowCardId, ReferenceType.Strong);

        /// <summary>
        /// 流转卡
        /// </summary>		
        public double DataTraceProdFlowCardId
        {
            // The parent id is the only reference in this class registered as
            // ReferenceType.Strong; the operator, rechecker, report record and dispatch task links
            // are all Weak.
            get { return GetRefId(DataTraceProdFlowCardIdProperty); }
            // Writes the slot that DataTraceProdFlowCardProperty was registered against, so this
            // id and the DataTraceProdFlowCard accessor below are two views of one link.
            set { SetRefId(DataTraceProdFlowCardIdProperty, value); }
        }

        #endregion



        #region RefEntity - DataTraceProdFlowCard : DataTraceProdFlowCard

        /// <summary>
        /// RefEntity-流转卡
        /// </summary>	        
        public static readonly RefEntityProperty<DataTraceProdFlowCard> DataTraceProdFlowCardProperty = P<DataTraceProdFlowCardDetail>.RegisterRef<DataTraceProdFlowCard>(e => e.DataTraceProdFlowCard, DataTraceProdFlowCardIdProperty);

        /// <summary>
        /// 流转卡
        /// </summary>        
        public DataTraceProdFlowCard DataTraceProdFlowCard
        {
            // Resolves the parent card through a descriptor tied at registration to
            // DataTraceProdFlowCardIdProperty, so it reads the same link as the id above.
            get { return GetRefEntity<DataTraceProdFlowCard>(DataTraceProdFlowCardProperty); }
            // Assigning a card goes through the same descriptor pair; the config at the end of the
            // file puts an index on the id column of this link.
            set { SetRefEntity(DataTraceProdFlowCardProperty, value); }
        }

        #endregion



        #region Property - ProcessName:String

        /// <summary>
        /// 工序名称
        /// </summary>
        [LabelAttribute("工序名称")]
        public static readonly Property<string> ProcessNameProperty = P<DataTraceProdFlowCardDetail>.Register<string>(e => e.ProcessName);

        /// <summary>
        /// 工序名称
        /// </summary>
        public string ProcessName
        {
            // Plain string with no length limit, default or validation declared in this class;
            // whatever the caller stores, including null, is what is read back.
            get { return GetProperty(ProcessNameProperty); }
            set { SetProperty(ProcessNameProperty, value); }
        }
        #endregion

        #region Property - ProcessStepName:String

        /// <summary>
        /// 工序步骤
        /// </summary>
        [LabelAttribute("工步名称")]
        public static readonly Property<string> ProcessStepNameProperty = P<DataTraceProdFlowCardDetail>.Register<string>(e => e.ProcessStepName);

        /// <summary>
        /// 工序步骤
        /// </summary>
        public string ProcessStepName
        {
            // Stored separately from ProcessName; nothing in this class keeps the two consistent.
            get { return GetProperty(ProcessStepNameProperty); }
            set { SetProperty(ProcessStepNameProperty, value); }
        }
        #endregion

        #region IRefId - ProcessOperatorId : Double

        /// <summary>
        /// IRefId-作业人员
        /// </summary>
        [LabelAttribute("作业人员")]
        public static readonly IRefIdProperty ProcessOperatorIdProperty = P<DataTraceProdFlowCardDetail>.RegisterRefId<double>(e => e.ProcessOperatorId, ReferenceType.Weak);

        /// <summary>
        /// 作业人员
        /// </summary>		
        public double? ProcessOperatorId
        {
            // Returns double? through GetRefNullableId, unlike the non-nullable parent id, so a
            // row may carry no operator and callers must handle a null id.
            get { return GetRefNullableId(ProcessOperatorIdProperty); }
            set { SetRefNullableId(ProcessOperatorIdProperty, value); }
        }

        #endregion

        #region RefEntity - ProcessOperator : Employee

        /// <summary>
        /// RefEntity-作业人员
        /// </summary>	        
        public static readonly RefEntityProperty<Employee> ProcessOperatorProperty = P<DataTraceProdFlowCardDetail>.RegisterRef<Employee>(e => e.ProcessOperator, ProcessOperatorIdProperty);

        /// <summary>
        /// 作业人员
        /// </summary>        
        public Employee ProcessOperator
        {
            // Keyed by ProcessOperatorId at registration, so read this and the id together when
            // changing who performed the step.
            get { return GetRefEntity<Employee>(ProcessOperatorProperty); }
            set { SetRefEntity(ProcessOperatorProperty, value); }
        }

        #endregion



        #region Property - ReportQty:decimal

        /// <summary>
        /// 报工数
        /// </summary>
        [LabelAttribute("报工数")]
        public static readonly Property<decimal> ReportQtyProperty = P<DataTraceProdFlowCardDetail>.Register<decimal>(e => e.ReportQty);

        /// <summary>
        /// 报工数
        /// </summary>
        public decimal ReportQty
        {
            // Decimal, so fractional quantities can be stored; this class enforces no relation
            // between ReportQty, OkQty and NgQty.
            get { return GetProperty(ReportQtyProperty); }
            set { SetProperty(ReportQtyProperty, value); }
        }
        #endregion

        #region Property - OkQty:decimal

        /// <summary>
        /// 合格数
        /// </summary>
        [LabelAttribute("合格数")]
        public static readonly Property<decimal> OkQtyProperty = P<DataTraceProdFlowCardDetail>.Register<decimal>(e => e.OkQty);

        /// <summary>
        /// 合格数
        /// </summary>
        public decimal OkQty
        {
            // Stored independently of ReportQty; nothing here checks that it does not exceed the
            // reported count.
            get { return GetProperty(OkQtyProperty); }
            set { SetProperty(OkQtyProperty, value); }
        }
        #endregion

        #region Property - NgQty:decimal

        /// <summary>
        /// 不合格数
        /// </summary>
        [LabelAttribute("不合格数")]
        public static readonly Property<decimal> NgQtyProperty = P<DataTraceProdFlowCardDetail>.Register<decimal>(e => e.NgQty);

        /// <summary>
        /// 不合格数
        /// </summary>
        public decimal NgQty
        {
            // Non-nullable like OkQty, whereas DefectQty below is nullable, so only DefectQty can
            // tell "not recorded" apart from zero.
            get { return GetProperty(NgQtyProperty); }
            set { SetProperty(NgQtyProperty, value); }
        }
        #endregion

        #region Property - DefectQty:decimal?

        /// <summary>
        /// 不良数量
        /// </summary>
        [LabelAttribute("不良数量")]
        public static readonly Property<decimal?> DefectQtyProperty = P<DataTraceProdFlowCardDetail>.Register<decimal?>(e => e.DefectQty);

        /// <summary>
        /// 不良数量
        /// </summary>
        public decimal? DefectQty
        {
            // Returns decimal?, so totals must skip or coalesce nulls: defect values 2, null and 3
            // sum to 5 only if null is treated as absent.
            get { return GetProperty(DefectQtyProperty); }
            set { SetProperty(DefectQtyProperty, value); }
        }
        #endregion

        #region Property - TemperatureSetting:String

        /// <summary>
        /// 焊接温度设定
        /// </summary>
        [LabelAttribute("焊接温度设定")]
        public static readonly Property<string> TemperatureSettingProperty = P<DataTraceProdFlowCardDetail>.Register<string>(e => e.TemperatureSetting);

        /// <summary>
        /// 焊接温度设定
        /// </summary>
        public string TemperatureSetting
        {
            // Kept as free text rather than a number, so units and ranges are not checked here and
            // any numeric comparison must parse the string first.
            get { return GetProperty(TemperatureSettingProperty); }
            set { SetProperty(TemperatureSettingProperty, value); }
        }
        #endregion

        #region IRefId - RecheckerId : Double

        /// <summary>
        /// IRefId-复核人
        /// </summary>
        [LabelAttribute("复核人")]
        public static readonly IRefIdProperty RecheckerIdProperty = P<DataTraceProdFlowCardDetail>.RegisterRefId<double>(e => e.RecheckerId, ReferenceType.Weak);

        /// <summary>
        /// 复核人
        /// </summary>		
        public double? RecheckerId
        {
            // Nullable and Weak like ProcessOperatorId, so a row can exist with no rechecker
            // recorded.
            get { return GetRefNullableId(RecheckerIdProperty); }
            set { SetRefNullableId(RecheckerIdProperty, value); }
        }

        #endregion

        #region RefEntity - Rechecker : Employee

        /// <summary>
        /// RefEntity-复核人
        /// </summary>	        
        public static readonly RefEntityProperty<Employee> RecheckerProperty = P<DataTraceProdFlowCardDetail>.RegisterRef<Employee>(e => e.Rechecker, RecheckerIdProperty);

        /// <summary>
        /// 复核人
        /// </summary>        
        public Employee Rechecker
        {
            // Also resolves an Employee, but through its own id; nothing in this class stops the
            // rechecker and the operator from being the same person.
            get { return GetRefEntity<Employee>(RecheckerProperty); }
            set { SetRefEntity(RecheckerProperty, value); }
        }

        #endregion



        #region Property - Remark:String

        /// <summary>
        /// 备注
        /// </summary>
        [LabelAttribute("备注")]
        public static readonly Property<string> RemarkProperty = P<DataTraceProdFlowCardDetail>.Register<string>(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Free-text note with no constraint declared in this class.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        #endregion

        #region IRefId - ReportRecordId : Double

        /// <summary>
        /// IRefId-流程记录
        /// </summary>
        [LabelAttribute("流程记录")]
        public static readonly IRefIdProperty ReportRecordIdProperty = P<DataTraceProdFlowCardDetail>.RegisterRefId<double>(e => e.ReportRecordId, ReferenceType.Weak);

        /// <summary>
        /// 流程记录
        /// </summary>		
        public double ReportRecordId
        {
            // Non-nullable double read through GetRefId even though the reference is Weak, so an
            // unlinked row still returns a number rather than null.
            get { return GetRefId(ReportRecordIdProperty); }
            set { SetRefId(ReportRecordIdProperty, value); }
        }

        #endregion

        #region RefEntity - ReportRecord : ReportRecord

        /// <summary>
        /// RefEntity-流程记录
        /// </summary>	        
        public static readonly RefEntityProperty<ReportRecord> ReportRecordProperty = P<DataTraceProdFlowCardDetail>.RegisterRef<ReportRecord>(e => e.ReportRecord, ReportRecordIdProperty);

        /// <summary>
        /// 流程记录
        /// </summary>        
        public ReportRecord ReportRecord
        {
            // Links the row to a ReportRecord from the MES task-management reports namespace,
            // keyed by ReportRecordId.
            get { return GetRefEntity<ReportRecord>(ReportRecordProperty); }
            set { SetRefEntity(ReportRecordProperty, value); }
        }

        #endregion



        #region Property - ReviewStatus:ReviewStatus

        /// <summary>
        /// 审核状态
        /// </summary>
        [LabelAttribute("审核状态")]
        public static readonly Property<ReviewStatus> ReviewStatusProperty = P<DataTraceProdFlowCardDetail>.Register<ReviewStatus>(e => e.ReviewStatus);

        /// <summary>
        /// 审核状态
        /// </summary>
        public ReviewStatus ReviewStatus
        {
            // Review state is stored on each detail row through the ReviewStatus enum from the
            // Enums namespace, rather than derived from another property in this class.
            get { return GetProperty(ReviewStatusProperty); }
            set { SetProperty(ReviewStatusProperty, value); }
        }
        #endregion

        #region IRefId - DispatchTaskId : Double

        /// <summary>
        /// IRefId-任务单
        /// </summary>
        [LabelAttribute("任务单")]
        public static readonly IRefIdProperty DispatchTaskIdProperty = P<DataTraceProdFlowCardDetail>.RegisterRefId<double>(e => e.DispatchTaskId, ReferenceType.Weak);

        /// <summary>
        /// 任务单
        /// </summary>		
        public double DispatchTaskId
        {
            // Non-nullable like ReportRecordId; the dispatch task link is Weak.
            get { return GetRefId(DispatchTaskIdProperty); }
            set { SetRefId(DispatchTaskIdProperty, value); }
        }

        #endregion

        #region RefEntity - DispatchTask : DispatchTask

        /// <summary>
        /// RefEntity-任务单
        /// </summary>	        
        public static readonly RefEntityProperty<DispatchTask> DispatchTaskProperty = P<DataTraceProdFlowCardDetail>.RegisterRef<DispatchTask>(e => e.DispatchTask, DispatchTaskIdProperty);

        /// <summary>
        /// 任务单
        /// </summary>        
        public DispatchTask DispatchTask
        {
            // Resolves the DispatchTask keyed by DispatchTaskId at registration.
            get { return GetRefEntity<DispatchTask>(DispatchTaskProperty); }
            set { SetRefEntity(DispatchTaskProperty, value); }
        }

        #endregion


        #region Property - StepIndex:int

        /// <summary>
        /// 工序顺序
        /// </summary>
        [LabelAttribute("工序顺序")]
        public static readonly Property<int> StepIndexProperty = P<DataTraceProdFlowCardDetail>.Register<int>(e => e.StepIndex);

        /// <summary>
        /// 工序顺序
        /// </summary>
        public int StepIndex
        {
            // Integer step order kept separately from SortIndex at the end of the class; no
            // uniqueness among the rows of one card is enforced here.
            get { return GetProperty(StepIndexProperty); }
            set { SetProperty(StepIndexProperty, value); }
        }
        #endregion




        #region Property - EquipmentName:String

        /// <summary>
        /// 设备名称
        /// </summary>
        [LabelAttribute("设备名称")]
        public static readonly Property<string> EquipmentNameProperty = P<DataTraceProdFlowCardDetail>.Register<string>(e => e.EquipmentName);

        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipmentName
        {
            // Equipment is recorded as copied name and code strings, not as a reference id, and
            // nothing in this class refreshes them.
            get { return GetProperty(EquipmentNameProperty); }
            set { SetProperty(EquipmentNameProperty, value); }
        }
        #endregion

        #region Property - EquipmentCode:String

        /// <summary>
        /// 设备编码
        /// </summary>
        [LabelAttribute("设备编码")]
        public static readonly Property<string> EquipmentCodeProperty = P<DataTraceProdFlowCardDetail>.Register<string>(e => e.EquipmentCode);

        /// <summary>
        /// 设备编码
        /// </summary>
        public string EquipmentCode
        {
            // Stored independently of EquipmentName; this class does not check that the code and
            // the name match.
            get { return GetProperty(EquipmentCodeProperty); }
            set { SetProperty(EquipmentCodeProperty, value); }
        }
        #endregion

        #region Property - ParamName:String

        /// <summary>
        /// 参数名称
        /// </summary>
        [LabelAttribute("参数名称")]
        public static readonly Property<string> ParamNameProperty = P<DataTraceProdFlowCardDetail>.Register<string>(e => e.ParamName);

        /// <summary>
        /// 参数名称
        /// </summary>
        public string ParamName
        {
            // Name of the recorded parameter, stored with ParamCode, Val and the unit fields as
            // one reading on the row.
            get { return GetProperty(ParamNameProperty); }
            set { SetProperty(ParamNameProperty, value); }
        }
        #endregion

        #region Property - ParamCode:String

        /// <summary>
        /// 参数编码
        /// </summary>
        [LabelAttribute("参数编码")]
        public static readonly Property<string> ParamCodeProperty = P<DataTraceProdFlowCardDetail>.Register<string>(e => e.ParamCode);

        /// <summary>
        /// 参数编码
        /// </summary>
        public string ParamCode
        {
            // Plain string code for the parameter; this class declares no lookup or format rule
            // for it.
            get { return GetProperty(ParamCodeProperty); }
            set { SetProperty(ParamCodeProperty, value); }
        }
        #endregion

        #region Property - Val:String

        /// <summary>
        /// 参数值
        /// </summary>
        [LabelAttribute("参数值")]
        public static readonly Property<string> ValProperty = P<DataTraceProdFlowCardDetail>.Register<string>(e => e.Val);

        /// <summary>
        /// 参数值
        /// </summary>
        public string Val
        {
            // Holds the parameter value as text, so numeric use needs parsing; for example, "12.5"
            // must be converted before any arithmetic.
            get { return GetProperty(ValProperty); }
            set { SetProperty(ValProperty, value); }
        }
        #endregion

        #region Property - UnitCode:String

        /// <summary>
        /// 单位编码
        /// </summary>
        [LabelAttribute("单位编码")]
        public static readonly Property<string> UnitCodeProperty = P<DataTraceProdFlowCardDetail>.Register<string>(e => e.UnitCode);

        /// <summary>
        /// 单位编码
        /// </summary>
        public string UnitCode
        {
            // Unit code paired with Val; nothing here converts between units.
            get { return GetProperty(UnitCodeProperty); }
            set { SetProperty(UnitCodeProperty, value); }
        }
        #endregion

        #region Property - UnitName:String

        /// <summary>
        /// 单位名称
        /// </summary>
        [LabelAttribute("单位名称")]
        public static readonly Property<string> UnitNameProperty = P<DataTraceProdFlowCardDetail>.Register<string>(e => e.UnitName);

        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName
        {
            // Stored independently of UnitCode, so the two may disagree unless the writer keeps
            // them aligned.
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }
        #endregion


        #region Property - SortIndex:int

        /// <summary>
        /// 排序
        /// </summary>
        [LabelAttribute("排序顺序")]
        public static readonly Property<int> SortIndexProperty = P<DataTraceProdFlowCardDetail>.Register<int>(e => e.SortIndex);

        /// <summary>
        /// 排序
        /// </summary>
        public int SortIndex
        {
            // Display or ordering position kept separately from StepIndex; no default or
            // uniqueness is set in this class.
            get { return GetProperty(SortIndexProperty); }
            set { SetProperty(SortIndexProperty, value); }
        }
        #endregion

    }

    /// <summary>
    /// Supplies the persistence metadata for DataTraceProdFlowCardDetail through
    /// EntityConfig&lt;T&gt;.
    /// </summary>
    class DataTraceProdFlowCardDetailConfig : CYVIVO.MetaModel.EntityConfig<DataTraceProdFlowCardDetail>
    {
        /// <summary>
        /// Describes the table mapping and the index in one place; descriptors added to the entity
        /// rely on the mapping call below.
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property registered through
            // P<DataTraceProdFlowCardDetail> above, so a new registered property is covered
            // without editing this line.
            Meta.MapTable("DTRC_FLOW_CARD_DTL").MapAllProperties();

            // Only the parent card id gets an index; no index is declared here for ReportRecordId
            // or DispatchTaskId.
            Meta.Property(DataTraceProdFlowCardDetail.DataTraceProdFlowCardIdProperty).HasIndex();
        }
    }

}
