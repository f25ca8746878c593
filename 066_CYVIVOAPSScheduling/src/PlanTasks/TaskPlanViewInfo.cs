using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Resources.ProcessTechTypes;
using System;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 生产任务计划甘特图显示界面
    /// </summary>
    [Serializable]
    public class TaskPlanViewInfo
    {
        /// <summary>
        /// 生产任务计划编号
        /// </summary>
        public string Mid { get; set; }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// 计划结束时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 周期(秒数)
        /// </summary>
        public double Duration { get; set; }

        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// This is a plain data holder with no checks. Unset strings read as null, unset
        /// non-nullable dates as DateTime.MinValue and unset numbers as 0, so readers must treat
        /// those as not filled.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 是否切换型腔
        /// </summary>
        public bool IsSameMode { get; set; }
        /// <summary>
        /// 是否已完成进度
        /// </summary>
        public bool IsProgressComplete { get; set; }

        /// <summary>
        /// 是否预警
        /// </summary>
        public bool IsAlert { get; set; }

        /// <summary>
        /// 实际生产开始时间
        /// </summary>
        public DateTime ActualStartTime { get; set; }

        /// <summary>
        /// 生产的结束时间
        /// </summary>
        public DateTime ProductionEndTime { get; set; }

        /// <summary>
        /// 计划单号
        /// </summary>
        public string PlanNo { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public TaskPlanStatus Status { get; set; }

        /// <summary>
        /// 生产资源Id
        /// </summary>
        public double ResourceId { get; set; }
        /// <summary>
        /// Null marks a task with no mould. ModelId, further down, is a separate field, and nothing
        /// here keeps the two in step.
        /// </summary>
        public double? MouldId { get; set; }
        /// <summary>
        /// Cavity key. MouldBarCode below is filled on its own and is not looked up from this id.
        /// </summary>
        public double? MouldBarId { get; set; }
        public double? MouldMainItemId { get; set; }

        public double? SubResStrategysId { get; set; }

        /// <summary>
        /// Set directly, not derived from Did, CombinedWrokCode or CombinedItemId.
        /// </summary>
        public bool IsCombination { get; set; }
        /// <summary>
        /// 组合工单号
        /// </summary>
        public string Did { get; set; }
        /// <summary>
        /// 计划产量
        /// </summary>
        public decimal PlanAmount { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal OrderQty { get; set; }

        /// <summary>
        /// 标准SAM值
        /// </summary>
        public decimal SAM { get; set; }
        /// <summary>
        /// 时间产能(sam)，仅对产能计算有效，每个产品的每个工艺只存储其中一个
        /// </summary>
        public decimal Eff { get; set; }
        /// <summary>
        /// 单位用量
        /// </summary>
        public decimal UnitQty { get; set; }

        /// <summary>
        /// 本ID是否为套材加工中的大型材
        /// </summary>
        public bool IsMainItem { get; set; }
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrder { get; set; }
        /// <summary>
        /// 组合工单号
        /// </summary>
        public string CombinedWrokCode { get; set; }
        /// <summary>
        /// 工单类型
        /// </summary>
        public WorkOrderType? WorkOrderType { get; set; }

        /// <summary>
        /// 窗口Id
        /// </summary>
        public double? CriticalEventFlowId { get; set; }
        /// <summary>
        /// 提前发放的起始日期
        /// </summary>
        public DateTime? ReleaseStartTime { get; set; }
        /// <summary>
        /// 提前发放的截止日期
        ///  </summary>
        public DateTime? ReleaseEndTime { get; set; }

        /// <summary>
        /// 产品关系
        /// </summary>
        public ProductRelation? ProductRelation { get; set; }

        /// <summary>
        /// 任务
        /// </summary>
        public double ProcessTechTaskId { get; set; }

        /// <summary>
        /// 后道行
        /// </summary>
        public double? NextProceTechTaskId { get; set; }

        /// <summary>
        /// 计划任务Id
        /// </summary>
        public string PlanTaskId { get; set; }

        /// <summary>
        /// 计划领料日期时间
        /// </summary>
        public DateTime? PlanRawMaterialDate { get; set; }

        /// <summary>
        /// 模具型腔BarCode
        /// </summary>
        public string MouldBarCode { get; set; }

        /// <summary>
        /// 生产订单
        /// </summary>
        public double ProductOrderId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string ResourceCode { get; set; }
        /// <summary>
        /// Shown with ResourceCode, while ResourceId is the key. This class does not tie the three
        /// together.
        /// </summary>
        public string ResourceName { get; set; }

        //ProductOrder
        /// <summary>
        /// 订单号
        /// </summary>
        public string ProductOrderCode { get; set; }

        /// <summary>
        /// 销售单号
        /// </summary>
        public string SaleNo { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// 客户
        /// </summary>
        public double? CustomerId { get; set; }

        /// <summary>
        /// 要求交货日期
        /// </summary>
        public DateTime RequireDelivery { get; set; }

        /// <summary>
        /// 承诺交货日期
        /// </summary>
        public DateTime PromiseDelivery { get; set; }

        /// <summary>
        /// 工厂
        /// </summary>
        public double? FactoryId { get; set; }

        /// <summary>
        /// 工单类型
        /// </summary>
        public ProductOrderType? OrderType { get; set; }
       
        /// <summary>
        /// 产品组合Id
        /// </summary>
        public double? CombinedItemId { get; set; }

        /// <summary>
        ///订单编码(不同规格都会被编到同一个组单下,组单内最小的组合订单工单编码)
        /// </summary>
        public string CombinedOrderCode { get; set; }

       /// <summary>
       /// 指定规格型号
       /// </summary>
        public string ComSpecificationModel { get; set; }

        //ProcessTechTask
        public string ProcessTechTaskCode { get; set; }

        /// <summary>
        /// Null means no finished quantity has been given, which differs from 0. IsProgressComplete
        /// is set separately and is not computed from this against PlanAmount.
        /// </summary>
        public decimal? FinishedAmount { get; set; }

        //物料(Item)
        public double ItemId { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// 工艺参数类别
        /// </summary>
        public string TechParamCategory { get; set; }

        /// <summary>
        /// 指定规格型号
        /// </summary>
        public string SpecificationModel { get; set; }

        /// <summary>
        /// 转移批量
        /// </summary>
        public int TransferBatch { get; set; }
        /// <summary>
        /// 放量比
        /// </summary>
        public int BatchRatio { get; set; }

        /// <summary>
        /// 运输周期(秒数)
        /// </summary>
        public int TransportTime { get; set; }

        /// <summary>
        /// Null when the task has no resource group. ResourceId above is never null but reads 0
        /// when unset.
        /// </summary>
        public double? ResourceGroupId { get; set; }

        /// <summary>
        /// The process tech item fields are kept apart from ItemId, ItemCode and ItemName above, so
        /// they can name a different item.
        /// </summary>
        public double? ProcessTechItemId { get; set; }

        public string ProcessTechItemCode { get; set; }
        public string ProcessTechItemName { get; set; }

        /// <summary>
        /// Kept apart from SpecificationModel and ComSpecificationModel, and none is copied from
        /// another here.
        /// </summary>
        public string PtSpecificationModel { get; set; }

        /// <summary>
        /// Plain double, so 0 stands for unset, whereas ProcessTechItemId above uses null.
        /// </summary>
        public double ProcessTechId { get; set; }
        public string ProcessTechCode { get; set; }
        public string ProcessTechName { get; set; }
        /// <summary>
        /// Nullable here but a plain double on ProductPlanViewModel. Copying from this class into
        /// that one needs a null check, while the other way always yields a value.
        /// </summary>
        public double? TopOrderId { get; set; }

        /// <summary>
        /// 组合中首ID
        /// </summary>
        public bool IsStartNode { get; set; }

        /// <summary>
        /// 组合中末ID
        /// </summary>
        public bool IsEndNode { get; set; }


        public string MergeOrderAttr { get; set; }

        /// <summary>
        /// 工艺流程ID
        /// </summary>
        public double ProcessTechRouteId { get; set; }
        /// <summary>
        /// 加工类型ID
        /// </summary>
        public double ProcessTechTypeId { get; set; }

        /// <summary>
        /// 算法
        /// </summary>
        public AlgorithmMarking AlgorithmMarking { get; set; }
        /// <summary>
        /// 领料日期
        /// </summary>
        public DateTime? RawMaterialDate { get; set; }

        /// <summary>
        /// 同时件要求完成日期
        /// </summary>
        public DateTime? CruxCompleteDate { get; set; }
        /// <summary>
        /// 插单标识
        /// </summary>
        public string InsertProperties { get; set; }
        /// <summary>
        /// 模具ID
        /// </summary>
        public double? ModelId { get; set; }
    }
}
