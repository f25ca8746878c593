/*
 * Holds one proofing (sample-making) task as a root data entity: its number, links to an OA main
 * and child workflow, status, item and quantity data, set-up and proofing timings, costs, the
 * people and times for issuing, snatching, auditing, settling and evaluating, and four child
 * lists. Each value sits under a static registered property descriptor, and every instance
 * accessor reads and writes through GetProperty/SetProperty or the reference and list helpers
 * keyed by that descriptor, never through a backing field. Employee links are pairs of a nullable
 * double id property and an entity property bound to that id, and two read-only view properties
 * expose a linked employee's Name. The class only stores values: no time, duration, cost or score
 * is derived from another here.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Employees;
using CYVIVO.Common.Configs;
using CYVIVO.MES.TaskManagement.Proofs.Configs;

namespace CYVIVO.MES.TaskManagement.Proofs
{
    /// <summary>  
    /// 打样任务
    /// </summary>
    [Label("打样任务")]
    [CriteriaQuery]
    [EntityWithConfig(typeof(ProofCodeGenConfig))]
    [EntityWithConfig(typeof(ProofRoleChooiseConfig))]
    [EntityWithConfig(typeof(ProofEquipChooiseConfig))]
    [Serializable]
    [RootEntity]
    public class ProofTask : DataEntity
    {
        /// <summary>
        /// 任务编号
        /// </summary>   
        [Label("任务编号")]
        public static readonly Property<string> NoProperty = P<ProofTask>.Register(e => e.No);
        /// <summary>
        /// Task number as a plain string; nothing in this class fills it in, so it stays null until
        /// some caller assigns it.
        /// </summary>
        public string No
        {
            // Reads the value stored under NoProperty; the static descriptor is the key, and every
            // scalar property below follows this same get/set shape.
            get { return GetProperty(NoProperty); }
            // There is no backing field, so SetProperty with the descriptor is the only way this
            // value is written.
            set { SetProperty(NoProperty, value); }
        }  

        /// <summary>
        /// OA主流程ID
        /// </summary>   
        [Label("OA主流程ID")]
        public static readonly Property<string> OaMainTaskIdProperty = P<ProofTask>.Register(e => e.OaMainTaskId);
        /// <summary>
        /// Id of the OA main workflow, kept as a string; it and OaChildTaskId are set
        /// independently, and nothing here checks that the child belongs to the main flow.
        /// </summary>
        public string OaMainTaskId
        {
            get { return GetProperty(OaMainTaskIdProperty); }
            set { SetProperty(OaMainTaskIdProperty, value); }
        }  

        /// <summary>
        /// OA子流程ID
        /// </summary>   
        [Label("OA子流程ID")]
        public static readonly Property<string> OaChildTaskIdProperty = P<ProofTask>.Register(e => e.OaChildTaskId);
        /// <summary>
        /// Id of the OA child workflow; OaChildTaskDocName below holds that child flow's title.
        /// </summary>
        public string OaChildTaskId
        {
            get { return GetProperty(OaChildTaskIdProperty); }
            set { SetProperty(OaChildTaskIdProperty, value); }
        }  

        /// <summary>
        /// OA子流程标题
        /// </summary>   
        [Label("OA子流程标题")]
        public static readonly Property<string> OaChildTaskDocNameProperty = P<ProofTask>.Register(e => e.OaChildTaskDocName);
        public string OaChildTaskDocName
        {
            get { return GetProperty(OaChildTaskDocNameProperty); }
            set { SetProperty(OaChildTaskDocNameProperty, value); }
        }  

        /// <summary>
        /// 任务状态
        /// </summary>   
        [Label("任务状态")]
        public static readonly Property<ProofTaskStatus> StatusProperty = P<ProofTask>.Register(e => e.Status);
        /// <summary>
        /// Current state as a ProofTaskStatus value; the setter accepts any value, so this class
        /// does not enforce which state may follow which.
        /// </summary>
        public ProofTaskStatus Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }  

        /// <summary>
        /// 提交时间
        /// </summary>   
        [Label("提交时间")]
        public static readonly Property<DateTime?> SubmitTimeProperty = P<ProofTask>.Register(e => e.SubmitTime);
        /// <summary>
        /// Nullable, so it reads null until a submission time is assigned.
        /// </summary>
        public DateTime? SubmitTime
        {
            get { return GetProperty(SubmitTimeProperty); }
            set { SetProperty(SubmitTimeProperty, value); }
        }  

        /// <summary>
        /// 物料编码
        /// </summary>   
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProofTask>.Register(e => e.ItemCode);
        /// <summary>
        /// ItemCode has no Required marker while ItemName does, so a task can carry an item name
        /// without a code.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }  

        /// <summary>
        /// 物料名称
        /// </summary>   
        [Label("物料名称")]
        [Required]
        public static readonly Property<string> ItemNameProperty = P<ProofTask>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }  

        /// <summary>
        /// 申请人
        /// </summary>   
        [Label("申请人")]
        [Required]
        public static readonly Property<string> ApplicantProperty = P<ProofTask>.Register(e => e.Applicant);
        /// <summary>
        /// Applicant is free text and Required, not an Employee reference like SnatchOrderEmp,
        /// AuditEmp or Settlementer.
        /// </summary>
        public string Applicant
        {
            get { return GetProperty(ApplicantProperty); }
            set { SetProperty(ApplicantProperty, value); }
        }  

        /// <summary>
        /// 申请数量
        /// </summary>   
        [Label("申请数量")]
        [Required]
        public static readonly Property<decimal> ApplicantQtyProperty = P<ProofTask>.Register(e => e.ApplicantQty);
        /// <summary>
        /// Non-nullable decimal, so an unassigned requested quantity reads as 0 rather than null.
        /// </summary>
        public decimal ApplicantQty
        {
            get { return GetProperty(ApplicantQtyProperty); }
            set { SetProperty(ApplicantQtyProperty, value); }
        }  

        /// <summary>
        /// 任务开始时间
        /// </summary>   
        [Label("任务开始时间")]
        public static readonly Property<DateTime?> TaskStartTimeProperty = P<ProofTask>.Register(e => e.TaskStartTime);
        /// <summary>
        /// Task start and end times are both nullable and independent; nothing here checks that the
        /// end comes after the start.
        /// </summary>
        public DateTime? TaskStartTime
        {
            get { return GetProperty(TaskStartTimeProperty); }
            set { SetProperty(TaskStartTimeProperty, value); }
        }  

        /// <summary>
        /// 任务结束时间
        /// </summary>   
        [Label("任务结束时间")]
        public static readonly Property<DateTime?> TaskEndTimeProperty = P<ProofTask>.Register(e => e.TaskEndTime);
        public DateTime? TaskEndTime
        {
            get { return GetProperty(TaskEndTimeProperty); }
            set { SetProperty(TaskEndTimeProperty, value); }
        }  

        /// <summary>
        /// 调机开始时间
        /// </summary>   
        [Label("调机开始时间")]
        public static readonly Property<DateTime?> MapStartTimeProperty = P<ProofTask>.Register(e => e.MapStartTime);
        /// <summary>
        /// Set-up start time; pairs with MapEndTime and MapTime below.
        /// </summary>
        public DateTime? MapStartTime
        {
            get { return GetProperty(MapStartTimeProperty); }
            set { SetProperty(MapStartTimeProperty, value); }
        }  

        /// <summary>
        /// 调机结束时间
        /// </summary>   
        [Label("调机结束时间")]
        public static readonly Property<DateTime?> MapEndTimeProperty = P<ProofTask>.Register(e => e.MapEndTime);
        public DateTime? MapEndTime
        {
            get { return GetProperty(MapEndTimeProperty); }
            set { SetProperty(MapEndTimeProperty, value); }
        }  

        /// <summary>
        /// 调机时间
        /// </summary>   
        [Label("调机时间")]
        public static readonly Property<decimal?> MapTimeProperty = P<ProofTask>.Register(e => e.MapTime);
        /// <summary>
        /// Stored on its own, not computed from MapStartTime and MapEndTime: setting start 08:00
        /// and end 09:30 leaves MapTime null until someone assigns it (for example 1.5 or 90), and
        /// the unit is not fixed here.
        /// </summary>
        public decimal? MapTime
        {
            get { return GetProperty(MapTimeProperty); }
            set { SetProperty(MapTimeProperty, value); }
        }  

        /// <summary>
        /// 产品长度
        /// </summary>   
        [Label("产品长度")]
        public static readonly Property<decimal> ProductLengthProperty = P<ProofTask>.Register(e => e.ProductLength);
        /// <summary>
        /// Non-nullable decimal with no unit declared; an unset length reads as 0.
        /// </summary>
        public decimal ProductLength
        {
            get { return GetProperty(ProductLengthProperty); }
            set { SetProperty(ProductLengthProperty, value); }
        }  

        /// <summary>
        /// 打样开始时间
        /// </summary>   
        [Label("打样开始时间")]
        public static readonly Property<DateTime?> JobStartTimeProperty = P<ProofTask>.Register(e => e.JobStartTime);
        /// <summary>
        /// Proofing start time; like the set-up pair, it is independent of JobEndTime and JobTime.
        /// </summary>
        public DateTime? JobStartTime
        {
            get { return GetProperty(JobStartTimeProperty); }
            set { SetProperty(JobStartTimeProperty, value); }
        }  

        /// <summary>
        /// 打样结束时间
        /// </summary>   
        [Label("打样结束时间")]
        public static readonly Property<DateTime?> JobEndTimeProperty = P<ProofTask>.Register(e => e.JobEndTime);
        public DateTime? JobEndTime
        {
            get { return GetProperty(JobEndTimeProperty); }
            set { SetProperty(JobEndTimeProperty, value); }
        }  

        /// <summary>
        /// 单件加工时长
        /// </summary>   
        [Label("单件加工时长")]
        public static readonly Property<decimal?> JobTimeProperty = P<ProofTask>.Register(e => e.JobTime);
        /// <summary>
        /// Per-piece processing duration whose label names no unit; PerpieceProcessingTime carries
        /// the same meaning with minutes in its label, and nothing here copies one into the other.
        /// </summary>
        public decimal? JobTime
        {
            get { return GetProperty(JobTimeProperty); }
            set { SetProperty(JobTimeProperty, value); }
        }  

        /// <summary>
        /// 是否有修改图纸/增加数量
        /// </summary>   
        [Label("是否有修改图纸/增加数量")]
        public static readonly Property<bool> HasModifyProperty = P<ProofTask>.Register(e => e.HasModify);
        /// <summary>
        /// Plain bool, so it reads false when unset; ModifyReason is a separate string and is not
        /// required when this is true.
        /// </summary>
        public bool HasModify
        {
            get { return GetProperty(HasModifyProperty); }
            set { SetProperty(HasModifyProperty, value); }
        }  

        /// <summary>
        /// 单间加工时长(分钟)
        /// </summary>   
        [Label("单间加工时长(分钟)")]
        public static readonly Property<decimal?> PerpieceProcessingTimeProperty = P<ProofTask>.Register(e => e.PerpieceProcessingTime);
        /// <summary>
        /// Per-piece processing time labelled in minutes, stored apart from JobTime.
        /// </summary>
        public decimal? PerpieceProcessingTime
        {
            get { return GetProperty(PerpieceProcessingTimeProperty); }
            set { SetProperty(PerpieceProcessingTimeProperty, value); }
        }  

        /// <summary>
        /// 修改原因
        /// </summary>   
        [Label("修改原因")]
        public static readonly Property<string> ModifyReasonProperty = P<ProofTask>.Register(e => e.ModifyReason);
        public string ModifyReason
        {
            get { return GetProperty(ModifyReasonProperty); }
            set { SetProperty(ModifyReasonProperty, value); }
        }  

        /// <summary>
        /// 实际打样数量
        /// </summary>   
        [Label("实际打样数量")]
        public static readonly Property<int?> QtyProperty = P<ProofTask>.Register(e => e.Qty);
        /// <summary>
        /// Actual quantity is int? while ApplicantQty is decimal: a request of 2.5 can be stored,
        /// but Qty holds whole numbers only, and null means no actual count has been entered.
        /// </summary>
        public int? Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }  

        /// <summary>
        /// 计划打样费用
        /// </summary>   
        [Label("计划打样费用")]
        public static readonly Property<decimal?> PlanProofCostProperty = P<ProofTask>.Register(e => e.PlanProofCost);
        /// <summary>
        /// Planned and actual cost are both nullable and stored separately; no difference or
        /// overrun is computed from them here.
        /// </summary>
        public decimal? PlanProofCost
        {
            get { return GetProperty(PlanProofCostProperty); }
            set { SetProperty(PlanProofCostProperty, value); }
        }  

        /// <summary>
        /// 实际打样费用
        /// </summary>   
        [Label("实际打样费用")]
        public static readonly Property<decimal?> ActualProofCostProperty = P<ProofTask>.Register(e => e.ActualProofCost);
        public decimal? ActualProofCost
        {
            get { return GetProperty(ActualProofCostProperty); }
            set { SetProperty(ActualProofCostProperty, value); }
        }  

        /// <summary>
        /// 下达人
        /// </summary>   
        [Label("下达人")]
        public static readonly Property<string> IssueUsernameProperty = P<ProofTask>.Register(e => e.IssueUsername);
        /// <summary>
        /// The issuer is kept as a user name string rather than an Employee reference, and
        /// IssueTime is assigned separately.
        /// </summary>
        public string IssueUsername
        {
            get { return GetProperty(IssueUsernameProperty); }
            set { SetProperty(IssueUsernameProperty, value); }
        }  

        /// <summary>
        /// 下达时间
        /// </summary>   
        [Label("下达时间")]
        public static readonly Property<DateTime?> IssueTimeProperty = P<ProofTask>.Register(e => e.IssueTime);
        public DateTime? IssueTime
        {
            get { return GetProperty(IssueTimeProperty); }
            set { SetProperty(IssueTimeProperty, value); }
        }  

        /// <summary>
        /// 抢单人
        /// </summary>   
        [Label("抢单人")]
        public static readonly IRefIdProperty SnatchOrderEmpIdProperty = P<ProofTask>.RegisterRefId<double>(e => e.SnatchOrderEmpId);
        /// <summary>
        /// Id half of the snatcher link, registered via RegisterRefId&lt;double&gt;;
        /// GetRefNullableId gives null when no employee is linked, hence double?.
        /// </summary>
        public double? SnatchOrderEmpId
        {
            get { return GetRefNullableId(SnatchOrderEmpIdProperty); }
            set { SetRefNullableId(SnatchOrderEmpIdProperty, value); }
        }  

        /// <summary>
        /// RegisterRef binds this entity property to SnatchOrderEmpIdProperty, so the id and the
        /// Employee accessors describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<Employee> SnatchOrderEmpProperty = P<ProofTask>.RegisterRef(e => e.SnatchOrderEmp, SnatchOrderEmpIdProperty);
        public Employee SnatchOrderEmp
        {
            // Resolves the Employee for the link through the reference descriptor, so code needing
            // only the key can read SnatchOrderEmpId instead.
            get { return GetRefEntity<Employee>(SnatchOrderEmpProperty); }
            // Writes through the same reference descriptor that is bound to the id property, not
            // through a separate field.
            set { SetRefEntity(SnatchOrderEmpProperty, value); }
        }

        /// <summary>
        /// 抢单时间
        /// </summary>   
        [Label("抢单时间")]
        public static readonly Property<DateTime?> SnatchTimeProperty = P<ProofTask>.Register(e => e.SnatchTime);
        /// <summary>
        /// Kept apart from the snatcher link; assigning SnatchOrderEmp does not set this time in
        /// this class.
        /// </summary>
        public DateTime? SnatchTime
        {
            get { return GetProperty(SnatchTimeProperty); }
            set { SetProperty(SnatchTimeProperty, value); }
        }  

        /// <summary>
        /// 审核人
        /// </summary>   
        [Label("审核人")]
        public static readonly IRefIdProperty AuditEmpIdProperty = P<ProofTask>.RegisterRefId<double>(e => e.AuditEmpId);
        /// <summary>
        /// Auditor id, same nullable-double reference pattern as the snatcher.
        /// </summary>
        public double? AuditEmpId
        {
            get { return GetRefNullableId(AuditEmpIdProperty); }
            set { SetRefNullableId(AuditEmpIdProperty, value); }
        }  

        /// <summary>
        /// Binds AuditEmp to AuditEmpIdProperty; unlike the snatcher and settlement person, the
        /// auditor has no name view property in this class.
        /// </summary>
        public static readonly RefEntityProperty<Employee> AuditEmpProperty = P<ProofTask>.RegisterRef(e => e.AuditEmp, AuditEmpIdProperty);
        public Employee AuditEmp
        {
            get { return GetRefEntity<Employee>(AuditEmpProperty); }
            set { SetRefEntity(AuditEmpProperty, value); }
        }

        /// <summary>
        /// 审核时间
        /// </summary>   
        [Label("审核时间")]
        public static readonly Property<DateTime?> AuditTimeProperty = P<ProofTask>.Register(e => e.AuditTime);
        /// <summary>
        /// Audit time, assigned independently of AuditEmp.
        /// </summary>
        public DateTime? AuditTime
        {
            get { return GetProperty(AuditTimeProperty); }
            set { SetProperty(AuditTimeProperty, value); }
        }  

        /// <summary>
        /// 结算人
        /// </summary>   
        [Label("结算人")]
        public static readonly IRefIdProperty SettlementerIdProperty = P<ProofTask>.RegisterRefId<double>(e => e.SettlementerId);
        /// <summary>
        /// Settlement person id; SettlementerName further down reads through this link.
        /// </summary>
        public double? SettlementerId
        {
            get { return GetRefNullableId(SettlementerIdProperty); }
            set { SetRefNullableId(SettlementerIdProperty, value); }
        }  

        /// <summary>
        /// Binds Settlementer to SettlementerIdProperty so both accessors describe one link.
        /// </summary>
        public static readonly RefEntityProperty<Employee> SettlementerProperty = P<ProofTask>.RegisterRef(e => e.Settlementer, SettlementerIdProperty);
        public Employee Settlementer
        {
            get { return GetRefEntity<Employee>(SettlementerProperty); }
            set { SetRefEntity(SettlementerProperty, value); }
        }

        /// <summary>
        /// 结算时间
        /// </summary>   
        [Label("结算时间")]
        public static readonly Property<DateTime?> SettlementTimeProperty = P<ProofTask>.Register(e => e.SettlementTime);
        /// <summary>
        /// Settlement time, assigned independently of Settlementer.
        /// </summary>
        public DateTime? SettlementTime
        {
            get { return GetProperty(SettlementTimeProperty); }
            set { SetProperty(SettlementTimeProperty, value); }
        }  

        /// <summary>
        /// 评价分数
        /// </summary>   
        [Label("评价分数")]
        public static readonly Property<decimal?> EvaluateScoreProperty = P<ProofTask>.Register(e => e.EvaluateScore);
        /// <summary>
        /// Nullable decimal with no range enforced here; ReEvalScore is stored separately and does
        /// not overwrite it.
        /// </summary>
        public decimal? EvaluateScore
        {
            get { return GetProperty(EvaluateScoreProperty); }
            set { SetProperty(EvaluateScoreProperty, value); }
        }  

        /// <summary>
        /// 评价时间
        /// </summary>   
        [Label("评价时间")]
        public static readonly Property<DateTime?> EvaluateTimeProperty = P<ProofTask>.Register(e => e.EvaluateTime);
        public DateTime? EvaluateTime
        {
            get { return GetProperty(EvaluateTimeProperty); }
            set { SetProperty(EvaluateTimeProperty, value); }
        }  

        /// <summary>
        /// 评价人
        /// </summary>   
        [Label("评价人")]
        public static readonly Property<string> EvaluaterProperty = P<ProofTask>.Register(e => e.Evaluater);
        /// <summary>
        /// Evaluator is a string, not an Employee reference like AuditEmp, so no name view or id
        /// exists for it.
        /// </summary>
        public string Evaluater
        {
            get { return GetProperty(EvaluaterProperty); }
            set { SetProperty(EvaluaterProperty, value); }
        }  

        /// <summary>
        /// 版本
        /// </summary>   
        [Label("版本")]
        public static readonly Property<string> VersionProperty = P<ProofTask>.Register(e => e.Version);
        /// <summary>
        /// Free-text version; nothing here compares or increments it.
        /// </summary>
        public string Version
        {
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }  

        /// <summary>
        /// 是否来料加工
        /// </summary>   
        [Label("是否来料加工")]
        public static readonly Property<bool?> IsSupplyMatProperty = P<ProofTask>.Register(e => e.IsSupplyMat);
        /// <summary>
        /// Nullable bool with three states, true, false and null for not answered, unlike HasModify
        /// which defaults to false.
        /// </summary>
        public bool? IsSupplyMat
        {
            get { return GetProperty(IsSupplyMatProperty); }
            set { SetProperty(IsSupplyMatProperty, value); }
        }  

        /// <summary>
        /// 备注
        /// </summary>   
        [Label("备注")]
        [MaxLength(2000)]
        public static readonly Property<string> RemarkProperty = P<ProofTask>.Register(e => e.Remark);
        /// <summary>
        /// MaxLength(2000) on the descriptor is the only length limit declared in this class.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }  

        /// <summary>
        /// 成员明细
        /// </summary> 
        [Label("成员明细")]
        public static readonly ListProperty<EntityList<ProofEmployee>> ProofEmployeeListProperty = P<ProofTask>.RegisterList(e => e.ProofEmployeeList);
        /// <summary>
        /// Get-only and obtained through GetLazyList; since there is no setter, members are changed
        /// by editing the returned EntityList.
        /// </summary>
        public EntityList<ProofEmployee> ProofEmployeeList { get { return GetLazyList(ProofEmployeeListProperty); } }

        /// <summary>
        /// 打样设备
        /// </summary> 
        [Label("打样设备")]
        public static readonly ListProperty<EntityList<ProofEquipment>> ProofEquipmentListProperty = P<ProofTask>.RegisterList(e => e.ProofEquipmentList);
        /// <summary>
        /// Equipment list with the same get-only, GetLazyList access as the member list.
        /// </summary>
        public EntityList<ProofEquipment> ProofEquipmentList { get { return GetLazyList(ProofEquipmentListProperty); } }

        /// <summary>
        /// 原材料
        /// </summary> 
        [Label("原材料")]
        public static readonly ListProperty<EntityList<ProofItem>> ProofItemListProperty = P<ProofTask>.RegisterList(e => e.ProofItemList);
        /// <summary>
        /// Raw material list; MaterialNameModel below is free text and is not derived from these
        /// items.
        /// </summary>
        public EntityList<ProofItem> ProofItemList { get { return GetLazyList(ProofItemListProperty); } }

        /// <summary>
        /// 操作记录
        /// </summary> 
        [Label("操作记录")]
        public static readonly ListProperty<EntityList<ProofTaskHis>> ProofTaskHisListProperty = P<ProofTask>.RegisterList(e => e.ProofTaskHisList);
        /// <summary>
        /// Operation history list, same access pattern; nothing in this class appends to it when
        /// Status or other values change.
        /// </summary>
        public EntityList<ProofTaskHis> ProofTaskHisList { get { return GetLazyList(ProofTaskHisListProperty); } }

        /// <summary>
        /// 抢单人
        /// </summary>   
        [Label("抢单人")]
        public static readonly Property<string> SnatchOrderEmpNameProperty = P<ProofTask>.RegisterView(e => e.SnatchOrderEmpName, p => p.SnatchOrderEmp.Name);
        /// <summary>
        /// View property: RegisterView reads SnatchOrderEmp.Name through the link, so the value
        /// follows the linked employee and changes only when SnatchOrderEmp or SnatchOrderEmpId
        /// changes.
        /// </summary>
        public string SnatchOrderEmpName
        {
            // Getter only; there is no setter, because the value comes from the linked Employee.
            get { return GetProperty(SnatchOrderEmpNameProperty); }
        }  

        /// <summary>
        /// 难度等级
        /// </summary>   
        [Label("难度等级")]
        public static readonly Property<string> DiffLevelProperty = P<ProofTask>.Register(e => e.DiffLevel);
        /// <summary>
        /// Difficulty is an unrestricted string rather than an enum, so any text is accepted.
        /// </summary>
        public string DiffLevel
        {
            get { return GetProperty(DiffLevelProperty); }
            set { SetProperty(DiffLevelProperty, value); }
        }  

        /// <summary>
        /// 扣分原因
        /// </summary>   
        [Label("扣分原因")]
        public static readonly Property<string> DeductReasonProperty = P<ProofTask>.Register(e => e.DeductReason);
        /// <summary>
        /// Reason for deducted points, stored as text apart from EvaluateScore.
        /// </summary>
        public string DeductReason
        {
            get { return GetProperty(DeductReasonProperty); }
            set { SetProperty(DeductReasonProperty, value); }
        }  

        /// <summary>
        /// 原材料名称及型号
        /// </summary>   
        [Label("原材料名称及型号")]
        public static readonly Property<string> MaterialNameModelProperty = P<ProofTask>.Register(e => e.MaterialNameModel);
        /// <summary>
        /// Material name and model as free text, independent of ProofItemList.
        /// </summary>
        public string MaterialNameModel
        {
            get { return GetProperty(MaterialNameModelProperty); }
            set { SetProperty(MaterialNameModelProperty, value); }
        }  

        /// <summary>
        /// 加班时长
        /// </summary>   
        [Label("加班时长")]
        public static readonly Property<decimal?> OvertimeProperty = P<ProofTask>.Register(e => e.Overtime);
        /// <summary>
        /// Nullable decimal with no unit declared, not computed from any of the start or end times.
        /// </summary>
        public decimal? Overtime
        {
            get { return GetProperty(OvertimeProperty); }
            set { SetProperty(OvertimeProperty, value); }
        }  

        /// <summary>
        /// 结算人
        /// </summary>   
        [Label("结算人")]
        public static readonly Property<string> SettlementerNameProperty = P<ProofTask>.RegisterView(e => e.SettlementerName, p => p.Settlementer.Name);
        /// <summary>
        /// View property over Settlementer.Name with no setter; it changes by relinking
        /// Settlementer or SettlementerId.
        /// </summary>
        public string SettlementerName
        {
            get { return GetProperty(SettlementerNameProperty); }
        }  

        /// <summary>
        /// 复评分数
        /// </summary>   
        [Label("复评分数")]
        public static readonly Property<decimal?> ReEvalScoreProperty = P<ProofTask>.Register(e => e.ReEvalScore);
        /// <summary>
        /// Re-evaluation score kept beside EvaluateScore, so both scores remain readable.
        /// </summary>
        public decimal? ReEvalScore
        {
            get { return GetProperty(ReEvalScoreProperty); }
            set { SetProperty(ReEvalScoreProperty, value); }
        }  

        /// <summary>
        /// 复评时间
        /// </summary>   
        [Label("复评时间")]
        public static readonly Property<DateTime?> ReEvalTimeProperty = P<ProofTask>.Register(e => e.ReEvalTime);
        /// <summary>
        /// Re-evaluation time, set independently of ReEvalScore.
        /// </summary>
        public DateTime? ReEvalTime
        {
            get { return GetProperty(ReEvalTimeProperty); }
            set { SetProperty(ReEvalTimeProperty, value); }
        }  

        /// <summary>
        /// 复评理由
        /// </summary>   
        [Label("复评理由")]
        public static readonly Property<string> ReEvalReasonProperty = P<ProofTask>.Register(e => e.ReEvalReason);
        /// <summary>
        /// Reason for the re-evaluation; no rule here requires it when ReEvalScore is set.
        /// </summary>
        public string ReEvalReason
        {
            get { return GetProperty(ReEvalReasonProperty); }
            set { SetProperty(ReEvalReasonProperty, value); }
        }  

    }
}
