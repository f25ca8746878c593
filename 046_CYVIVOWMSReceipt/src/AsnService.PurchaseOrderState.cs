/*
 * Recalculates purchase-order line quantities (received, not received, delivered, undelivered,
 * still to return) and order states from ASN and delivery data, then saves them.
 * UpdatePurchaseOrderState by detail ids loads the orders with all their lines and hands them to
 * the list overload. The list overload first reverses quantities for deleted ASN lines, then reads
 * ASN and delivery projections for every line, recomputes each line in UpdatePoData and, when type
 * is null, derives the order state from summed line quantities. UpdatePoDetailData instead
 * subtracts delivery quantities directly and sets the state through UpdatePoState. The remaining
 * methods start automatic inspection, check required lot attributes, list ASNs with frozen lines
 * and pick a batch code.
 */
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.TaskManagement;
using CYVIVO.PO.PurchaseOrders;
using State = CYVIVO.PO.PurchaseOrders.State;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Inspections;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Common;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnService
    {
        /// <summary>
        /// 更新采购订单明细已送货数量
        /// </summary>
        public virtual void UpdatePoDetailData(EntityList<AsnDeliveryDetail> asnDeliverys, GoodsPrepareState? goodsPrepareState)
        {
            // 更新采购订单状态
            List<double> purchaseOrderDetailIdList = asnDeliverys.Where(p => p.PurchaseOrderDetailId.HasValue).Select(p => p.PurchaseOrderDetailId.Value).ToList();
            // Only delivery lines tied to a purchase-order detail count. With none of them,
            // nothing is loaded or saved.
            if (purchaseOrderDetailIdList.Count > 0)
            {
                EntityList<PurchaseOrderDetail> purchaseOrderDetailList = Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailListOrderBy(purchaseOrderDetailIdList);
                if (purchaseOrderDetailList.Count > 0)
                {
                    //step1：更新采购订单明细已送货数量
                    purchaseOrderDetailList.ForEach(p =>
                    {
                        // If several delivery lines point at the same purchase-order detail, only
                        // the first one's ExpectQty is subtracted.
                        var asnDelivery = asnDeliverys.FirstOrDefault(f => f.PurchaseOrderDetailId == p.Id);
                        if (asnDelivery != null)
                        {
                            // Example: DeliveredQty 60, ExpectQty 20 and NotReceiveQty 100 give
                            // DeliveredQty 40 and UnDeliveredQty 60.
                            p.DeliveredQty -= asnDelivery.ExpectQty;
                            p.UnDeliveredQty = p.NotReceiveQty - p.DeliveredQty;
                        }
                    });

                    // The details are saved before step 2 loads the orders. The state is then
                    // computed from the detail lists loaded with those orders.
                    RepositoryFactory.Save(purchaseOrderDetailList);

                    //step2：更新采购订单状态
                    var eagerLoadOptions = new EagerLoadOptions();
                    // UpdatePoState sums over PurchaseOrderDetailList, so the lines must be loaded
                    // together with each order.
                    eagerLoadOptions.LoadWith(PurchaseOrder.PurchaseOrderDetailListProperty);
                    EntityList<PurchaseOrder> purchaseOrderList = Service.Resolve<PurchaseOrderController>().GetPurchaseOrderByDetailId(purchaseOrderDetailIdList, eagerLoadOptions);
                    foreach (PurchaseOrder purchaseOrder in purchaseOrderList)
                    {
                        // The state changes only for orders that are not Close or Cancel.
                        // ReceiveQty and UpdateBy are refreshed for every order.
                        UpdatePoState(purchaseOrder);
                    }
                    RepositoryFactory.Save(purchaseOrderList);
                }
            }
        }

        /// <summary>
        /// 更新采购订单状态方法
        /// </summary>
        /// <param name="purchaseOrderDetailIdList"></param>
        /// <param name="type">是否过账</param>
        public virtual void UpdatePurchaseOrderState(List<double> purchaseOrderDetailIdList, List<double> delAsnDetailIdList = null, int? type = null, double? asnDtlId = null)
        {
            // When an ASN detail id is given and CheckDiskNotReceive returns true for it, the
            // whole update is skipped and nothing is saved.
            if (asnDtlId != null)
            {
                var flag = Service.Resolve<AsnService>().CheckDiskNotReceive("", asnDtlId.Value);
                if (flag)
                    return;
            }

            var eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWith(PurchaseOrder.PurchaseOrderDetailListProperty);
            // This loads every order that contains one of the ids, with all of its lines, so lines
            // outside the id list are recalculated too.
            EntityList<PurchaseOrder> purchaseOrderList = Service.Resolve<PurchaseOrderController>().GetPurchaseOrderByDetailId(purchaseOrderDetailIdList, eagerLoadOptions);

            //step2：更新采购订单状态
            Service.Resolve<AsnService>().UpdatePurchaseOrderState(purchaseOrderList, delAsnDetailIdList, type);
        }

        /// <summary>
        /// 更新采购订单状态方法
        /// </summary>
        /// <param name="purchaseOrderList"></param>
        public virtual void UpdatePurchaseOrderState(EntityList<PurchaseOrder> purchaseOrderList, List<double> delAsnDetailIdList = null, int? type = null)
        {
            // A null or empty list returns before anything is loaded or saved.
            if (purchaseOrderList == null || purchaseOrderList.Count == 0)
                return;

            PurchaseOrderDetail tempPoDetail = null;
            if (delAsnDetailIdList != null && delAsnDetailIdList.Count > 0)
            {
                var asnDelDtlList = Service.Resolve<AsnService>().GetAsnDetailList(delAsnDetailIdList);
                // Only ASN lines whose ASN is of type Purchase reverse their quantity on the
                // purchase-order line.
                asnDelDtlList.Where(p => p.Asn.OrderType == OrderType.Purchase).ForEach(p =>
                {
                    if (p.PurchaseOrderDetailId.HasValue)
                    {
                        // Each affected purchase-order line is loaded by id and saved at once.
                        // Example: ExpectQty 10 turns Delivered 50 / Undelivered 30 into 40 / 40.
                        PurchaseOrderDetail poDtl = RF.GetById<PurchaseOrderDetail>(p.PurchaseOrderDetailId.Value);
                        if (poDtl != null)
                        {
                            poDtl.DeliveredQty -= p.ExpectQty;
                            poDtl.UnDeliveredQty += p.ExpectQty;
                            tempPoDetail = poDtl;
                            RepositoryFactory.Save(poDtl);
                        }
                    }
                });
            }
            // Ids of every line of every order, so the two projections below cover all of them.
            var poDetailIdList = purchaseOrderList.SelectMany(p => p.PurchaseOrderDetailList).Select(p => p.Id).ToList();

            List<AsnDetailPoData> asnDetailPoDatas = _asnDetailDao.GetAsnDetailPoDatas(poDetailIdList).Where(p => p.PurchaseOrderDetailId.HasValue).ToList();
            // ASN lines being deleted are dropped by their own Id, so their expected quantity no
            // longer counts as delivered.
            if (delAsnDetailIdList != null)
                asnDetailPoDatas = asnDetailPoDatas.Where(p => !delAsnDetailIdList.Contains(p.Id)).ToList();
            // Deliveries on cancelled ASNs are left out of both the received and the delivered
            // totals.
            List<AsnDeliveryPoData> asnDeliveryPoDatas = _asnDeliveryDetailDao.GetAsnDeliveryPoDatas(poDetailIdList).Where(p => p.AsnState != AsnState.Cancel && p.PurchaseOrderDetailId.HasValue).ToList();

            foreach (PurchaseOrder purchaseOrder in purchaseOrderList)
            {
                UpdatePoData(purchaseOrder, asnDetailPoDatas, asnDeliveryPoDatas, tempPoDetail);

                //1.更新采购订单行项目未收货数量、已送货数量

                if (type == null && purchaseOrder.State != State.Close && purchaseOrder.State != State.Cancel)
                {
                    purchaseOrder.PurchaseOrderDetailList.ForEach(p =>
                    {
                        // Each line is clamped before the sums, so one negative line cannot cancel
                        // another line's quantity.
                        if (p.NotReceiveQty < 0)
                            p.NotReceiveQty = 0;
                    });
                    //2.更新采购订单单据状态
                    decimal notReceiveQty = purchaseOrder.PurchaseOrderDetailList.Sum(s => s.NotReceiveQty);
                    decimal receiveQty = purchaseOrder.PurchaseOrderDetailList.Sum(s => s.ReceiveQty);
                    decimal rejectedQty = purchaseOrder.PurchaseOrderDetailList.Sum(s => s.RejectedQty);
                    decimal deliveredQty = purchaseOrder.PurchaseOrderDetailList.Sum(s => s.DeliveredQty);

                    if (notReceiveQty < 0) { notReceiveQty = 0; }
                    if (receiveQty < 0) { receiveQty = 0; }
                    if (rejectedQty < 0) { rejectedQty = 0; }
                    if (deliveredQty < 0) { deliveredQty = 0; }

                    // The rules are checked in order and at most one matches. Example: not
                    // received 30, received 70, rejected 10 gives PartialReceive. Received 10 and
                    // rejected 10 with 5 delivered gives DeliverNotReceiv. If not received is
                    // above 0 and received minus rejected is below 0, no rule matches and the
                    // state is kept.
                    if (notReceiveQty == 0) purchaseOrder.State = State.Receive;
                    if (notReceiveQty > 0 && receiveQty - rejectedQty > 0) purchaseOrder.State = State.PartialReceive;
                    if (notReceiveQty > 0 && receiveQty - rejectedQty == 0 && deliveredQty > 0) purchaseOrder.State = State.DeliverNotReceiv;
                    if (notReceiveQty > 0 && receiveQty - rejectedQty == 0 && deliveredQty == 0) purchaseOrder.State = State.NotAsn;
                }

                //3.更新采购订单已收数量
                purchaseOrder.ReceiveQty = purchaseOrder.PurchaseOrderDetailList.Sum(p => p.ReceiveQty);
                purchaseOrder.UpdateBy = AppRuntime.IdentityId;
            }
            RepositoryFactory.Save(purchaseOrderList);
        }

        /// <summary>
        /// 更新采购订单单据状态
        /// </summary>
        /// <param name="po">采购订单</param>
        private void UpdatePoState(PurchaseOrder po)
        {
            //当采购单状态为完成和关闭时，则不更新采购订单单据状态
            if (po.State != State.Close && po.State != State.Cancel)
            {
                // Unlike the list overload, lines are not clamped before summing. A negative line
                // therefore lowers the total, and only the total is clamped.
                var noReceiveQty = po.PurchaseOrderDetailList.Sum(s => s.NotReceiveQty);  //未收数量
                var reQty = po.PurchaseOrderDetailList.Sum(s => s.ReceiveQty);   //收货数量
                var rejectedQty = po.PurchaseOrderDetailList.Sum(s => s.RejectedQty);  //退货数量
                var deliveredQty = po.PurchaseOrderDetailList.Sum(s => s.DeliveredQty);  //送货数量

                if (noReceiveQty < 0) { noReceiveQty = 0; }
                if (reQty < 0) { reQty = 0; }
                if (rejectedQty < 0) { rejectedQty = 0; }
                if (deliveredQty < 0) { deliveredQty = 0; }

                // Same state rules as in UpdatePurchaseOrderState. Example: all lines fully
                // received gives a sum of 0 and State.Receive.
                if (noReceiveQty == 0) po.State = State.Receive;
                if (noReceiveQty > 0 && reQty - rejectedQty > 0) po.State = State.PartialReceive;
                if (noReceiveQty > 0 && reQty - rejectedQty == 0 && deliveredQty > 0) po.State = State.DeliverNotReceiv;
                if (noReceiveQty > 0 && reQty - rejectedQty == 0 && deliveredQty == 0) po.State = State.NotAsn;
            }
            // The order-level received quantity is refreshed even for Close and Cancel orders.
            po.ReceiveQty = po.PurchaseOrderDetailList.Sum(p => p.ReceiveQty);
            po.UpdateBy = AppRuntime.IdentityId;
        }

        /// <summary>
        /// Recalculates every line of one order in place from the pre-filtered ASN and delivery
        /// projections, matched by PurchaseOrderDetailId. It does not save.
        /// </summary>
        private void UpdatePoData(PurchaseOrder po, List<AsnDetailPoData> asnDetailPoDatas, List<AsnDeliveryPoData> asnDeliveryPoDatas, PurchaseOrderDetail tempPoDetail)
        {
            bool isAsnAudit = false;
            bool isCollectReceive = true;

            foreach (PurchaseOrderDetail poDetail in po.PurchaseOrderDetailList)
            {
                List<AsnDetailPoData> asnDetailDatas = asnDetailPoDatas.Where(p => p.PurchaseOrderDetailId == poDetail.Id).ToList();
                List<AsnDeliveryPoData> asnDeliveryDatas = asnDeliveryPoDatas.Where(p => p.PurchaseOrderDetailId == poDetail.Id).ToList();

                // Lines with any ASN or delivery data are recomputed from that data. All other
                // lines fall through to the reset branch below.
                if (asnDetailDatas.Count > 0 || asnDeliveryDatas.Count > 0)  //采购订单明细（ASN）,送货单（ASNDelivery）
                {
                    //更新采购订单明细已收货数量
                    decimal receiveQty = 0;
                    decimal deliveredQty = 0;
                    // The check is on the whole list, but the sum uses only this line's
                    // deliveries, which gives 0 when the line has none.
                    if (asnDeliveryPoDatas.Count > 0)
                        receiveQty += asnDeliveryDatas.Sum(p => p.ReceiveQty);
                    // FirstReceiveQty is the base that received quantities are added to. Example:
                    // deliveries received 40 and FirstReceiveQty 5 give ReceiveQty 45.
                    poDetail.ReceiveQty = receiveQty + poDetail.FirstReceiveQty;
                    //更新采购订单明细未收货数量
                    poDetail.NotReceiveQty = poDetail.Quantity - poDetail.ReceiveQty + poDetail.RejectedQty - poDetail.RefundDeductQty;
                    // The conversion runs only for a positive factor, which avoids division by
                    // zero. Example: ReceiveQty 60 with ConvertFigre 12 gives PurchaseReceiveQty
                    // 5, rounded to 5 decimals.
                    if (poDetail.ConvertFigre > 0)
                    {
                        poDetail.PurchaseReceiveQty = Math.Round(poDetail.ReceiveQty / poDetail.ConvertFigre, 5);
                        poDetail.PurchaseNotReceiveQty = Math.Round(poDetail.NotReceiveQty / poDetail.ConvertFigre, 5);
                    }

                    //更新采购订单明细已送货数量，采购送货行状态
                    if (asnDetailDatas.Count > 0)
                        deliveredQty = asnDetailDatas.Where(p => p.AsnState == AsnState.Opened || p.AsnState == AsnState.Audit).Sum(p => p.ExpectQty);
                    // Delivered is the expected quantity of Opened or Audit ASN lines plus
                    // whatever is still open on deliveries. Example: ASN 20, plus delivery 50 − 30
                    // received − 5 cancelled = 15, gives 35.
                    if (asnDeliveryPoDatas.Count > 0)
                        deliveredQty += asnDeliveryDatas.Sum(p => p.ExpectQty - p.ReceiveQty - p.CancelQty);
                    poDetail.DeliveredQty = deliveredQty;
                    // UnDeliveredQty is not clamped here and can be negative when more is
                    // delivered than remains to receive.
                    poDetail.UnDeliveredQty = poDetail.NotReceiveQty - poDetail.DeliveredQty;

                    if (asnDetailDatas.Count > 0)
                    {
                        List<AsnDetailPoData> asnOpend = asnDetailDatas.Where(p => p.AsnState == AsnState.Grounding).ToList();
                        if (!isAsnAudit)
                            isAsnAudit = asnOpend.Count > 0;
                    }

                    //采购订单行需要创建退货的数量
                    poDetail.UnCreateReturnQty = poDetail.ReceiveQty - poDetail.RejectedQty - poDetail.CreateReturnQty;

                    if (isCollectReceive && poDetail.Quantity > poDetail.ReceiveQty) isCollectReceive = false;
                    // The continue keeps computed lines out of the reset branch. UnCreateReturnQty
                    // above is received minus rejected minus already created returns.
                    continue;
                }

                //更新采购订单明细已收货数量
                poDetail.ReceiveQty = poDetail.FirstReceiveQty;
                //更新采购订单明细未收货数量
                poDetail.NotReceiveQty = poDetail.Quantity - poDetail.ReceiveQty;
                // A line without ASN or delivery data falls back to FirstReceiveQty. Here
                // NotReceiveQty ignores RejectedQty and RefundDeductQty, and UnCreateReturnQty is
                // left unchanged.
                if (poDetail.ConvertFigre > 0)
                {
                    poDetail.PurchaseReceiveQty = Math.Round(poDetail.ReceiveQty / poDetail.ConvertFigre, 5);
                    poDetail.PurchaseNotReceiveQty = Math.Round(poDetail.NotReceiveQty / poDetail.ConvertFigre, 5);
                }
                //更新采购订单明细已送货数，采购送货行状态
                poDetail.DeliveredQty = 0;
                // With nothing delivered, the whole not-received quantity counts as undelivered.
                poDetail.UnDeliveredQty = poDetail.NotReceiveQty;
                isCollectReceive = false;
            }
        }

        /// <summary>
        /// 自动送检
        /// </summary>
        /// <param name="asnList"></param>
        /// <param name="collectDetailIdList"></param>
        public virtual void AutoInspection(EntityList<Asn> asnList, List<double> collectDetailIdList)
        {
            var asnDtlIdlist = new List<double>();
            var asnEnabelUsage = ConfigService.GetConfig<AsnIsEnabelConfigValue>(new AsnIsEnabelConfig(), typeof(Asn));
            // If the configuration is missing or AsnQmsRule is off, no inspection is started.
            if (asnEnabelUsage != null && asnEnabelUsage.AsnQmsRule)
            {
                asnList.ForEach(p =>
                {
                    // A line qualifies only if it is in collectDetailIdList, has ActualQty above
                    // 0, needs material inspection, is not frozen, and is in Collect or Grounding.
                    p.AsnDetailList.Where(q => collectDetailIdList.Contains(q.Id) && q.ActualQty > 0 && q.QuaInspectionState == QuaInspectionState.MateriaRlNeedsInspection && q.IsFrozen == false && (q.AsnState == AsnState.Collect || q.AsnState == AsnState.Grounding)).ForEach(asnDtl =>
                    {
                        asnDtlIdlist.Add(asnDtl.Id);
                    });
                });

                if (asnDtlIdlist.Count > 0)
                {
                    // A single call sends the qualifying lines of all ASNs together. No call is
                    // made when none qualify.
                    Service.Resolve<AsnIqcInspectionController>().InspectionAsnDetail(asnDtlIdlist);
                }
            }
        }

        /// <summary>
        /// 验证批次属性
        /// </summary>
        /// <param name="attribute">属性值</param>
        /// <param name="lineNo">行号</param>
        /// <param name="batchDetailList">批次详情</param>
        /// <param name="detailCode">属性编码</param>
        public virtual void ValidateLotAttribute(object attribute, string lineNo, EntityList<ItemBatchProgramDetail> batchDetailList, string detailCode)
        {
            // Only a null value or an empty ToString result counts as missing. A whitespace value
            // passes.
            if (attribute == null || string.IsNullOrEmpty(attribute.ToString()))
            {
                var itemBatchProgramDetail = batchDetailList.FirstOrDefault(p => p.Code == detailCode); //批次详情属性

                // An attribute code not in the batch program, or one that is not Required, raises
                // no error.
                if (itemBatchProgramDetail != null && itemBatchProgramDetail.InputType == InputType.Required)
                {
                    // lineNo fills the first placeholder of the message.
                    throw new ValidationException("ASN明细行的物料编码为:[{0}]的批次属性:[{1}]为必填项".L10nFormat(lineNo, itemBatchProgramDetail.Name));
                }
            }
        }

        /// <summary>
        /// 包含冻结批次
        /// </summary>
        /// <param name="asnList"></param>
        /// <returns></returns>
        public virtual List<string> IncludeFrozen(EntityList<Asn> asnList)
        {
            // Returns the No of each ASN with at least one frozen line, in list order. The list is
            // empty when there are none.
            return asnList.Where(p => p.AsnDetailList.Any(q => q.IsFrozen)).Select(p => p.No).ToList();
        }

        /// <summary>
        /// 获取批次组批程序编码
        /// </summary>
        /// <param name="asnDetail"></param>
        /// <param name="supplierCode"></param>
        /// <param name="itemstock"></param>
        /// <returns></returns>
        public virtual string GetBatchProgramCode(BaseAsnDetail asnDetail, string supplierCode, double asnId, ItemStockData itemstock = null)
        {
            // Stock data is loaded with view properties only when the caller passes none.
            if (itemstock == null)
            {
                itemstock = Service.Resolve<ItemExtController>().GetItemStockData(asnDetail.ItemId, new EagerLoadOptions().LoadWithViewProperty());
            }
            // Items that are not batch-managed, or that have no batch program, get the fixed code
            // "LotDefault".
            if (itemstock?.IsBatch == true && itemstock?.ItemBatchProgram != null)
            {

                // With IsSameAsnLot set, a lot is reused from another line of the same ASN if that
                // line has the same item, extension property and lot attributes 01, 02 and 04–12.
                // LotAtt03 is not compared. Lots that are empty or equal to the Lot property name
                // are skipped.
                if (itemstock.ItemBatchProgram?.IsSameAsnLot == true)
                {
                    var asnDetails = Service.Resolve<AsnService>().GetAsnDetails(asnId);
                    var asnDetailtemp = asnDetails.FirstOrDefault(f =>
                                                                  f.Id != asnDetail.Id
                                                                  && !string.IsNullOrEmpty(f.Lot)
                                                                  && f.Lot != BaseAsnDetail.LotProperty.Name
                                                                  && f.ItemId == asnDetail.ItemId
                                                                  && f.ItemExtProp == asnDetail.ItemExtProp
                                                                  && f.ItemExtPropName == asnDetail.ItemExtPropName
                                                                  && f.LotAtt01 == asnDetail.LotAtt01
                                                                  && f.LotAtt02 == asnDetail.LotAtt02
                                                                  && f.LotAtt04 == asnDetail.LotAtt04
                                                                  && f.LotAtt05 == asnDetail.LotAtt05
                                                                  && f.LotAtt06 == asnDetail.LotAtt06
                                                                  && f.LotAtt07 == asnDetail.LotAtt07
                                                                  && f.LotAtt08 == asnDetail.LotAtt08
                                                                  && f.LotAtt09 == asnDetail.LotAtt09
                                                                  && f.LotAtt10 == asnDetail.LotAtt10
                                                                  && f.LotAtt11 == asnDetail.LotAtt11
                                                                  && f.LotAtt12 == asnDetail.LotAtt12
                                                                 );
                    if (asnDetailtemp != null)
                    {
                        return asnDetailtemp.Lot;
                    }
                }
                // Without a reusable lot, the batch program builds a new code from the supplier
                // code, the item code and LotAtt04. ItemBatchProgramId must have a value here.
                return Service.Resolve<ItemBatchProgramController>().GetBatchCode(itemstock.ItemBatchProgramId.Value, supplierCode, asnDetail.Item.Code, asnDetail.LotAtt04);
            }
            else
                return "LotDefault";

        }

    }
}
