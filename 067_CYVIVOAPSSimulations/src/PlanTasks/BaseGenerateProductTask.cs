/*
 * Base for turning unscheduled process-tech orders into production tasks. GenerateProductTask
 * returns ProductionTaskList as it stands, so any task must be added to that list, for example by
 * an override, before calling it. SetProductionTask stamps a new task with a fresh ID and default
 * flags and status. SetProductionTaskDetail copies an order's fields onto a task detail and works
 * out the last transfer batch. AnnotationSuccess and AnnotationError write the generation outcome
 * back onto the order itself.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.SubResources;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Common.ResourceGroups;
namespace CYVIVO.APS.Simulations.PlanTasks
{
    public class BaseGenerateProductTask
    {
        public Simulation Sim { get; set; }
        public List<SubResourceBar> SubResourceBarList { get; set; } // 子资源系数
        public List<MouldViewModel> MouldViewModelList { get; set; } // 生产中的模具列表
        public List<MouldResource> MouldResourceList { get; set; } // 生产中的模具列表
        public List<ResourceGroupDetail> ResGroupDetailList { get; set; } // 工序对应资源组列表
        /// <summary>
        /// Kept only as an ID source: each GeneratePlanTaskId call regenerates and reads this one
        /// instance's Id, so no new PlanTask is created per task.
        /// </summary>
        private PlanTask ptTemp { get; set; } = new PlanTask();
        private PlanTaskDetail ptdTemp { get; set; } = new PlanTaskDetail();
        protected List<ProductionTask> ProductionTaskList { get; set; } // 生产任务生成列表
        public BaseGenerateProductTask()
        {
            // Created here so the base GenerateProductTask returns an empty list rather than null
            // when nothing has been added.
            ProductionTaskList = new List<ProductionTask>();
        }
        /// <summary>
        /// 由未排制程工艺单生成生产任务；派生类按算法生成，基类返回已生成的任务列表
        /// </summary>
        public virtual List<ProductionTask> GenerateProductTask(List<UnProcessTechOrderViewModel> unPTOrderViewModelList)
        {
            return ProductionTaskList;
        }

        /// <summary>
        /// Status is reset to StatusCode10 and both combination flags are cleared, so a task must
        /// be set up here before any later step marks it as combined.
        /// </summary>
        protected virtual void SetProductionTask(ProductionTask task)
        {
            task.ID = GeneratePlanTaskId();
            task.IsSameMode = false;
            task.IsCombination = false;
            task.Status = TaskPlanStatus.StatusCode10;
        }
        protected virtual void SetProductionTaskDetail(ProductionTaskDetail detail, UnProcessTechOrderViewModel order)
        {
            detail.ProcessTechOrderID = order.Id;
            detail.NextProceTechOrderID = order.NextSchedulingOrderId;
            detail.ProductRelation = order.ProductRelation;
            // The unarranged quantity, not the full order quantity, becomes the plan amount and
            // drives the batch arithmetic below.
            detail.PlanAmount = Convert.ToDouble(order.UnArrageQty);
            // Delivery dates are copied only when present, so a missing date leaves whatever value
            // the detail already holds.
            if (order.RequireDelivery.HasValue)
            {
                detail.RequireDelivery = order.RequireDelivery.Value;
            }
            if (order.PromiseDelivery.HasValue)
            {
                detail.PromiseDelivery = order.PromiseDelivery.Value;
            }
            detail.ProductOrderID = order.ProductOrderId;
            detail.ProductOrderCode = order.ProductOrderCode;
            detail.SaleNo = order.SaleNo;
            detail.Priority = order.Priority;
            detail.CustomerId = order.CustomerId;
            // A missing factory becomes -1, while the nullable IDs below fall back to their type's
            // default value.
            detail.FactoryID = order.FactoryId.GetValueOrDefault(-1);
            detail.OrderType = order.OrderType;
            detail.ProcessTechOrderCode = order.Code;
            detail.ProcessTechItemId = order.ProcessTechItemId.GetValueOrDefault();
            detail.ProcessTechItemCode = order.ProcessTechItemCode;
            detail.ProcessTechItemName = order.ProcessTechItemName;
            detail.PTSpecificationModel = order.PtSpecificationModel;
            detail.ItemID = order.ItemId;
            detail.CombinedItemId = order.CombinedItemId.GetValueOrDefault(); ;
            detail.ComSpecificationModel = order.ComSpecificationModel;
            detail.ItemCode = order.ItemCode;
            detail.ItemName = order.ItemName;
            detail.ItemExtPropName = order.ItemExtPropName;
            detail.TechParamCategory = order.TechParamCategory;
            detail.PoSpecificationModel = order.SpecificationModel;
            detail.TransferBatch = order.TransferBatch;
            detail.TransportTime = order.TransportTime;
            detail.ProcessTechTypeId = order.ProcessTechTypeId;
            detail.AlgorithmMarking = order.AlgorithmMarking;
            detail.ProcessTechID = order.ProcessTechId;
            detail.ProcessTechCode = order.ProcessTechCode;
            detail.ProcessTechName = order.ProcessTechName;
            detail.TopOrderId = order.TopOrderId;
            detail.IsStartNode = order.IsStartNode;
            detail.IsEndNode = order.IsEndNode;
            detail.MergeOrderAttr = order.MergeOrderAttr;
            detail.ProcessTechRouteId = order.ProcessTechRouteId;
            detail.RawMaterialDate = order.RawMaterialDate;
            detail.CruxCompleteDate = order.CruxCompleteDate;
            detail.ResourceGroupId = order.ResourceGroupId.GetValueOrDefault();
            detail.InsertProperties = string.Empty;
            detail.OrderQty = order.Qty;
            detail.BatchRatio = order.BatchRatio;
            detail.WorkOrderType = WorkOrderType.TwoRecords;
            //配盘数调整
            if (detail.TransferBatch > 0)
            {
                // x counts the full transfer batches and y is the leftover, rounded up; with
                // PlanAmount 250.5 and TransferBatch 100, x is 2 and y is ceil(50.5) = 51.
                int x = (int)Math.Floor(detail.PlanAmount / detail.TransferBatch);
                int y = (int)Convert.ToInt32(Math.Ceiling(detail.PlanAmount - (detail.TransferBatch * x)));
                //调整主任务配盘数
                if (x == 0)
                {
                    detail.EndTransferBatch = 0;
                }
                else if (y == 0)
                {
                    detail.EndTransferBatch = detail.TransferBatch / detail.BatchRatio;
                }
                else
                {
                    detail.EndTransferBatch = (int)y / detail.BatchRatio;
                }
            }
        }

        /// <summary>
        /// Success also clears any earlier message, so an order retried after a failure shows no
        /// stale error.
        /// </summary>
        protected virtual void AnnotationSuccess(UnProcessTechOrderViewModel order)
        {
            order.GenerateStatus = GenerateStatus.Success;
            order.GenerateMessage = string.Empty;
        }

        protected virtual void AnnotationError(UnProcessTechOrderViewModel order, string message)
        {
            order.GenerateStatus = GenerateStatus.Fail;
            order.GenerateMessage = message;
        }

        protected virtual string GeneratePlanTaskId()
        {
            ptTemp.GenerateId();
            return ptTemp.Id;
        }
        /// <summary>
        /// Works like GeneratePlanTaskId but draws from the shared detail instance.
        /// </summary>
        protected virtual string GeneratePlanTaskDetailId()
        {
            ptdTemp.GenerateId();
            return ptdTemp.Id;
        }
    }
}
