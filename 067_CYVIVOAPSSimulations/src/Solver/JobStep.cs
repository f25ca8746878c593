using System;
using System.Collections.Generic;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations.Solver
{
    /// <summary>
    /// 工序步骤(排产过程的中间对象，后排产结果转换成JobResult)
    /// </summary>
    [Serializable]
   public class JobStep
    {
        /// <summary>
        /// 步骤ID（工序步骤是从小到大）
        /// </summary>
       public int StepId{get;set;}
        /// <summary>
        /// 任务ID（包含销售订单信息）
        /// </summary>
       public string TaskId { get; set; }

        /// <summary>
        /// 生产计划ID
        /// </summary>
        public string PlanNo { get; set; }
       /// <summary>
       ///排产资源ID
       /// </summary>
       public double ResourceId { get; set; }

       /// <summary>
       /// 开始时间
       /// </summary>
      public DateTime StartTime{get;set;}

       /// <summary>
       /// 完成时间
       /// </summary>
     public DateTime EndTime{get;set;}
       /// <summary>
       /// 是否锁定
       /// </summary>
       public bool IsLocked{get;set;}
     /// <summary>
     /// 是否倒排
     /// </summary>
    public bool IsReverse{get;set;}
    /// <summary>
    /// 生产任务明细index
    /// </summary>
    public int ProjectDetailIndex{get;set;}
    /// <summary>
    /// 操作行于
    /// </summary>
    public DBOperateType OperateType { get; set; }
         /// <summary>
        /// 模具ID 
        /// </summary>
        public double MouldBarId { get; set; }
    /// <summary>
    /// 模具条码
    /// </summary>
    public string MouldBarCode { get; set; }
    /// <summary>
    /// 实际应该使用的后序策略ID
    /// </summary>
    public double SubResStrategyId { get; set; }
         /// <summary>
        /// 每个工序需要后码的个数
        /// </summary>
        public List<JobSubRes> SubResList { get; set; }
         /// <summary>
         /// 工序是否变更
         /// </summary>
         public bool Changed { get; set; }
        /// <summary>
        /// 是否属于重排范围
        /// </summary>
     public bool ReScheduling { get; set; }
     /// <summary>
     /// 切换产出方向
     /// </summary>
     public bool IsSwitchDirection { get; set; }
     /// <summary>
     /// Holds the task ID of a cancelled plan this step refers to; it is empty when not set.
     /// </summary>
     public string CancelPlanTaskId { get; set; }

     public JobStep()
     {
     }
   
    }
   /// <summary>
   /// Raw material reference used in a step's SubResList.
   /// </summary>
   [Serializable]
    public class JobSubRes
    {
        /// <summary>
        /// 原材料ID
        /// </summary>
        public double SubResId { get; set; }

        /// <summary>
        /// 原材料条码ID
        /// </summary>
        public double SubResBarId { get; set; }

        /// <summary>
        /// 原材料条码
        /// </summary>
        public string SubResBarCode { get; set; }
    }
   
}
