/*
 * Captures a production task's placement at one moment: resource, times, status, mould and
 * sub-resource settings, operate type and its sub-resource entries. SetDataFromTask fills the
 * fields it assigns from the task, and subclasses can override it to capture more.
 */
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Simulations
{
    public class TaskInitSnapshotValue
    {
        public string ID { get; set; }
        public bool IsAlter { get; set; }
        public double ResourceID { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public TaskPlanStatus Status { get; set; }
        public double MouldId { get; set; }
        public double MouldBarId { get; set; }
        public double SubResStrategysId { get; set; }
        public string ResourceCode { get; set; }
        public string ResourceName { get; set; }
        public string MouldBarCode { get; set; }
        public string MouldCode { get; set; }
        public string MouldName { get; set; }
        public double SubResourceStr { get; set; }
        public DBOperateType OperateType { get; set; }

        /// <summary>
        /// Starts as an empty list, so SetDataFromTask can clear and fill it without a null check.
        /// </summary>
        public List<ProductionTaskSubRes> SubResList { get; set; } = new List<ProductionTaskSubRes>();

        public virtual void SetDataFromTask(ProductionTask task)
        {
            ID = task.ID;
            ResourceID = task.ResourceID;
            StartTime = task.StartTime;
            EndTime = task.EndTime;
            Status = task.Status;
            MouldId = task.MouldId;
            MouldBarId = task.MouldBarId;
            SubResStrategysId = task.SubResStrategysId;
            ResourceCode = task.ResourceCode;
            ResourceName = task.ResourceName;
            MouldBarCode = task.MouldBarCode;
            MouldCode = task.MouldCode;
            MouldName = task.MouldName;
            OperateType = task.OperateType;
            IsAlter = task.IsAlert;
            // Clearing first keeps repeated calls from piling up entries. Each sub-resource is
            // copied into a new ProductionTaskSubRes through Copy, so this list holds no object
            // that is also in task.SubResList.
            SubResList.Clear();
            foreach (ProductionTaskSubRes sub in task.SubResList)
            {
                ProductionTaskSubRes newSub = new ProductionTaskSubRes();
                newSub.Copy(sub);
                SubResList.Add(newSub);
            }
        }
    }
}
