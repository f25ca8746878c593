/*
 * After a delivery plan is saved or removed, pushes the plan's delivery date to the material
 * preparation notes of the work orders built for the same sales order line. The plan is wrapped in
 * a list, grouped by (sales order code, line number), and matched to work orders queried from the
 * database. The result goes to ILawnProdNote.UpdateNoteDeliveryDate as one (work order id, date)
 * pair per work order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.LawnProdNotes;
using CYVIVO.EventMessages.MES.LawnProdNotes.Models;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment.DeliveryPlans
{
    public class DeliveryPlanSubmitted : OnSubmitted<DeliveryPlan>
    {
        protected override void Invoke(DeliveryPlan entity, EntitySubmittedEventArgs e)
        {
            // Only Persistent and PersistentRemove submissions trigger the update; all other
            // submit actions are ignored.
            if (e.Action == SubmitAction.Persistent || e.Action == SubmitAction.PersistentRemove)
            {
                EntityList<DeliveryPlan> deliveryPlans = new EntityList<DeliveryPlan>();
                deliveryPlans.Add(entity);
                UpdateNoteDeliveryDate(deliveryPlans);
            }
        }

        /// <summary>
        /// 发货计划 变更 保存 完成 触发 相应的工单的备料通知单的计划交期
        /// </summary>
        /// <param name="plans"></param>
        private void UpdateNoteDeliveryDate(EntityList<DeliveryPlan> plans)
        {
            List<string> saleOrderNos = plans.Select(p => p.SaleOrder.Code).Distinct().ToList();
            List<string> saleLineNos = plans.Select(p => p.SaleOrderDetail.LineNo).Distinct().ToList();
            var plansLine = plans.GroupBy(p => new { SaleNo = p.SaleOrder.Code, SaleLineNo = p.SaleOrderDetail.LineNo });
            // The distinct line number list is passed whole into each query below, so more than
            // 1000 distinct line numbers are refused with a ValidationException before any query
            // runs.
            if (saleLineNos.Count > 1000)
                throw new ValidationException("操作异常提醒：选择的销售订单行数过多。".L10N());
            // Order numbers are fed to the query through SplitContains as splitNos, while line
            // numbers are always filtered against the full list.
            var childWos = saleOrderNos.SplitContains(splitNos =>
                     DB.Query<WorkOrder>()
                     .Where(p => splitNos.Contains(p.SaleOrderNo) && saleLineNos.Contains(p.SaleOrderLineNo))
                     .Select(p => new { ID = p.Id, SALE_ORDER_NO = p.SaleOrderNo, SALE_ORDER_LINE_NO = p.SaleOrderLineNo })
                     .ToList());
            List<LawnProdNoteWoInfo> datas = new List<LawnProdNoteWoInfo>();
            foreach (var gPlans in plansLine)
            {
                // The query matches order numbers and line numbers independently, so it can return
                // work orders for an order/line combination that no plan has. Filtering here on
                // the exact (SaleNo, SaleLineNo) pair keeps only the real ones.
                List<WorkOrder> wos = childWos.Where(p => p.SaleOrderNo == gPlans.Key.SaleNo && p.SaleOrderLineNo == gPlans.Key.SaleLineNo).ToList();
                foreach (var o in wos)
                {
                    // Each work order gets the earliest PlanDeliveryDate in its group. For
                    // example, plans on one line dated the 5th and the 3rd give the 3rd.
                    datas.Add(new LawnProdNoteWoInfo()
                    {
                        WoId = o.Id,
                        DeliveryDate = gPlans.Min(p => p.PlanDeliveryDate)
                    });
                }
            }
            AppRuntime.Service.Resolve<ILawnProdNote>().UpdateNoteDeliveryDate(datas);
        }
    }
}
