/*
 * Serializable snapshot of one production task detail. The constructor copies its plan quantities,
 * timing, work-order and item values from a ProductionTaskDetail into plain settable properties.
 * ProductionTaskInfo builds one of these per detail, and its ActiveDetails and ItemsIds read
 * OperateType and ItemID from them.
 */
using CYVIVO.Core.WorkOrders;
using System;

namespace CYVIVO.APS.Common.Schedulings
{
    [Serializable]
    /// <summary>
    /// 排产任务
    /// </summary>
    public class ProductionTaskDetailInfo
    {
        /// <summary>
        /// The detail is read without a null check, so a null argument throws a
        /// NullReferenceException. Values are copied field by field and no reference to the source
        /// detail is kept.
        /// </summary>
        public ProductionTaskDetailInfo(ProductionTaskDetail detail)
        {
            this.ID = detail.ID;
            this.TaskPlanID = detail.TaskPlanID;
            this.ProcessTechOrderID = detail.ProcessTechOrderID;
            // Quantities are copied unchanged; nothing is recomputed from StdPlanAmount,
            // PlanAmount, OrderQty or UnitQTY.
            this.StdPlanAmount = detail.StdPlanAmount;
            this.PlanAmount = detail.PlanAmount;
            this.OrderQty = detail.OrderQty;
            this.SAM = detail.SAM;
            this.Eff = detail.Eff;
            this.UnitQTY = detail.UnitQTY;
            this.IsMainItem = detail.IsMainItem;
            this.PlanRawMaterialDate = detail.PlanRawMaterialDate;
            // OperateType decides whether ProductionTaskInfo.ActiveDetails includes this detail;
            // Delete excludes it.
            this.OperateType = detail.OperateType;
            this.WorkOrder = detail.WorkOrder;
            this.CombinedWrokCode = detail.CombinedWrokCode;
            this.CriticalEventFlowId = detail.CriticalEventFlowId;
            this.ReleaseStartTime = detail.ReleaseStartTime;
            this.ReleaseEndTime = detail.ReleaseEndTime;
            this.WorkOrderType = detail.WorkOrderType;
            // ItemID holds one item id per detail; the task-level list is built by
            // ProductionTaskInfo.ItemsIds.
            this.ItemID = detail.ItemID;
        }
        #region mProp

        /// <summary>
        /// 生产任务明细Id
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 送排任务Id
        /// </summary>
        public string TaskPlanID { get; set; }

        /// <summary>
        /// 工艺路线Id
        /// </summary>
        public double ProcessTechOrderID { get; set; }

        /// <summary>
        /// 标准计划量
        /// </summary>
        public double StdPlanAmount { get; set; }

        /// <summary>
        /// 计划量
        /// </summary>
        public double PlanAmount { get; set; }

        /// <summary>
        /// 批量
        /// </summary>
        public decimal OrderQty { get; set; }

        /// <summary>
        /// 标准时间
        /// </summary>
        public double SAM { get; set; }

        /// <summary>
        /// 效率
        /// </summary>
        public double Eff { get; set; }

        /// <summary>
        /// 每一产品累积需要的良品数
        /// </summary>
        public double UnitQTY { get; set; }

        /// <summary>
        /// 是否是主料
        /// </summary>
        public bool IsMainItem { get; set; }

        /// <summary>
        /// 计划原料日期
        /// </summary>
        public DateTime? PlanRawMaterialDate { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public DBOperateType OperateType { get; set; }

        /// <summary>
        /// 任务明细产生的工单，手工录入的任务明细其值为空
        /// </summary>
        public string WorkOrder { get; set; }

        /// <summary>
        /// 合并工单编码
        /// </summary>
        public string CombinedWrokCode { get; set; }

        /// <summary>
        /// 格子图关键步骤优化Id
        /// </summary>
        public double? CriticalEventFlowId { get; set; }

        /// <summary>
        /// 投产时间
        /// </summary>
        public DateTime? ReleaseStartTime { get; set; }

        /// <summary>
        /// 完工时间
        /// </summary>
        public DateTime? ReleaseEndTime { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>
        public WorkOrderType? WorkOrderType { get; set; }

        /// <summary>
        /// 该任务明细包含的物料Id列表
        /// 使用预嵌入资源后，允许一个任务中结存多个物料Id
        /// </summary>
        public double ItemID { get; set; }
        #endregion
    }
}
