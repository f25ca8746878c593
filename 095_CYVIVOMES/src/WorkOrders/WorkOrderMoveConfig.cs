/*
 * Configures a read view of work orders and hooks work order saves to keep related data in step.
 * The view config builds a query that projects selected work order fields and maps every property
 * of the move entity onto it. The submitting handler runs before a write: on create it may rebuild
 * the product routing or push a changed planned quantity, and on delete it cancels the order
 * through the product order interface, throwing if that reports failures. The submitted handler
 * runs after the write: it saves the attached WIP batch, adjusts the routing version reference
 * count and publishes a work order message.
 */
namespace CYVIVO.MES.WorkOrders
{
    using CYVIVO.Core.DispatchTasks;
    using CYVIVO.Core.WorkOrders;
    using CYVIVO.DataAuth;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Query;
    using CYVIVO.Domain.Validation;
    using CYVIVO.EventMessages.APS.ProductOrders;
    using CYVIVO.EventMessages.MES.WorkOrders.Models;
    using CYVIVO.MES.ProductionSchedulings;
    using CYVIVO.MetaModel;
    using CYVIVO.Services;
    using CYVIVO.Tech.Routings;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    class WorkOrderMoveConfig : EntityConfig<WorkOrderMove>
    {
        protected override void ConfigMeta()
        {
            // Deferred query, so the projection is built only when the view is read; the anonymous
            // member names are the names the mapped properties bind to.
            Func<IQuery> func = () =>
            {
                return
                     DB.Query<WorkOrder>().Select(a => new
                     {
                         Id = a.Id,
                         No = a.No,
                         Plan_Qty = a.PlanQty,
                         Printed_Qty = a.PrintedQty,
                         Product_Id = a.ProductId,
                         Is_Pause = a.IsPause,
                         Online_Qty = a.OnlineQty,
                         Scrap_Qty = a.ScrapQty,
                         State = a.State,
                         WORK_ORDER_TYPE = a.Type,
                         Process_Tech_Order_Code = a.ProcessTechOrderCode,
                         Before_Tech_Order_Code = a.BeforeTechOrderCode,
                         Production_Order_Code = a.ProductionOrderCode,
                         IS_PANEL_WORK_ORDER = a.IsPanelWorkOrder,
                         PANEL_WORK_ORDER_ID =a.PanelWorkOrderId,
                         Panel_Qty = a.PanelQty,
                         Work_Shop_Id = a.WorkShopId,
                     }).ToQuery();
            };
                
            
            var workOrderMove = this.Meta.MapView((func));
            // Maps every property of the entity onto the projected view query.
            workOrderMove.MapAllProperties();
        }
    }

