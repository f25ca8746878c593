/*
 * Maps the arrange-loading view model onto a read-only joined query instead of a single table.
 * ConfigMeta builds a factory for a query that starts from plan tasks and walks out to their
 * resource, resource group, task details, process tech order, product order line, item, process
 * tech and top order. It then registers that query as the entity's view and maps every property
 * onto it. The view's column names are the anonymous-type member names in the select.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Dynamic;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Common;
using CYVIVO.MetaModel;
using CYVIVO.Util;
using CYVIVO.APS.AdvancePlan;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// Holds only metadata setup, and all of it happens in ConfigMeta.
    /// </summary>
    internal class APArrangeLoadingViewModelEntityConfig : EntityConfig<APArrangeLoadingViewModel>
    {
        protected override void ConfigMeta()
        {
            // Inner joins drop any plan task that lacks a matching resource, detail, process tech
            // order, order line or process tech. The left joins to the resource group, item and
            // top order keep the row, but Resource_Group_Id, Process_Model_Id and Top_Order_Code
            // may then be empty. A task with two detail rows, or a resource in two groups, gives
            // more than one row with the same Id. The select's lambda parameters follow its
            // type-argument order, not the join aliases, so pt8 is the ResourceGroupDetail joined
            // as "rg". Likewise pt4 is the order line and pt7 is the top ProductOrder.
            Func<IQuery> query = () => DB.Query<CYVIVO.APS.Scheduling.PlanTasks.PlanTask>("pt1")
				.Join<CYVIVO.Resources.WipResources.WipResource>("wp1", (m, n) => m.ResourceId == n.Id)
                        .LeftJoin<CYVIVO.APS.Common.ResourceGroups.ResourceGroupDetail>("rg", (r1, r2) => r1.ResourceId == r2.WipResourceId)
                        .Join<CYVIVO.APS.Scheduling.PlanTasks.PlanTaskDetail>("pt2", (a, b) => a.Id == b.PlanTaskId)
                        .Join<CYVIVO.APS.Scheduling.PlanTasks.PlanTaskDetail, CYVIVO.APS.ProcessTechOrders.ProcessTechOrder>("pt3", (c, d) => c.ProcessTechTaskId == d.Id)
                        .Join<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder, CYVIVO.APS.ProductionOrders.ProductOrderItemViewModel>("pt4", (e, f) => e.ProductOrderId == f.Id)
                        .LeftJoin<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder, CYVIVO.Items.Item>("pt5", (g, h) => g.ProcessTechItemId == h.Id)
                        .Join<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder, CYVIVO.Resources.ProcessTechs.ProcessTech>("pt6", (x, y) => x.ProcessTechId == y.Id)
                        .LeftJoin<CYVIVO.APS.ProductionOrders.ProductOrderItemViewModel, CYVIVO.APS.ProductionOrders.ProductOrder>("pt7", (m, n) => m.TopOrderId == n.Id)
                        .Select<CYVIVO.Resources.WipResources.WipResource,
                            CYVIVO.APS.Scheduling.PlanTasks.PlanTaskDetail,
                            CYVIVO.APS.ProcessTechOrders.ProcessTechOrder,
                            CYVIVO.APS.ProductionOrders.ProductOrderItemViewModel,
                            CYVIVO.Items.Item,
                            CYVIVO.Resources.ProcessTechs.ProcessTech,
                            CYVIVO.APS.ProductionOrders.ProductOrder,
                            CYVIVO.APS.Common.ResourceGroups.ResourceGroupDetail>((pt1, wp1, pt2, pt3, pt4, pt5, pt6, pt7, pt8) => new
            {
                Id = pt1.Id,
                Product_Order_Id = pt4.Id,
                Product_Order_Code = pt4.Code,
                Sale_No = pt4.SaleNo,
                Item_Id = pt4.ItemId,
                Model_Id = pt4.ModelId,
                Customer_Id = pt4.CustomerId,
                Qty = pt4.Qty,
                Order_State = pt4.OrderState,
                Suggest_Start = pt4.SuggestStart,
                Suggest_End = pt4.SuggestEnd,
                Raw_Material_Date = pt4.RawMaterialDate,
                Require_Delivery = pt4.RequireDelivery,
                Promise_Delivery = pt4.PromiseDelivery,
                Priority = pt4.Priority,
                Assign_Basis = pt4.AssignBasis,
                Top_Order_Id = pt4.TopOrderId,
                Review_Status = pt4.ReviewStatus,
                Order_Type = pt4.OrderType,
                Real_Status = pt4.RealStatus,
                Top_Order_Code = pt7.Code,
                Is_Locked = pt4.IsLocked,
                Arrival_Date = pt4.ArrivalDate,
                Appoint_Factory_Id = pt4.AppointFactoryId,
                Order_Group = pt4.OrderGroup,
                Process_Tech_Order_Id = pt3.Id,
                Process_Item_Id = pt3.ProcessTechItemId,
                Process_Model_Id = pt5.ModelId,
                Process_Tech_Type_Id = pt6.ProcessTechTypeId,
                Process_Tech_Id = pt3.ProcessTechId,
                Process_Tech_Order_Code = pt3.Code,
                Process_Qty = pt3.Qty,
                Node_Number = pt3.NodeNumber,
                Process_Order_State = pt3.OrderState,
                Process_Suggest_Start = pt3.SuggestStart,
                Process_Suggest_End = pt3.SuggestEnd,
                Process_Raw_Material_Date = pt3.RawMaterialDate,
                Crux_Complete_Date = pt3.CruxCompleteDate,
                Next_Process_Tech_Order_Id = pt3.NextProcessTechOrderId,
                Product_Relation = pt3.ProductRelation,
                Interval_Days = pt3.IntervalDays,
                Is_Bottleneck = pt6.IsBottleneck,
                Start_Time = pt1.StartTime,
                End_Time = pt1.EndTime,
                Res_Id = pt1.ResourceId,
                Factory_Id = wp1.FactoryId,
                Resource_Group_Id = pt8.ResourceGroupId,
                Amount = pt2.PlanAmount,
                SAM = pt2.SAM
            }).ToQuery();
            // The query is passed to MapView as a Func, so it is built only when that delegate is
            // invoked.
            MetaExtension.MapAllProperties(Meta.MapView(query));
            Meta.IsTreeEntity = false;
        }
    }
}
