/*
 * Serializable snapshot of a scheduled production task. The constructor copies the task's
 * resource, time, mould, sub-resource and status values from a ProductionTask, and wraps each
 * detail and sub-resource in ProductionTaskDetailInfo and ProductionTaskSubResInfo. Details marked
 * Delete stay in Details but are hidden by ActiveDetails, which ItemsIds uses to list the item ids
 * the task still uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Common.Schedulings
{
    [Serializable]
    /// <summary>
    /// 排产任务
    /// </summary>
    public class ProductionTaskInfo
    {
        /// <summary>
        /// task, task.Details and task.SubResList are read without null checks, so a null one
        /// throws a NullReferenceException.
        /// </summary>
        public ProductionTaskInfo(ProductionTask task)
        {
            this.ID = task.ID;
            this.Code = task.Code;
            this.ResourceID = task.ResourceID;
            // Times and Duration are copied as they are; Duration is not recomputed from StartTime
            // and EndTime.
            this.StartTime = task.StartTime;
            this.ProductionStartTime = task.ProductionStartTime;
            this.ProductionEndTime = task.ProductionEndTime;
            this.EndTime = task.EndTime;
            this.Duration = task.Duration;
            this.PlanNo = task.PlanNo;
            this.MouldId = task.MouldId;
            this.MouldBarId = task.MouldBarId;
            this.MouldMainItemId = task.MouldMainItemId;
            // SubResStrategysId is a single id taken from the task, separate from the per-resource
            // entries in SubResList.
            this.SubResStrategysId = task.SubResStrategysId;
            this.IsSameMode = task.IsSameMode;
            this.IsCombination = task.IsCombination;
            this.OperateType = task.OperateType;
            this.Status = task.Status;
            this.IsLocked = task.IsLocked;
            this.Description = task.Description;
            this.IsProgressComplete = task.IsProgressComplete;
            this.IsAlert = task.IsAlert;
            this.FrontSetTimeValue = task.FrontSetTimeValue;
            this.BehindSetTimeValue = task.BehindSetTimeValue;

            // New lists are created here, so adding to or removing from them does not change the
            // source task's collections.
            this.Details = new List<ProductionTaskDetailInfo>();
            this.SubResList = new List<ProductionTaskSubResInfo>();
            foreach (var detail in task.Details)
            {
                // Deleted details are copied too, together with their OperateType, so filtering
                // happens later through ActiveDetails.
                ProductionTaskDetailInfo taskDetailInfo = new ProductionTaskDetailInfo(detail);
                this.Details.Add(taskDetailInfo);
            }
            foreach (var subRes in task.SubResList)
            {
                // Sub-resources are copied whatever their OperateType, and no active-only view
                // exists for them.
                ProductionTaskSubResInfo taskSubResInfo = new ProductionTaskSubResInfo(subRes);
                this.SubResList.Add(taskSubResInfo);
            }
        }
        #region mProp
        /// <summary>
        /// 排产任务Id
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 资源Id
        /// </summary>
        public double ResourceID { get; protected set; }

        /// <summary>
        /// 开始准备时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 实际开始加工时间
        /// </summary>
        public DateTime ProductionStartTime { get; protected set; }

        /// <summary>
        /// 作业完成时间
        /// </summary>
        public DateTime ProductionEndTime { get; set; }

        /// <summary>
        /// 结束时间，包括结束作业时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 持续时间
        /// </summary>
        public double Duration { get; set; }

        /// <summary>
        /// 计划手动编号 
        /// </summary>
        public string PlanNo { get; set; }

        /// <summary>
        /// 模具Id
        /// </summary>
        public double MouldId { get; set; }

        /// <summary>
        /// 模具明细Id
        /// 对应生产用的模具
        /// </summary>
        public double MouldBarId { get; set; }

        /// <summary>
        /// 模具明细Id
        /// 对应资源的安装主料的模具
        /// </summary>
        public double MouldMainItemId { get; set; }

        /// <summary>
        /// 附属资源Id
        /// </summary>
        public double SubResStrategysId { get; set; }

        /// <summary>
        /// 是否同型号
        /// </summary>
        public bool IsSameMode { get; set; }

        /// <summary>
        /// 是否合并生产
        /// </summary>
        public bool IsCombination { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public DBOperateType OperateType { get; set; }

        /// <summary>
        /// 任务状态
        /// </summary>
        public TaskPlanStatus Status { get; set; }

        /// <summary>
        /// 任务明细集合
        /// </summary>
        public List<ProductionTaskDetailInfo> Details { get; protected set; }

        /// <summary>
        /// 有效任务明细
        /// </summary>
        public IEnumerable<ProductionTaskDetailInfo> ActiveDetails => Details.Where(x => x.OperateType != DBOperateType.Delete);

        /// <summary>
        /// 附属资源集合
        /// </summary>
        public List<ProductionTaskSubResInfo> SubResList { get; set; }

        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 是否已经投产
        /// </summary>
        public bool IsProgressComplete { get; set; }

        /// <summary>
        /// 是否报警
        /// </summary>
        public bool IsAlert { get; set; }

        /// <summary>
        /// 前置调整时间值
        /// </summary>
        public double FrontSetTimeValue { get; set; }

        /// <summary>
        /// 后置调整时间值
        /// </summary>
        public double BehindSetTimeValue { get; set; }

        /// <summary>
        /// 该任务使用的物料Id列表
        /// </summary>
        public List<double> ItemsIds
        {
            get
            {
                // Built on each read: ActiveDetails is evaluated afresh, so the result follows
                // later changes to Details, and each caller gets its own new list.
                List<double> itemIds = new List<double>();
                // Example: active details with item ids 5, 7 and 5 give a list of 5 and 7. With no
                // active detail the list is empty, never null.
                if (ActiveDetails.Any()) itemIds = ActiveDetails.Select(x => x.ItemID).Distinct().ToList();
                return itemIds;
            }
        }

        #endregion
    }
}