    [DisplayName("工单提交前事件")]
    [Description("工艺路线版本切换，已上线条码生成产品工艺路线")]
    public class WorkOrderOnSubmitting : OnSubmitting<WorkOrder>
    {
        protected override void Invoke(WorkOrder entity, EntitySubmittingEventArgs e)
        {
            // Skipped when the current identity name contains the literal shown, so those accounts
            // bypass both the create and delete branches.
            if (e.Action == SubmitAction.Create && !(AppRuntime.Identity.Name.Contains("接口用户")))
            {
                var workorder = RF.GetById<WorkOrder>(entity.Id);
                // 新建时提交前事件在写入之前运行，还没有存下的副本：无可比较
                if (workorder == null) return;
                using (DataAuths.LoadAll())
                {
                    // A changed routing version rebuilds the product routing, passing the saved
                    // order's layout; a null Layout passes null.
                    if (workorder.VersionId != entity.VersionId)
                    {
                        //生成工单工艺操作
                        AppRuntime.Service.Resolve<WorkOrderController>()
                            .CreateProductRouting(entity.Id, workorder.Layout?.Layout);
                    }
                }

                // Runs only when the state is neither RELEASE nor NOSTART and the planned quantity
                // differs from the stored value.
                if (entity.State != WorkOrderState.RELEASE &&
                    entity.State != WorkOrderState.RELEASE &&
                    entity.State != WorkOrderState.NOSTART && entity.PlanQty != workorder.PlanQty)
                {
                    // Dates go out as text in yyyy-MM-dd form.
                    AppRuntime.Service.Resolve<IInterfaseProductOrder>().UpdateOrderQty(entity.No, entity.PlanQty,
                        entity.PlanBeginDate.ToString("yyyy-MM-dd"), entity.PlanEndDate.ToString("yyyy-MM-dd"));
                }



            }
            else if (e.Action == SubmitAction.Delete && !(AppRuntime.Identity.Name.Contains("接口用户")))
            {
                var response = AppRuntime.Service.Resolve<IInterfaseProductOrder>()
                    .DelProduceOrder(new List<string>()
                    {
                        entity.No
                    });

                // A null response lets the delete proceed; any nonzero FAILNUM throws, which
                // aborts the delete and reports each detail message joined by commas.
                if (response != null && response.FAILNUM != 0)
                {
                    throw new ValidationException("工单删除失败，原因：{0}".L10nFormat(string.Join(",",
                        response.DETAILS.Select(t => t.MSG))));
                }
        
            }
        }
    }

    public class WorkOrderOnSubmmited : OnSubmitted<WorkOrder>
    {
        protected override void Invoke(WorkOrder entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Update)
            {
                UpdateWorkOrderBatch(entity);
            }
            else if (e.Action == SubmitAction.Create)
            {
                // Each created order adds 1 to its routing version's reference count, matched by
                // the -1 on delete.
                if (entity.VersionId.HasValue)
                {
                    AppRuntime.Service.Resolve<RoutingController>()
                        .UpdateVersionRefTimes(entity.VersionId.Value, 1);
                }
                // Orders flagged this way stop here, skipping the batch save, the scheduling
                // update and the published message.
                if(entity.IsNotTriggerSumbit)
                {
                    return;
                }

                UpdateWorkOrderBatch(entity);

                // The positive check keeps the division below from running on a zero plan; a ratio
                // of 0.25 rounds and formats as "25%".
                if (entity.PlanQty>0)
                {
                    DB.Update<SchedulingBase>().Set(p => p.ReportingQty, entity.FinishQty)
                        .Set(p => p.RemainingQty, (entity.PlanQty - entity.FinishQty))
                        .Set(p => p.Production, p =>
                            Math.Round(entity.FinishQty / entity.PlanQty, 2).ToString("0.##%"))
                        .Where(p => p.WorkOrderId == entity.Id).Execute();
                }
            }

            // Reached on update, delete and create unless the create returned early.
            AppRuntime.EventBus.Publish<WorkOrderInfo>(new WorkOrderInfo()
            {
                WorkOrderId = entity.Id,
                WorkOrderNo = entity.No,
                MsgType = "1"
            });

            if (e.Action == SubmitAction.Delete)
            {
                if (entity.VersionId.HasValue)
                {
                    AppRuntime.Service.Resolve<RoutingController>()
                        .UpdateVersionRefTimes(entity.VersionId.Value, -1);
                }

            }

        }

        private void UpdateWorkOrderBatch(WorkOrder entity)
        {
            var woWipBatch = entity.GetAttacWoWipBatch();
            // Orders with no attached batch save nothing here.
            if (woWipBatch != null)
            {
                // An unchanged batch takes the order's status, so the save applies the same kind
                // of change as the order's.
                if (woWipBatch.PersistenceStatus == PersistenceStatus.Unchanged)
                    woWipBatch.PersistenceStatus = entity.PersistenceStatus;
                // Set before saving so the batch points at the order's id.
                woWipBatch.WorkOrderId = entity.Id;
                RepositoryFactory.Save(woWipBatch);
            }
        }
    }
}
