namespace CYVIVO.APS.Scheduling.ScheduleExceptionReports.ViewModels
{
    using CYVIVO.APS.Scheduling.PlanTasks;
    using System;


    /// <summary>
    /// Flat holder for one plan task together with the order, material and neighbouring-process
    /// data around it. Times are non-nullable DateTime, so an unset start, end or delivery reads as
    /// DateTime.MinValue rather than null; only the material, event and neighbour-process dates can
    /// be absent.
    /// </summary>
    public class PlanTaskRelativeInfo 
    {
        #region 生产任务编号
        /// <summary>
        /// Gets or sets 生产任务编号
        /// </summary>
        public string PlanTaskId { get; set; }
        #endregion

        #region 计划单号
        /// <summary>
        /// Gets or sets 计划单号
        /// </summary>
        public string PlanNo { get; set; }
        #endregion

        #region 算法标记
        /// <summary>
        /// Gets or sets 算法标记
        /// </summary>
        public Resources.ProcessTechTypes.AlgorithmMarking AlgorithmMarking { get; set; }
        #endregion

        #region 计划开始时间
        /// <summary>
        /// Gets or sets 计划开始时间
        /// </summary>
        public DateTime PlanBeginTime { get; set; }
        #endregion

        #region 计划结束时间
        /// <summary>
        /// Gets or sets 计划结束时间
        /// </summary>
        public DateTime PlanEndTime { get; set; }
        #endregion

        #region 销售订单
        /// <summary>
        /// Gets or sets 销售订单
        /// </summary>
        public String SaleOrder { get; set; }
        #endregion

        #region 生产订单
        /// <summary>
        /// Gets or sets 生产订单
        /// </summary>
        public String ProductOrder { get; set; }
        #endregion

        #region 客户交期
        /// <summary>
        /// Gets or sets 客户交期
        /// </summary>
        public DateTime RequireDelivery { get; set; }
        #endregion

        #region 工厂交期
        /// <summary>
        /// Gets or sets 工厂交期
        /// </summary>
        public DateTime PromiseDelivery { get; set; }
        #endregion

        #region 标志Id
        /// <summary>
        /// 标志Id
        /// </summary>
        public double ProcessTechOrderId { get; set; }
        #endregion

        #region 下个作业对象Id
        /// <summary>
        /// 下个作业对象Id
        /// </summary>
        public double NextSchedulingOrderId { get; set; }
        #endregion

        #region 制程工艺单
        /// <summary>
        /// Gets or sets 制程工艺单
        /// </summary>
        public string ProcessTechOrder { get; set; }
        #endregion

        #region 当前排程任务和前序任务的关系
        /// <summary>
        /// Gets or sets 当前排程任务和前序任务的关系
        /// </summary>
        public Common.Schedulings.ProductRelation? ProductRelation { get; set; }
        #endregion

        #region 当前排程任务和前序任务的关系
        /// <summary>
        /// Gets or sets 当前排程任务和前序任务的关系
        /// </summary>
        public Common.Schedulings.ProductRelation? FrontProductRelation { get; set; }
        #endregion

        #region 物料编码
        /// <summary>
        /// Gets or sets 物料编码
        /// </summary>
        public string ItemCode { get; set; }
        #endregion

        #region 物料名称
        /// <summary>
        /// Gets or sets 物料名称
        /// </summary>
        public string ItemName { get; set; }
        #endregion

        #region 物料扩展属性
        /// <summary>
        /// Gets or sets 物料扩展属性
        /// </summary>
        public string ItemExtPropName { get; set; }
        #endregion

        #region 计划数量
        /// <summary>
        /// Gets or sets 计划数量
        /// </summary>
        public decimal PlanQty { get; set; }
        #endregion

        #region 制程工艺单齐料日期
        /// <summary>
        /// Gets or sets 制程工艺单齐料日期
        /// </summary>
        public DateTime? RawMaterialDate { get; set; }
        #endregion

        #region 关键事件完成日期
        /// <summary>
        /// Gets or sets 关键事件完成日期
        /// </summary>
        public DateTime? CruxCompleteDate { get; set; }
        #endregion

        #region 标准作业时间
        /// <summary>
        /// Gets or sets 标准作业时间
        /// </summary>
        public decimal Sam { get; set; }
        #endregion
        #region 生产资源
        /// <summary>
        /// Gets or sets 生产资源
        /// </summary>
        public string WipResourceCode { get; set; }
        #endregion

        #region 生产资源名称
        /// <summary>
        /// Gets or sets 生产资源
        /// </summary>
        public string WipResourceName { get; set; }
        #endregion

        #region 已完成数
        /// <summary>
        /// Gets or sets 已完成数
        /// </summary>
        public decimal DoneQty { get; set; }
        #endregion

        #region 生产资源ID
        /// <summary>
        /// 生产资源ID
        /// </summary>
        public double WipResourceId { get; set; }
        #endregion

        #region 冲头ID
        /// <summary>
        /// 冲头ID
        /// </summary>
        public double MouldBarId { get; set; }
        #endregion

        #region 模具报价信息
        #region 制程工艺单前工序计划开始日期
        /// <summary>
        /// The front and behind fields describe the plan on the previous and next process of the
        /// same process tech order. They stay null when there is no such neighbour, so readers must
        /// handle a missing date or plan number instead of assuming a chain on both sides.
        /// </summary>
        public DateTime? FrontProcessBeginDate { get; set; }
        #endregion

        #region 制程工艺单前工序计划结束日期
        /// <summary>
        /// Paired with FrontProcessBeginDate; either may be null on its own, so compare them only
        /// when both are set.
        /// </summary>
        public DateTime? FrontProcessEndDate { get; set; }
        #endregion

        #region 制程工艺单前工序计划单号
        /// <summary>
        /// Null when no previous-process plan exists; do not use this to tell a first process from
        /// a missing lookup.
        /// </summary>
        public string FrontPlanNo { get; set; }
        #endregion

        #region 制程工艺单后工序计划开始日期
        /// <summary>
        /// Paired with BehindProcessEndDate and BehindPlanNo; all three describe the same following
        /// plan and should be filled together.
        /// </summary>
        public DateTime? BehindProcessBeginDate { get; set; }
        #endregion

        #region 制程工艺单后工序计划结束日期
        public DateTime? BehindProcessEndDate { get; set; }
        #endregion

        #region 制程工艺单后工序计划单号
        public string BehindPlanNo { get; set; }
        #endregion
        #endregion
    }
}
