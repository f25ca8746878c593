/*
 * Handles submit events of repacking records. For a repacked label line (DeliveryReItemList),
 * helpers can mark or clear the matching shipping-order serial as delivery-packed and then have
 * ShippingOrderController recompute the order's repacking state. Other helpers write a
 * ShippingInCnRecord linking the label line to a ShippingInCn detail, its box and its item, and
 * total the unshipped repacked quantity on that detail to mark it packed. SumClass only receives
 * the rows of that total's query. RePackingDetailChange deletes a repacking bill header once its
 * last detail is deleted.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ShipPlan.ShippingInCns;
using CYVIVO.ShipPlan.ShippingNoticePlans;
using CYVIVO.Warehouses;
using System;
using System.Linq;

namespace CYVIVO.WMS.Shipment.Packings.Events
{
    public class OnReItemListChange : OnSubmitted<DeliveryReItemList>
    {
        /// <summary>
        /// Row type for the SetPackInfo query; that query fills only Qty and RePackingId, leaving
        /// RePackingNo unset.
        /// </summary>
        [Serializable]
        [RootEntity]
        private class SumClass : Entity<double>
        {
            public static readonly Property<decimal> QtyProperty = P<SumClass>.Register(e => e.Qty);
            public decimal Qty
            {
                get { return GetProperty(QtyProperty); }
                set { SetProperty(QtyProperty, value); }
            }

            public static readonly Property<string> RePackingNoProperty = P<SumClass>.Register(e => e.RePackingNo);
            public string RePackingNo
            {
                get { return GetProperty(RePackingNoProperty); }
                set { SetProperty(RePackingNoProperty, value); }
            }

            public static readonly Property<double> RePackingIdProperty = P<SumClass>.Register(e => e.RePackingId);
            public double RePackingId
            {
                get { return GetProperty(RePackingIdProperty); }
                set { SetProperty(RePackingIdProperty, value); }
            }
        }

        /// <summary>
        /// On Persisted it flags the serial whose SN equals LabelNo on the same shipping order as
        /// delivery-packed and stamps the repacking bill number on it. On Deleted it clears the
        /// flag and sets the number to an empty string rather than null. Any other action returns
        /// at once, so the controller is not called.
        /// </summary>
        private void SetShippingOrderState(DeliveryReItemList entity, SubmitAction action)
        {
            switch (action)
            {
                case SubmitAction.Persisted:
                    // Matching on both SN and ShippingOrderId limits the update to this order's
                    // serial, so the same label number on another order is left as it is.
                    DB.Update<ShippingOrderSn>()
                        .Where(t => t.SN == entity.LabelNo)
                        .Where(t => t.ShippingOrderId == entity.ShippingOrderId)
                        .Set(t => t.IsDeliveryPacking, true)
                        .Set(t => t.RePackingNo, entity.DeliveryRePackingDetail.DeliveryRePackingList.No)
                        .Execute();
                    break;
                case SubmitAction.Deleted:
                    DB.Update<ShippingOrderSn>()
                        .Where(t => t.SN == entity.LabelNo)
                            .Where(t => t.ShippingOrderId == entity.ShippingOrderId)
                        .Set(t => t.IsDeliveryPacking, false)
                        .Set(t => t.RePackingNo, string.Empty)
                        .Execute();
                    break;
                default:
                    return;
            }

            // Reached only after one of the two updates, so the order's repacking state is
            // recomputed from the serials as just changed.
            var serv = AppRuntime.Service.Resolve<ShippingOrderController>();
            serv.SetShippingOrderRepackingStateByChildSn(entity.ShippingOrderId);
        }

        /// <summary>
        /// Writes one ShippingInCnRecord for a label line packed against a ShippingInCn detail. The
        /// box comes from the carton specification item of the repacking detail, and the repacking
        /// number and id come from the repacking header. ShippingQty is taken from the label line's
        /// Qty.
        /// </summary>
        private static void WriteRecord(DeliveryReItemList entity, ShippingInCnDetail cnDtl)
        {
            var boxItem = entity.DeliveryRePackingDetail.CartonPackSpecification.Item;//箱子物料
            // labelItem is the repacking bill header itself; its No and Id fill RePackingNo and
            // RePackingId below.
            var labelItem = entity.DeliveryRePackingDetail.DeliveryRePackingList;//标签物料
            // Only an enabled item whose code equals the label's ItemCode is found, and only its
            // id is read; with none, a ValidationException stops the method before anything is
            // saved.
            var item = DB.Query<CYVIVO.Items.Item>().Where(t => t.Code == entity.ItemCode)//原发运单箱子物料
                      .Where(t => t.State == CYVIVO.Domain.State.Enable)
                    .Select(t => new { Id = t.Id })
                    .FirstOrDefault() ?? throw new ValidationException("物料不存在或已被禁用");

            var byeRecord = new ShippingInCnRecord()
            {
                ShippingInCnDetailId = cnDtl.Id,
                ShippingInCnId = cnDtl.ShippingInCnId,
                BoxId = entity.DeliveryRePackingDetail.CartonPackSpecificationId,
                BoxName = boxItem.Name,
                BoxCode = boxItem.Code,
                ItemId = item.Id,
                RePackingNo = labelItem.No,
                RePackingId = labelItem.Id,
                ShippingOrderId = entity.ShippingOrderId,
                ShippingOrderNo = entity.ShippingOrderNo,
                ReItemListId = entity.Id,
                ShippingQty = entity.Qty,
            };
            // The new record gets its id here, before Save.
            byeRecord.GenerateId();
            RepositoryFactory.Save(byeRecord);
        }

        /// <summary>
        /// Recomputes a ShippingInCn detail's repacked quantity and line state from its records; a
        /// null detail is ignored.
        /// </summary>
        private void SetPackInfo(ShippingInCnDetail shippingInCnDetail)
        {
            if (shippingInCnDetail == null)
                return;
            //获取发运单装箱数量
            var packingQty = DB.Query<ShippingInCnRecord>()
                    .Join<DeliveryReItemList>((a, b) => a.ReItemListId == b.Id)
                    .Where(t => t.ShippingInCnDetailId == shippingInCnDetail.Id)
                    .Where(t => t.ShippingTime == null)
                    .Select((a, b) => new { Qty = b.Qty, RePackingId = a.RePackingId }).ToList<SumClass>();

            // With no matching rows RePakingQty becomes null, not 0; two label lines of 3 and 5
            // give 8.
            decimal? rePakingQty = null;
            if (packingQty.Any())
            {
                rePakingQty = packingQty.Sum(t => t.Qty);
            }
            shippingInCnDetail.RePakingQty = rePakingQty;

            // With PickQty 8 and RePakingQty 8 the line moves to 已装箱, unless it is already 已发运 or
            // 取消; a mismatch leaves LineState as it was.
            if (shippingInCnDetail.PickQty == shippingInCnDetail.RePakingQty &&
                shippingInCnDetail.LineState != LineState.已发运 &&
                shippingInCnDetail.LineState != LineState.取消)
                shippingInCnDetail.LineState = LineState.已装箱;

            // Saved whether or not the state changed, so the new RePakingQty is always stored.
            RepositoryFactory.Save(shippingInCnDetail);
        }

        protected override void Invoke(DeliveryReItemList entity, EntitySubmittedEventArgs e)
        {
        }
    }

    public class RePackingDetailChange : OnSubmitted<DeliveryRePackingDetail>
    {
        protected override void Invoke(DeliveryRePackingDetail entity, EntitySubmittedEventArgs e)
        {
            // Only deletions are handled. Leaving out this detail's own id means the count covers
            // only the other details, so a header whose one detail is this one counts 0.
            if (e.Action == SubmitAction.Deleted)
            {
                var hasDtl = DB.Query<DeliveryRePackingDetail>()
                .Where(t => t.DeliveryRePackingListId == entity.DeliveryRePackingListId)
                .Where(t => t.Id != entity.Id)
                .Count() == 0;
                // hasDtl is true when that count is zero, that is when no other detail remains on
                // the header.
                if (hasDtl)
                {
                    //如果没有单身了就删除单头
                    entity.DeliveryRePackingList.PersistenceStatus = PersistenceStatus.Deleted;
                    // Marking the header Deleted and then saving it is what removes it through the
                    // repository.
                    RepositoryFactory.Save(entity.DeliveryRePackingList);
                }
            }
        }
    }
}
