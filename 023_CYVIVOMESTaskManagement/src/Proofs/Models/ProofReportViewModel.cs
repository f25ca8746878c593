/*
 * Describes the proof material usage report row and the plain data objects passed around proof
 * tasks. ProofReportViewModel is a framework entity whose properties are registered through
 * P<T>.Register and are read and written via GetProperty and SetProperty. Its values come from a
 * query that joins each proof item with its task, its material and that material's item, so a task
 * with several items yields several rows that share the task fields. WeightSingleDisplay is the
 * report's only computed value and is derived from NumberPerKg. The other classes carry OA intake
 * data, satisfaction scores, scheduling details, paged query filters and task transfers, and
 * ProofTaskModel holds lists of ProofEmployeeModel and ProofEquipmentModel.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;


namespace CYVIVO.MES.TaskManagement.Proofs.Models
{
    /// <summary>
    /// 打样用料报表
    /// </summary>
    [Serializable]
    [Label("打样用量核算列表")]
    [RootEntity]
    [CriteriaQuery]
    public class ProofReportViewModel : Entity<double>
    {
        #region 属性定义

        #region 字符属性


        /// <summary>
        /// 任务编码
        /// </summary>
        [Label("任务编号")]
        public static readonly Property<string> NoProperty = P<ProofReportViewModel>.Register(e => e.No);
        /// <summary>
        /// Copied from the task's No by the view query. Rows are keyed by the proof item's Id, so
        /// the same task number repeats on every item row of that task.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 申请人
        /// </summary>
        [Label("申请人")]
        [Required]
        public static readonly Property<string> ApplicantProperty = P<ProofReportViewModel>.Register(e => e.Applicant);
        /// <summary>
        /// Taken from the task. It is marked required together with ItemName and ApplicantQty, so
        /// the framework's required check applies to all three.
        /// </summary>
        public string Applicant
        {
            get { return GetProperty(ApplicantProperty); }
            set { SetProperty(ApplicantProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProofReportViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// This is the task's product code, not the material's. The material's own code is in
        /// MaterialCode, which is read from the item that the material points to.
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
        public static readonly Property<string> ItemNameProperty = P<ProofReportViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// Product name from the task. Compare MaterialName, which comes from the material's item.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }


        #endregion

        #region 数值属性

        /// <summary>
        /// 产品长度
        /// </summary>
        [Label("产品长度")]
        public static readonly Property<decimal> ProductLengthProperty = P<ProofReportViewModel>.Register(e => e.ProductLength);
        /// <summary>
        /// Taken from the task, so it has the same value on every item row of one task.
        /// </summary>
        public decimal ProductLength
        {
            get { return GetProperty(ProductLengthProperty); }
            set { SetProperty(ProductLengthProperty, value); }
        }

        /// <summary>
        /// 申请数量
        /// </summary>
        [Label("申请数量")]
        [Required]
        public static readonly Property<decimal> ApplicantQtyProperty = P<ProofReportViewModel>.Register(e => e.ApplicantQty);
        /// <summary>
        /// Requested count from the task. It is non-nullable, whereas the actual count in Qty is
        /// int? and can be null.
        /// </summary>
        public decimal ApplicantQty
        {
            get { return GetProperty(ApplicantQtyProperty); }
            set { SetProperty(ApplicantQtyProperty, value); }
        }
        /// <summary> 
        /// 实际数量
        /// </summary>
        [Label("实际打样数量")]
        public static readonly Property<int?> QtyProperty = P<ProofReportViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Actual proof count from the task's Qty column. It is nullable, so a task with no count
        /// shows null rather than zero.
        /// </summary>
        public int? Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 单间加工时长
        /// </summary>
        [Label("单间加工时长(分钟)")]
        public static readonly Property<decimal?> PerpieceProcessingTimeProperty = P<ProofReportViewModel>.Register(e => e.PerpieceProcessingTime);
        /// <summary>
        /// Read from the task's PerpieceProcessingTime column. Its label gives the unit as minutes,
        /// while JobTime below comes from a separate column whose label names no unit.
        /// </summary>
        public decimal? PerpieceProcessingTime
        {
            get { return GetProperty(PerpieceProcessingTimeProperty); }
            set { SetProperty(PerpieceProcessingTimeProperty, value); }
        }

        /// <summary>
        /// 单件加工时长
        /// </summary>
        [Label("单件加工时长")]
        public static readonly Property<decimal?> JobTimeProperty = P<ProofReportViewModel>.Register(e => e.JobTime);
        /// <summary>
        /// Filled from the task's JobTime column. It is independent of PerpieceProcessingTime, even
        /// though both describe the time per piece.
        /// </summary>
        public decimal? JobTime
        {
            get { return GetProperty(JobTimeProperty); }
            set { SetProperty(JobTimeProperty, value); }
        }

        #endregion

 
        /// <summary>
        /// 材料编号
        /// </summary>
        [Label("材料编码")]
        public static readonly IRefIdProperty ProofMaterialIdProperty = P<ProofReportViewModel>.RegisterRefId(e => e.ProofMaterialId, ReferenceType.Normal);
        /// <summary>
        /// This is the proof item's MaterialId, which the view also uses to left-join
        /// ProofMaterial. It is nullable because an item may have no material, and the getter casts
        /// the stored id to double?.
        /// </summary>
        public double? ProofMaterialId
        {
            get { return (double?)GetRefNullableId(ProofMaterialIdProperty); }
            set { SetRefNullableId(ProofMaterialIdProperty, value); }
        }

        /// <summary>
        /// Navigation to the material. It is registered against ProofMaterialIdProperty, so the
        /// reference and its id are read and set through the same key.
        /// </summary>
        public static readonly RefEntityProperty<ProofMaterial> ProofMaterialProperty =
            P<ProofReportViewModel>.RegisterRef(e => e.ProofMaterial, ProofMaterialIdProperty);
        public ProofMaterial ProofMaterial
        {
            get { return GetRefEntity(ProofMaterialProperty); }
            set { SetRefEntity(ProofMaterialProperty, value); }
        }

        /// <summary>
        /// 材料编码
        /// </summary>
        [Label("材料编码")]
        public static readonly Property<string> MaterialCodeProperty = P<ProofReportViewModel>.Register(e => e.MaterialCode);
        /// <summary>
        /// Code of the Item that the material's ItemId points to. Both joins are left joins, so
        /// this is null when the proof item has no material or the material has no item.
        /// </summary>
        public string MaterialCode
        {
            get { return GetProperty(MaterialCodeProperty); }
            set { SetProperty(MaterialCodeProperty, value); }
        }

        /// <summary>
        /// 材料名称
        /// </summary>
        [Label("材料名称")]
        public static readonly Property<string> MaterialNameProperty = P<ProofReportViewModel>.Register(e => e.MaterialName);
        /// <summary>
        /// Has the same source and the same null cases as MaterialCode.
        /// </summary>
        public string MaterialName
        {
            get { return GetProperty(MaterialNameProperty); }
            set { SetProperty(MaterialNameProperty, value); }
        }

        /// <summary>
        /// 材料规格
        /// </summary>
        [Label("材料规格")]
        public static readonly Property<string> MaterialSpecificationModelProperty = P<ProofReportViewModel>.Register(e => e.MaterialSpecificationModel);
        /// <summary>
        /// Has the same source and the same null cases as MaterialCode.
        /// </summary>
        public string MaterialSpecificationModel
        {
            get { return GetProperty(MaterialSpecificationModelProperty); }
            set { SetProperty(MaterialSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 材料类型
        /// </summary>
        [Label("材料类型")]
        public static readonly Property<ProofMaterialType?> MaterialTypeProperty = P<ProofReportViewModel>.Register(e => e.MaterialType);
        /// <summary>
        /// Taken from the proof item rather than from the material, so it stays filled even when
        /// the material join finds nothing.
        /// </summary>
        public ProofMaterialType? MaterialType
        {
            get { return GetProperty(MaterialTypeProperty); }
            set { SetProperty(MaterialTypeProperty, value); }
        }

        /// <summary>
        /// 材料长度
        /// </summary>
        [Label("材料长度")]
        public static readonly Property<decimal> MaterialLengthProperty = P<ProofReportViewModel>.Register(e => e.MaterialLength);
        /// <summary>
        /// Stock length stored on the proof item. It is non-nullable, unlike the diameter fields
        /// that follow.
        /// </summary>
        public decimal MaterialLength
        {
            get { return GetProperty(MaterialLengthProperty); }
            set { SetProperty(MaterialLengthProperty, value); }
        }

        /// <summary>
        /// 材料直径
        /// </summary>
        [Label("材料直径")]
        public static readonly Property<decimal?> MaterialDiameterProperty = P<ProofReportViewModel>.Register(e => e.MaterialDiameter);
        /// <summary>
        /// Nullable copy of the proof item's diameter. Like the other size fields, it does not
        /// depend on the material join.
        /// </summary>
        public decimal? MaterialDiameter
        {
            get { return GetProperty(MaterialDiameterProperty); }
            set { SetProperty(MaterialDiameterProperty, value); }
        }

        /// <summary>
        /// 材料内径
        /// </summary>
        [Label("材料内径")]
        public static readonly Property<decimal?> MaterialInsideDiameterProperty = P<ProofReportViewModel>.Register(e => e.MaterialInsideDiameter);
        /// <summary>
        /// Filled from the proof item column spelled MaterailInsideDiameter.
        /// </summary>
        public decimal? MaterialInsideDiameter
        {
            get { return GetProperty(MaterialInsideDiameterProperty); }
            set { SetProperty(MaterialInsideDiameterProperty, value); }
        }

        /// <summary>
        /// 材料外径
        /// </summary>
        [Label("材料外径")]
        public static readonly Property<decimal?> MaterialOutsideDiameterProperty = P<ProofReportViewModel>.Register(e => e.MaterialOutsideDiameter);
        /// <summary>
        /// Filled from the proof item's MaterialOuterDiameter column.
        /// </summary>
        public decimal? MaterialOutsideDiameter
        {
            get { return GetProperty(MaterialOutsideDiameterProperty); }
            set { SetProperty(MaterialOutsideDiameterProperty, value); }
        }

        /// <summary>
        /// 材料密度
        /// </summary>
        [Label("材料密度")]
        public static readonly Property<decimal?> MaterialDensityProperty = P<ProofReportViewModel>.Register(e => e.MaterialDensity);
        /// <summary>
        /// Nullable density copied from the proof item.
        /// </summary>
        public decimal? MaterialDensity
        {
            get { return GetProperty(MaterialDensityProperty); }
            set { SetProperty(MaterialDensityProperty, value); }
        }

        /// <summary>
        /// 切断刀厚
        /// </summary>
        [Label("切断刀厚度")]
        public static readonly Property<decimal> KnifeThickProperty = P<ProofReportViewModel>.Register(e => e.KnifeThick);
        /// <summary>
        /// Cutting blade thickness, copied from the proof item like the cutting allowances below.
        /// It is non-nullable, so a missing value reads as 0.
        /// </summary>
        public decimal KnifeThick
        {
            get { return GetProperty(KnifeThickProperty); }
            set { SetProperty(KnifeThickProperty, value); }
        }

        /// <summary>
        /// 工艺头
        /// </summary>
        [Label("工艺头")]
        public static readonly Property<decimal> CraftHeadProperty = P<ProofReportViewModel>.Register(e => e.CraftHead);
        public decimal CraftHead
        {
            get { return GetProperty(CraftHeadProperty); }
            set { SetProperty(CraftHeadProperty, value); }
        }


        /// <summary>
        /// 导套
        /// </summary>
        [Label("有无导套")]
        public static readonly Property<bool> HaveGuideProperty = P<ProofReportViewModel>.Register(e => e.HaveGuide);
        /// <summary>
        /// Copied from the proof item's HaveGuide flag. Because bool has no null, an unset flag
        /// reads as false.
        /// </summary>
        public bool HaveGuide
        {
            get { return GetProperty(HaveGuideProperty); }
            set { SetProperty(HaveGuideProperty, value); }
        }


        /// <summary>
        /// 料头
        /// </summary>
        [Label("料头")]
        public static readonly Property<decimal> ItemHeadProperty = P<ProofReportViewModel>.Register(e => e.ItemHead);
        /// <summary>
        /// Stock head allowance, copied from the proof item.
        /// </summary>
        public decimal ItemHead
        {
            get { return GetProperty(ItemHeadProperty); }
            set { SetProperty(ItemHeadProperty, value); }
        }


        /// <summary>
        /// 料尾
        /// </summary>
        [Label("料尾")]
        public static readonly Property<decimal> ItemTailProperty = P<ProofReportViewModel>.Register(e => e.ItemTail);
        /// <summary>
        /// Stock tail allowance, copied from the proof item.
        /// </summary>
        public decimal ItemTail
        {
            get { return GetProperty(ItemTailProperty); }
            set { SetProperty(ItemTailProperty, value); }
        }


        /// <summary>
        /// 基准尺寸
        /// </summary>
        [Label("平面端尺寸")]
        public static readonly Property<decimal> DatumSizeProperty = P<ProofReportViewModel>.Register(e => e.DatumSize);
        public decimal DatumSize
        {
            get { return GetProperty(DatumSizeProperty); }
            set { SetProperty(DatumSizeProperty, value); }
        }

        /// <summary>
        /// 默认允许合格率
        /// </summary>
        [Label("理论允许合格率")]
        public static readonly Property<decimal> DefaultAllowRateProperty = P<ProofReportViewModel>.Register(e => e.DefaultAllowRate);
        /// <summary>
        /// Theoretical allowed pass rate from the proof item. ProofTaskTaskEvaluateInfo carries a
        /// nullable field with the same name for evaluations.
        /// </summary>
        public decimal DefaultAllowRate
        {
            get { return GetProperty(DefaultAllowRateProperty); }
            set { SetProperty(DefaultAllowRateProperty, value); }
        }
        /// <summary>
        /// 每公斤件数
        /// </summary>
        [Label("理论每公斤加工件数")]
        public static readonly Property<decimal> NumberPerKgProperty = P<ProofReportViewModel>.Register(e => e.NumberPerKg);
        /// <summary>
        /// Theoretical number of pieces per kilogram. It is listed as the dependency of
        /// WeightSingleDisplay, which is its reciprocal.
        /// </summary>
        public decimal NumberPerKg
        {
            get { return GetProperty(NumberPerKgProperty); }
            set { SetProperty(NumberPerKgProperty, value); }
        }

        /// <summary>
        /// 单个零件重量(kg)
        /// </summary>
        [Label("单个零件重量")]
        public static readonly Property<decimal> WeightSingleDisplayProperty = P<ProofReportViewModel>.RegisterReadOnly(e => e.WeightSingleDisplay, e => e.GetWeightSingleDisplay(),
            NumberPerKgProperty
            );
        /// <summary>
        /// Read-only: there is no setter. The value is produced by GetWeightSingleDisplay, which is
        /// registered with NumberPerKgProperty as its dependency.
        /// </summary>
        public decimal WeightSingleDisplay
        {
            get { return GetProperty(WeightSingleDisplayProperty); }
        }

        /// <summary>
        /// Returns the weight of one piece in kilograms as 1 / NumberPerKg rounded to five
        /// decimals. For NumberPerKg = 8 the result is 0.125. For 3 the quotient 0.333333...
        /// becomes 0.33333. For 200000 the quotient 0.000005 is a midpoint, so it rounds away from
        /// zero to 0.00001, where banker's rounding would give 0.
        /// </summary>
        private decimal GetWeightSingleDisplay()
        {
            // Decimal division by zero throws DivideByZeroException, so zero pieces per kilogram
            // yields a weight of 0 instead. Negative values are not caught here and give a
            // negative weight.
            if (NumberPerKg == 0) return 0;
            // Both operands are decimal, so the division stays in decimal arithmetic with about 28
            // significant digits before rounding.
            decimal totalValue = (decimal)1 / (decimal)(NumberPerKg);
            return Math.Round(totalValue, 5, MidpointRounding.AwayFromZero);
        }


        #endregion
    }

    /// <summary>
    /// 满意度评价保存值对象
    /// </summary>
    public class ProofTaskEvaluateInputModel
    {
        /// <summary>
        /// Holds one entry per evaluated child task, so several child tasks can be saved in one
        /// request.
        /// </summary>
        public List<ProofTaskTaskEvaluateInfo> Data { get; set; }
    }
    /// <summary>
    /// Score and deduction reason for one OA child task, identified by the string OaChildTaskId.
    /// </summary>
    public class ProofTaskTaskEvaluateInfo
    {
        public string OaChildTaskId { get; set; }
        public decimal Score { get; set; }
        public string DeductReason { get; set; }
        /// <summary>
        /// Nullable here, while the report's DefaultAllowRate is a non-nullable decimal, so an
        /// evaluation can leave it unset.
        /// </summary>
        public decimal? DefaultAllowRate { get; set; }
        public string Evaluater { get; set; }
    }

    /// <summary>
    /// 打样接收任务单保存参数
    /// 接收数据 和重打 合并参数
    /// </summary>
    public class ProofTaskInputModel
    {
        ///<summary>打样任务OA主表id
        ///</summary>
        public string OaMainTaskId { get; set; }

        ///<summary>打样任务OA子表Id。子任务唯一标识
        ///</summary>
        public string OaChildTaskId { get; set; }
        /// <summary>OA打样子任务单据编号
        /// </summary>
        public string OaChildTaskDocName { get; set; }

        ///<summary>打样任务物料编码
        ///</summary>
        public string ItemCode { get; set; }

        ///<summary>产品名称
        ///</summary>
        public string ItemName { get; set; }

        ///<summary>是否修改图纸
        ///</summary>
        public string HasModify { get; set; }

        ///<summary>单件加工时长
        ///</summary>
        public string PerpieceProcessingTime { get; set; }

        /// <summary>修改原因
        /// </summary>
        public string ModifyReason { get; set; }

        /// <summary>申请人
        /// </summary>
        public string Applicant { get; set; }

        /// <summary>打样件数
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>打样版次
        /// </summary>
        public string Version { get; set; }

        /// <summary>是否供应材料
        /// </summary>
        public string IsSupplyMat { get; set; }
        /// <summary>备注说明
        /// </summary>
        public string Remark { get; set; }
        /// <summary>金额
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 难度系数
        /// </summary>
        public string DiffLevel { get; set; }
        /// <summary>
        /// 产品长度
        /// </summary>
        public decimal ProductLength { get; set; }
    }

    /// <summary>
    /// Wraps several ProofTaskInputModel entries, so receive or redo data can be posted as one
    /// list.
    /// </summary>
    public class TaskInputModel
    {
        public List<ProofTaskInputModel> TaskList { get; set; }
    }

    /// <summary>
    /// 打样计划调度预校验Model
    /// </summary>
    [Serializable]
    public class ProofTaskModel
    {
        ///<summary>Id
        ///</summary>
        public double Id { get; set; }

        ///<summary>任务单号
        ///</summary>
        public string No { get; set; }

        ///<summary>产品编码
        ///</summary>
        public string ItemCode { get; set; }

        ///<summary>产品名称
        ///</summary>
        public string ItemName { get; set; }

        /// <summary>打样计划加工成本
        /// </summary>
        public decimal? PlanProofCost { get; set; }

        /// <summary>申请人
        /// </summary>
        public string Applicant { get; set; }

        /// <summary>下发时间
        /// </summary>
        public DateTime? IssueTime { get; set; }

        /// <summary>调度员工列表
        /// </summary>
        public List<ProofEmployeeModel> EmployeeList { get; set; }
        /// <summary>调度设备数据列表
        /// </summary>
        public List<ProofEquipmentModel> EquipmentList { get; set; }
        /// <summary>单件加工时长
        /// </summary>
        public decimal? JobTime { get; set; }
        /// <summary>是否修改图纸
        /// </summary>
        public bool HasModify { get; set; }
        /// <summary>
        /// 件数
        /// </summary>
        public int? Qty { get; set; }

        /// <summary>
        /// 任务单状态文字
        /// </summary>
        public string StatusStr => Status.ToLabel();
        /// <summary>
        /// 任务单状态
        /// </summary>
        public ProofTaskStatus Status { get; set; }
        /// <summary>
        /// 材料名称型号
        /// </summary>
        public string MaterialNameModel { get; set; }

        /// <summary>
        /// 修改原因
        /// </summary>
        public string ModifyReason { get; set; }

        /// <summary>
        /// A nullable decimal here, while ProofTaskInputModel carries PerpieceProcessingTime as a
        /// string. Moving a value between the two models therefore needs parsing.
        /// </summary>
        public decimal? PerpieceProcessingTime { get; set; }
        /// <summary>超时时间
        /// </summary>
        public decimal? Overtime { get; set; }
        /// <summary>备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 难度系数
        /// </summary>
        public string DiffLevel { get; set; }
        /// <summary>
        /// 产品长度
        /// </summary>
        public decimal ProductLength { get; set; }
        /// <summary>
        /// 单据明细数量总和
        /// </summary>
        public int ItemCount { get; set; }
    }

    /// <summary>
    /// One employee in ProofTaskModel.EmployeeList. IsGraber and ContributeRate describe that
    /// employee's role and share in the task.
    /// </summary>
    [Serializable]
    public class ProofEmployeeModel
    {
        /// <summary>员工Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>员工工号
        /// </summary>
        public string Code { get; set; }

        /// <summary>员工名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>是否为抓单人
        /// </summary>
        public bool IsGraber { get; set; }

        /// <summary>贡献比
        /// </summary>
        public decimal ContributeRate { get; set; }

        /// <summary>是否新增
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>映射时间
        /// </summary>
        public decimal MapTime { get; set; }
    }

    /// <summary>
    /// One machine in ProofTaskModel.EquipmentList. IsNew marks it as newly added, matching the
    /// flag on ProofEmployeeModel.
    /// </summary>
    [Serializable]
    public class ProofEquipmentModel
    {
        /// <summary>设备Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>设备编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>设备名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>是否新增
        /// </summary>
        public bool IsNew { get; set; }
    }
 
    /// <summary>
    /// 打样任务单查询
    /// </summary>
    [Serializable]
    public class ProofTaskQueryModel
    {
        /// <summary>
        /// 页数
        /// </summary>
        public int? PageNumber { get; set; }
        /// <summary>
        /// 行数
        /// </summary>
        public int? PageSize { get; set; }
        /// <summary>
        /// 关键字查询
        /// </summary>
        public string KeyWord { get; set; }
        /// <summary>
        /// 状态查询
        /// </summary>
        public FilterArr FilterArr { get; set; }
    }

    /// <summary>
    /// Status filter for ProofTaskQueryModel, with one flag for executing tasks and one for
    /// completed tasks. Both flags default to false.
    /// </summary>
    public class FilterArr
    {
        public bool Executing { get; set; }
        public bool Completed { get; set; }
    }

    /// <summary>
    /// 转单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("转单")]
    public class ProofTransferTaskViewModel : ViewModel
    {
        #region 属性定义

        /// <summary>
        /// 任务单Id集合
        /// </summary>
        [Label("任务单Id集合")]
        public static readonly Property<string> IdsProperty = P<ProofTransferTaskViewModel>.Register(e => e.Ids);
        /// <summary>
        /// Carries the selected task ids as one string rather than as a list.
        /// </summary>
        public string Ids
        {
            get { return GetProperty(IdsProperty); }
            set { SetProperty(IdsProperty, value); }
        }
        /// <summary>
        /// 接收人Id
        /// </summary>
        [Label("接收人")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<ProofTransferTaskViewModel>.RegisterRefId(e => e.EmployeeId, ReferenceType.Normal); 
        /// <summary>
        /// Non-nullable, unlike ProofMaterialId: the getter uses GetRefId and casts to double, not
        /// double?.
        /// </summary>
        public double EmployeeId
        {
            get { return (double)GetRefId(EmployeeIdProperty); }
            set { SetRefId(EmployeeIdProperty, value); }
        }

        /// <summary>
        /// Navigation to the receiving Employee. It is tied to EmployeeIdProperty, so the reference
        /// and its id share one key.
        /// </summary>
        public static readonly RefEntityProperty<Common.Employees.Employee> EmployeeProperty =
            P<ProofTransferTaskViewModel>.RegisterRef(e => e.Employee, EmployeeIdProperty);
        public Common.Employees.Employee Employee
        {
            get { return GetRefEntity(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }


        #endregion
    }
}
