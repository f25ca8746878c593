/*
 * Serializable snapshot of one sub-resource assignment. The constructor copies its id, task id,
 * sub-resource ids and OperateType from a ProductionTaskSubRes, and ProductionTaskInfo creates one
 * per entry of a task's SubResList.
 */
using System;

namespace CYVIVO.APS.Common.Schedulings
{
    [Serializable]
    /// <summary>
    /// 排产任务附属资源
    /// </summary>
    public class ProductionTaskSubResInfo
    {
        /// <summary>
        /// Only five values are copied, and unlike BaseTaskSubRes this snapshot has no State. A
        /// null argument throws a NullReferenceException.
        /// </summary>
        public ProductionTaskSubResInfo(ProductionTaskSubRes subRes)
        {
            this.ID = subRes.ID;
            this.TaskPlanID = subRes.TaskPlanID;
            this.SubResId = subRes.SubResId;
            this.SubResBarId = subRes.SubResBarId;
            this.OperateType = subRes.OperateType;
        }
        #region mProp
        /// <summary>
        /// 排产任务附属资源Id
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 任务Id
        /// </summary>
        public string TaskPlanID { get; set; }

        /// <summary>
        /// 附属资源Id
        /// </summary>
        public double SubResId { get; set; }

        /// <summary>
        /// 附属资源明细Id
        /// </summary>
        public double SubResBarId { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public DBOperateType OperateType { get; set; }
        #endregion
    }
}
