/*
 * Mirrors submitted shipping order details into domestic shipping records, but only for details
 * whose notice plan belongs to the sales department "国内销售部". On update, it copies the shipped and
 * cancelled quantities onto the matching ShippingInCnDetail and derives a line state from the
 * order state. It then saves that line, asks ShippingInCnController to recompute the parent state
 * from the remaining lines, and writes the result with SetState. On insert, lines that are not 制造品
 * are passed with the notice to CreateShippingInCn.
 */
using CYVIVO.Domain;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.ShipPlan;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.ShipPlan.ShippingInCns;
using CYVIVO.ShipPlan.ShippingNoticePlans;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common;

namespace CYVIVO.WMS.Portal.Shipment.Events
{
    [DisplayName("发运单明细提交前事件")]
    [Description("发运单明细提交前事件,影响国内数据")]
    public class ShippingInCnCreated : OnSubmitted<ShippingOrderDetail>
    {
        protected override void Invoke(ShippingOrderDetail entity, EntitySubmittedEventArgs e)
        {
            if (!entity.ShippingNoticePlanId.HasValue) return;
            var notice = RF.GetById<ShippingNoticePlan>(entity.ShippingNoticePlanId.Value);
            if (notice == null) return;
            // A null department also exits here, because null?.Trim() stays null and never equals
            // the literal.
            if (notice.SalesDepartment?.Trim() != "国内销售部") return;
            if (e.Action == SubmitAction.Update)
            {
                //更新出货通知
                var old = DB.Query<ShippingInCnDetail>().Where(t => t.ShippingOrderDetailId == entity.Id).FirstOrDefault();
                if (old != null)
                {
                    old.ShippingQty = entity.ShippingQty;
                    old.CancelQty = entity.CancelQty;
                    if (entity.OrderState == ShippingOrderState.PartialShipped || entity.OrderState == ShippingOrderState.Shipped)
                    {
                        // Shipped becomes LineState.Shipped and PartialShipped becomes
                        // LineState.PartialShipped; any other order state leaves the line state as
                        // it was unless a later branch sets it.
                        old.LineState = entity.OrderState == ShippingOrderState.Shipped ? LineState.Shipped : LineState.PartialShipped;
                    }
                    if (entity.OrderState == ShippingOrderState.Closed)
                    {
                        old.LineState = LineState.Cancel;//行项取消
                    }
                    if (entity.OrderState == ShippingOrderState.Cancel || entity.OrderState == ShippingOrderState.Draft)
                    {
                        // Null quantities count as zero. For example, with RequireQty 10,
                        // ShippingQty 6 and CancelQty 4 the sum is 10, so the line is Shipped;
                        // with 6 and 3 the sum is 9, so it goes back to Open.
                        var shipQty = old.CancelQty.GetValueOrDefault() + old.ShippingQty.GetValueOrDefault();
                        if (shipQty == old.RequireQty)
                        {
                            old.LineState = LineState.Shipped;
                        }
                        else
                        {
                            old.LineState = LineState.Open;
                        }
                    }
                    //国内总单状态要修改
                    RepositoryFactory.Save(old);
                    // Siblings are read after the save so the recalculation sees this line's new
                    // state; cancelled lines are left out.
                    var releats = DB.Query<ShippingInCnDetail>().Where(t => t.ShippingInCnId == old.ShippingInCnId).Where(t => t.LineState != LineState.Cancel).ToList();
                    //计算出货单状态
                    var calu = AppRuntime.Service.Resolve<ShippingInCnController>().CaculParentShippingState(releats);
                    SetState(old.ShippingInCnId, Tuple.Create(calu.Item1, calu.Item2, calu.Item3));

                }
            }
            if (e.Action == SubmitAction.Insert)
            {
                // A null product type is compared as the enum's default value.
                if (entity.ProductType.GetValueOrDefault() != ProductType.制造品)
                {
                    // ShippingOrderNo is null when the parent order is not found, and ExceptQty is
                    // filled from ExpectQty.
                    AppRuntime.Service.Resolve<ShippingInCnController>().CreateShippingInCn(new SoDetailData
                    {
                        ShippingOrderId = entity.ShippingOrderId,
                        ShippingOrderNo=RF.GetById<ShippingOrder>(entity.ShippingOrderId)?.No,
                        Id = entity.Id,
                        ExceptQty = entity.ExpectQty,
                        ProductType=entity.ProductType.ToLabel(),
                        ItemId=entity.ItemId
                    },notice);
                }
            }
        }

        /// <summary>
        /// Writes the three computed values to the ShippingInCn row by id in a single update
        /// statement without loading the entity; the third tuple item goes into IsKitting.
        /// </summary>
        private void SetState(double shippingInCnId, Tuple<ShippingState, CompleteState, CompleteState> tuple)
        {
            DB.Update<ShippingInCn>()
                  .Where(t => t.Id==shippingInCnId)
                  .Set(t => t.ShippingState, tuple.Item1)
                  .Set(t => t.CompleteState, tuple.Item2)
                  .Set(t => t.IsKitting, tuple.Item3)
                  .Execute();
        }
    }
}
