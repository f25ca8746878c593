/*
 * Defines the messages for releasing plan tasks as work orders, cancelling a release, modifying
 * released work orders, splitting tasks and writing back daily schedules. Each interface method
 * takes a list of input records and, except the daily write-back, returns a list of result
 * records. Results are keyed by PlanTaskId and DetailId, so callers can match them to the inputs.
 * Release data nests from task to Details to BomDetails to PropertyValues. Each list property
 * starts as an empty list, so a newly created object has no null collections.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Core.WorkOrders;

namespace CYVIVO.EventMessages.Release
{
    /// <summary>
    /// 计划任务下达接口：把排产计划下达为工单，取消下达，修改工单
    /// </summary>
    public interface IPlanTaskRelease
    {
        /// <summary>
        /// Takes one ReleasePlanData per plan task and returns ReleasePlanResult records, each
        /// carrying the PlanTaskId to match it back.
        /// </summary>
        IReadOnlyList<ReleasePlanResult> TaskRelease(IReadOnlyList<ReleasePlanData> releasePlanDatas);

        /// <summary>
        /// Returns the same result type as TaskRelease, so callers handle both outcomes the same
        /// way.
        /// </summary>
        IReadOnlyList<ReleasePlanResult> TaskCancelRelease(IReadOnlyList<CancelReleasePlanData> cancelReleasePlanDatas);

        /// <summary>
        /// Takes the same ModifyWoData list as ModifyWoRelease and returns the same result type.
        /// </summary>
        IReadOnlyList<ModifyWoResult> CheckModifyWoRelease(IReadOnlyList<ModifyWoData> modifyWoDatas);

        IReadOnlyList<ModifyWoResult> ModifyWoRelease(IReadOnlyList<ModifyWoData> modifyWoDatas);
    }

    /// <summary>
    /// 计划任务拆分接口
    /// </summary>
    public interface IPlanTaskSplit
    {
        /// <summary>
        /// SplitPlanDetail names only the detail and its process tech order code, without an
        /// amount.
        /// </summary>
        IReadOnlyList<SplitPlanResult> TaskSplit(IReadOnlyList<SplitPlanData> splitPlanDatas);

        /// <summary>
        /// Unlike TaskSplit, its details carry a PlanAmount for each split part.
        /// </summary>
        IReadOnlyList<SplitPlanResult> TaskSplited(IReadOnlyList<SplitedPlanData> splitedPlanDatas);
    }

    /// <summary>
    /// 计划任务日计划回写接口
    /// </summary>
    public interface IPlanTaskDailySchedule
    {
        /// <summary>
        /// Returns nothing, so this contract reports no per-record result.
        /// </summary>
        void UpdateDailyScheduleList(IReadOnlyList<DailySchedulePlanData> dailySchedulePlanDatas);
    }

    /// <summary>
    /// 下达的计划任务
    /// </summary>
    [Serializable]
    public class ReleasePlanData
    {
        public string PlanTaskId { get; set; }

        public string PlanNo { get; set; }

        public string CombinedOrderCode { get; set; }

        /// <summary>
        /// Kept apart from CombinedOrderCode; the two fields hold different codes.
        /// </summary>
        public string CombinedWorkCode { get; set; }

        /// <summary>
        /// 是否同模
        /// </summary>
        public bool IsSameMode { get; set; }

        public double? MouldId { get; set; }

        public double? MouldBarId { get; set; }

        /// <summary>
        /// Resource id as a double, where ModifyWoData uses a nullable ResourceId.
        /// </summary>
        public double WipResourceId { get; set; }

        public double WorkShopId { get; set; }

        /// <summary>
        /// Each entry is one process tech order of the task.
        /// </summary>
        public List<ReleasePlanDetail> Details { get; set; } = new List<ReleasePlanDetail>();
    }

    /// <summary>
    /// 下达的计划任务明细（一个制程工艺单）
    /// </summary>
    [Serializable]
    public class ReleasePlanDetail
    {
        public string DetailId { get; set; }

        public string ProcessTechOrderCode { get; set; }

        /// <summary>
        /// A single string, not a list, of the preceding process tech order codes.
        /// </summary>
        public string BeforeProcessTechOrderCodes { get; set; }

        public string ProductionOrderCode { get; set; }

        public string SaleOrderCode { get; set; }

        public string WorkOrder { get; set; }

        public WorkOrderType WorkOrderType { get; set; }

        public double ItemId { get; set; }

        public double? ProcessTechId { get; set; }

        public double? CustomerId { get; set; }

        public double? SupplierId { get; set; }

        /// <summary>
        /// A double, while BomDetail quantities are decimal.
        /// </summary>
        public double PlanAmount { get; set; }

        public DateTime PlanStartTime { get; set; }

        public DateTime PlanEndTime { get; set; }

        /// <summary>
        /// 是否主物料
        /// </summary>
        public bool IsMainItem { get; set; }

        /// <summary>
        /// 与主物料投入数量比例
        /// </summary>
        public double Proportion { get; set; }

        public bool IsOutsource { get; set; }

        public bool IsPanelWorkOrder { get; set; }

        public string PanelWorkOrderNo { get; set; }

        /// <summary>
        /// Used together with IsPanelWorkOrder and PanelWorkOrderNo.
        /// </summary>
        public int PanelQty { get; set; }

        /// <summary>
        /// Materials for this detail; starts empty, not null.
        /// </summary>
        public List<BomDetail> BomDetails { get; set; } = new List<BomDetail>();
    }

    /// <summary>
    /// 下达明细的用料
    /// </summary>
    [Serializable]
    public class BomDetail
    {
        public double ItemId { get; set; }

        public decimal SingleQty { get; set; }

        public decimal RequireQty { get; set; }

        /// <summary>
        /// Nullable, so having no rate is distinguishable from a zero rate.
        /// </summary>
        public decimal? AttritionRate { get; set; }

        public bool IsByBill { get; set; }

        public bool IsRecoilItem { get; set; }

        public bool IsVritualItem { get; set; }

        /// <summary>
        /// 主料（替代料所替代的主物料）
        /// </summary>
        public double? MainItemId { get; set; }

        public string Remark { get; set; }

        /// <summary>
        /// 物料属性值
        /// </summary>
        public List<PropertyValue> PropertyValues { get; set; } = new List<PropertyValue>();
    }

    /// <summary>
    /// 物料属性值
    /// </summary>
    [Serializable]
    public class PropertyValue
    {
        public double DefinitionId { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// 下达结果
    /// </summary>
    [Serializable]
    public class ReleasePlanResult
    {
        public string PlanTaskId { get; set; }

        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Per-detail outcomes, matched to inputs by DetailId and ProcessTechOrderCode.
        /// </summary>
        public List<ReleaseDetailResult> Details { get; set; } = new List<ReleaseDetailResult>();
    }

    /// <summary>
    /// 下达明细结果
    /// </summary>
    [Serializable]
    public class ReleaseDetailResult
    {
        public string DetailId { get; set; }

        public string ProcessTechOrderCode { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// The work order number for this detail.
        /// </summary>
        public string WorkOrder { get; set; }
    }

    /// <summary>
    /// 按组合订单分组的下达数据
    /// </summary>
    [Serializable]
    public class ReleasePlanDataGroup
    {
        public string CombinedOrderCode { get; set; }

        /// <summary>
        /// Holds order codes as a list, while CancelReleasePlanData keeps them in one joined
        /// string.
        /// </summary>
        public List<string> OrderCodes { get; set; } = new List<string>();

        public List<ReleasePlanData> PlanDatas { get; set; } = new List<ReleasePlanData>();
    }

    /// <summary>
    /// 取消下达的计划任务
    /// </summary>
    [Serializable]
    public class CancelReleasePlanData
    {
        public string PlanTaskId { get; set; }

        /// <summary>
        /// 订单编码（多个以分隔符连接）
        /// </summary>
        public string OrderCodes { get; set; }
    }

    /// <summary>
    /// 分组的取消下达数据
    /// </summary>
    [Serializable]
    public class CancelReleasePlanDataGroup
    {
        /// <summary>
        /// Order codes as a list for the whole group of cancel records.
        /// </summary>
        public List<string> OrderCodes { get; set; } = new List<string>();

        public List<CancelReleasePlanData> CancelReleasePlanDatas { get; set; } = new List<CancelReleasePlanData>();
    }

    /// <summary>
    /// 修改工单的数据
    /// </summary>
    [Serializable]
    public class ModifyWoData
    {
        public string TaskPlanID { get; set; }

        public string WorkOrder { get; set; }

        public double? ResourceId { get; set; }

        public DateTime PlanStartTime { get; set; }

        public DateTime PlanEndTime { get; set; }
    }

    /// <summary>
    /// 修改工单的结果
    /// </summary>
    [Serializable]
    public class ModifyWoResult
    {
        public string TaskPlanID { get; set; }

        public string WorkOrder { get; set; }

        /// <summary>
        /// A string here, not a bool as in ReleasePlanResult and SplitPlanResult.
        /// </summary>
        public string IsSuccess { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// 拆分的计划任务
    /// </summary>
    [Serializable]
    public class SplitPlanData
    {
        public string PlanTaskId { get; set; }

        public List<SplitPlanDetail> Details { get; set; } = new List<SplitPlanDetail>();
    }

    /// <summary>
    /// One detail of a task to split, identified by detail id and process tech order code.
    /// </summary>
    [Serializable]
    public class SplitPlanDetail
    {
        public string DetailId { get; set; }

        public string ProcessTechOrderCode { get; set; }
    }

    /// <summary>
    /// 已拆分的计划任务
    /// </summary>
    [Serializable]
    public class SplitedPlanData
    {
        public string PlanTaskId { get; set; }

        public List<SplitedPlanDetail> Details { get; set; } = new List<SplitedPlanDetail>();
    }

    /// <summary>
    /// One part of an already split task, with its own planned amount.
    /// </summary>
    [Serializable]
    public class SplitedPlanDetail
    {
        public string DetailId { get; set; }

        public string ProcessTechOrderCode { get; set; }

        /// <summary>
        /// A double, while SplitDetailResult reports its amounts as decimal.
        /// </summary>
        public double PlanAmount { get; set; }
    }

    /// <summary>
    /// 拆分结果
    /// </summary>
    [Serializable]
    public class SplitPlanResult
    {
        public string PlanTaskId { get; set; }

        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        public List<SplitDetailResult> Details { get; set; } = new List<SplitDetailResult>();
    }

    /// <summary>
    /// Per-detail split outcome, with the online and finished amounts.
    /// </summary>
    [Serializable]
    public class SplitDetailResult
    {
        public string DetailId { get; set; }

        public string ProcessTechOrderCode { get; set; }

        public string Message { get; set; }

        public decimal OnlineAmount { get; set; }

        public decimal FinishedAmount { get; set; }
    }

    /// <summary>
    /// 日计划回写数据
    /// </summary>
    [Serializable]
    public class DailySchedulePlanData
    {
        /// <summary>
        /// Identifies the record by plan task, detail and process tech order code.
        /// </summary>
        public string PlanTaskId { get; set; }

        public string DetailId { get; set; }

        public string ProcessTechOrderCode { get; set; }

        /// <summary>
        /// A double id, like WipResourceId in ReleasePlanData.
        /// </summary>
        public double WipResourceId { get; set; }

        public double ShiftId { get; set; }

        public DateTime FinishedDate { get; set; }

        public decimal FinishedAmount { get; set; }

        /// <summary>
        /// A decimal, like FinishedAmount.
        /// </summary>
        public decimal CostHour { get; set; }
    }
}
