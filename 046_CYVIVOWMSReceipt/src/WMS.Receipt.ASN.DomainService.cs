/*
 * Creates ASN detail lines from delivery-detail rows and posts ASN quantities back onto those
 * delivery rows. CollectDeliveryDetail checks how much of a delivery line is still open against
 * ASN lines already drawn from it. It then builds an AsnDetail from the first matching delivery
 * row and saves it, any new lot and the recalculated ASN state in one "WMS" transaction.
 * UpdateAsnDeliveryDetailData totals ASN quantities per item, extension-property name and delivery
 * line number, then hands them out greedily over delivery rows in LineNo order. The SetAssgin
 * helpers keep each key's unassigned remainder in dictionaries, so the next row with the same key
 * resumes from it; receive is assigned before cancel, pass, fail and grounding.
 */
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Dock;
using CYVIVO.EventMessages;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.MES;
using CYVIVO.MES.OutSourceReturnBills;
using CYVIVO.MES.TaskManagement;
using CYVIVO.PO;
using CYVIVO.QMS;
using CYVIVO.Resources;
using CYVIVO.ShipPlan;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnService : DomainService
    {
        /// <summary>
        /// 获取送货明细表的预期行ID和行ID集合
        /// </summary>
        void DeliverySetListDouble(List<AsnDeliveryDetailViewModel> models, List<double> poDetailIds, List<double> deliveryIds)
        {
            // Parses comma-separated id strings into the caller's lists, keeping duplicates; for
            // example "3,7" appends 3 and 7. PoDetailIds is skipped when empty, but DeliveryIds is
            // split unconditionally. Each part must parse as a double or double.Parse throws.
            models.ForEach(model =>
            {
                if (model.PoDetailIds.IsNotEmpty())
                {
                    model.PoDetailIds.Split(',').ForEach(p => { poDetailIds.Add(double.Parse(p)); });
                }
                model.DeliveryIds.Split(',').ForEach(p => { deliveryIds.Add(double.Parse(p)); });
            });
        }

        /// <summary>
        /// 创建ASN行
        /// </summary>
        public virtual double CollectDeliveryDetail(double asnId, DeliveryDetailCreateViewModel dtl, AsnDeliveryDetailViewModel model)
        {
            // Rejects a non-positive quantity before any data is read.
            if (dtl.Qty <= 0)
            {
                throw new ValidationException("请输入大于0的预期数".L10N());
            }
            // The new line number is the highest existing LineNo plus one; lines "1", "2", "5"
            // give "6". Every existing LineNo must be an integer string or int.Parse throws.
            var lineNo = "1";
            var oldAsnDts = GetAsnDetails(asnId);
            if (oldAsnDts.Count > 0)
            {
                lineNo = (Convert.ToInt32(oldAsnDts.Max(p => int.Parse(p.LineNo))) + 1).ToString();
            }
            var deliveryDtl = _asnDeliveryDetailDao.GetAsnDeliveryDetailsByLineNo(asnId, model.LineNo);
            // Despite its name, cancelQty is the still-open expected amount of the delivery line:
            // the sum of ExpectQty minus CancelQty. Expected 100 with 20 cancelled gives 80.
            var cancelQty = deliveryDtl.Sum(f => f.ExpectQty - f.CancelQty);
            if (cancelQty == 0)
            {
                throw new ValidationException("所选的送货明细预期数量-取消数量=0".L10N());
            }
            var oldDts = GetService<AsnService>().GetAsnDetails(asnId);
            // ASN lines already created from this delivery line number.
            var objAsnDetail = oldDts.Where(p => p.DeliveryLineNo == model.LineNo).ToList();
            if (objAsnDetail.Count > 0)
            {
                // Lines not yet received count by their expected quantity, and lines collected,
                // inspected or grounded count by their actual quantity. Lines in any other state
                // are not counted. Example: 80 open, a 30 line in Audit and 20 collected give
                // useQty 30, so a request for 40 fails with "used 50, max 30".
                decimal receiveQty = objAsnDetail.Where(f => f.AsnState == AsnState.Inventory || f.AsnState == AsnState.Audit || f.AsnState == AsnState.PartCollect).Sum(f => f.ExpectQty);
                var receivedQty = objAsnDetail.Where(f => f.AsnState == AsnState.Collect || f.AsnState == AsnState.Inspection || f.AsnState == AsnState.PartQuaInspection
                              || f.AsnState == AsnState.QuaInspection || f.AsnState == AsnState.PartGrounding || f.AsnState == AsnState.Grounding).Sum(f => f.ActualQty);
                decimal sumQty = cancelQty - receiveQty;
                var useQty = sumQty - receivedQty;
                if (useQty <= 0)
                {
                    throw new ValidationException("送货明细预期数量已用完".L10N());
                }
                if (dtl.Qty > useQty)
                {
                    throw new ValidationException("送货明细预期数量已用掉{0}，本次最大预期数量{1}".L10nFormat(receiveQty + receivedQty, useQty));
                }
            }
            // Packaging, unit, IQC, ERP warehouse, purchase-order and gift fields below are copied
            // from the first delivery row with this line number.
            var _model = deliveryDtl.FirstOrDefault();
            var item = RF.GetById<Item>(model.ItemId);
            var asn = RF.GetById<Asn>(asnId);
            // The receive location is the stage storage location of the ASN's warehouse.
            var storage = GetService<WarehouseController>().GetStageStorageLocation(asn.WarehouseId);
            var details = new AsnDetail();
            details.GenerateId();
            details.LineNo = lineNo;
            details.AsnId = asnId;
            details.ExpectQty = dtl.Qty;
            details.GroundingQty = 0;
            details.UnGroundingQty = 0;
            // Volume and weight scale the item's unit values by the quantity; a missing unit value
            // counts as 0.
            details.Volume = dtl.Qty * item.Volume.GetValueOrDefault();
            details.Weight = dtl.Qty * item.Weight.GetValueOrDefault();
            details.IsFrozen = false;
            details.IsEncodingDisk = false;
            details.Lot = "Lot";
            // An empty LPN becomes "*".
            details.Lpn = dtl.Lpn.IsNotEmpty() ? dtl.Lpn : "*";
            details.AsnState = AsnState.Audit;
            details.ReceiveStorageLocationId = storage.Id;
            details.ItemPackageRuleId = _model.ItemPackageRuleId;
            details.ItemPackageRuleDetailId = _model.ItemPackageRuleDetailId;
            details.ItemPackQty = _model.ItemPackQty;
            details.PurchaseUnit = _model.PurchaseUnit;
            // The purchase-unit quantity is ExpectQty divided by the conversion figure, rounded to
            // 5 decimals; 12 with a figure of 3 gives 4. If the figure is null or not positive,
            // these fields stay unset.
            if (_model.ConvertFigre > 0)
            {
                details.ConvertFigre = _model.ConvertFigre.Value;
                details.PurchaseExpectQty = Math.Round(details.ExpectQty / details.ConvertFigre, 5);
                details.Numerator = _model.Numerator;
                details.Denominator = _model.Denominator;
            }
            details.IsNeedIqc = _model?.IsNeedIqc ?? false;
            details.ItemExtProp = _model.ItemExtProp;
            details.ItemExtPropName = _model.ItemExtPropName;
            details.ToErpWarehouse = _model.ToErpWarehouse;
            details.SourceErpWarehouse = _model.SourceErpWarehouse;
            details.ItemId = item.Id;
            details.Item = item;
            details.PurchaseOrderId = _model.PurchaseOrderDetail?.PurchaseOrderId;
            details.PurchaseOrderDetailId = _model.PurchaseOrderDetailId;
            details.SourceKey = _model.SourceKey;
            details.IsGift = _model.IsGift;
            details.DeliveryLineNo = model.LineNo;
            var result = GetService<ItemExtController>().GetItemStockData(model.ItemId);
            // Batch-managed items take lot attributes 01, 02 and 04 through 12 from the request.
            // Other items get the "LotDefault" lot, which later skips lot creation.
            if (result?.IsBatch == true)
            {
                details.LotAtt01 = dtl.LotAtt01;
                details.LotAtt02 = dtl.LotAtt02;
                details.LotAtt04 = dtl.LotAtt04;
                details.LotAtt05 = dtl.LotAtt05;
                details.LotAtt06 = dtl.LotAtt06;
                details.LotAtt07 = dtl.LotAtt07;
                details.LotAtt08 = dtl.LotAtt08;
                details.LotAtt09 = dtl.LotAtt09;
                details.LotAtt10 = dtl.LotAtt10;
                details.LotAtt11 = dtl.LotAtt11;
                details.LotAtt12 = dtl.LotAtt12;
            }
            else
            {
                details.Lot = "LotDefault";
            }
            // The detail save, lot insert and ASN state update commit together. Returning inside
            // the using block after Complete keeps the commit.
            using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                RepositoryFactory.Save(details);
                var lotController = GetService<LotController>();
                // Reloads the saved detail by id; the reloaded entity is used for the lot lookup
                // and for the returned id.
                details = RF.GetById<AsnDetail>(details.Id);
                var _lot = lotController.GetLot(details.Lot);
                // A lot record is inserted only when none exists for the lot code and the code is
                // not the default placeholder.
                if (_lot == null && details.Lot != "LotDefault")
                {
                    //插入批次表
                    InsertLot(details, false);
                }
                // The ASN state is recalculated after the new line is saved, so it takes that line
                // into account.
                UpdateAsnState(asn);
                RepositoryFactory.Save(asn);
                trans.Complete();
                return details.Id;
            }
        }

        /// <summary>
        /// 根据DTLId更新送货明细表的预期数量
        /// </summary>
        public virtual void UpdateAsnDeliveryDetailData(List<double> dtlIdList, List<double> asnDtlIdList)
        {
            // An empty id list does nothing; otherwise the delivery rows and ASN details are
            // loaded and the overload below does the work.
            if (dtlIdList.Count > 0)
            {
                var deliveryDetails = GetAsnDeliveryDetails(dtlIdList);
                var asnDetails = GetService<AsnService>().GetAsnDetailList(asnDtlIdList);
                UpdateAsnDeliveryDetailData(deliveryDetails, asnDetails.ToList());
            }
        }

        /// <summary>
        /// 根据DTLId更新送货明细表的预期数量
        /// </summary>
        public virtual void UpdateAsnDeliveryDetailData(EntityList<AsnDeliveryDetail> deliveryDetails, List<AsnDetail> asnDetails)
        {
            // With no delivery rows this returns before the ASN-detail check, so an empty ASN list
            // throws only when there are rows to update.
            if (deliveryDetails.Count <= 0)
            {
                return;
            }
            // Ordering by LineNo decides which delivery rows are filled first when several share
            // one key.
            var orderList = deliveryDetails.OrderBy(p => p.LineNo).AsEntityList();
            // Each dictionary maps a key to the part of its pooled quantity not yet assigned to an
            // earlier row.
            var tmpActualItemDict = new Dictionary<string, decimal>();
            var tmpCancelItemDict = new Dictionary<string, decimal>();
            var tmpPassItemDict = new Dictionary<string, decimal>();
            var tmpFailItemDict = new Dictionary<string, decimal>();
            var tmpGroundingItemDict = new Dictionary<string, decimal>();
            decimal sumExpiryQty = new decimal(), sumActualQty = new decimal(), sumCancelQty = new decimal(), sumPassQty = new decimal(),
               sumFailQty = new decimal(), sumGroundingQty = new decimal();
            if (asnDetails.Count == 0)
            {
                throw new ValidationException("明细行没有数据[UpdateAsnDeliveryDetailData]".L10N());
            }
            for (int i = 0; i < orderList.Count; i++)
            {
                AsnDeliveryDetail deliveryDtl = orderList[i];
                // Delivery rows with the same item, extension-property name and line number share
                // one pool of ASN quantities.
                var dicKey = deliveryDtl.ItemId.ToString() + "|" + deliveryDtl.ItemExtPropName + "|" + deliveryDtl.LineNo;
                if (!tmpActualItemDict.ContainsKey(dicKey))
                {
                    // On first sight of a key, the pools are summed from matching ASN details.
                    // sumCancelQty is expected minus actual, that is, what was expected but not
                    // received. A null ActualQty makes the .Value call throw.
                    sumExpiryQty = asnDetails.Where(q => q.ItemId == deliveryDtl.ItemId && q.ItemExtPropName == deliveryDtl.ItemExtPropName && q.DeliveryLineNo == deliveryDtl.LineNo).Sum(q => q.ExpectQty);
                    sumActualQty = asnDetails.Where(q => q.ItemId == deliveryDtl.ItemId && q.ItemExtPropName == deliveryDtl.ItemExtPropName && q.DeliveryLineNo == deliveryDtl.LineNo).Sum(q => q.ActualQty.Value);
                    sumCancelQty = sumExpiryQty - sumActualQty;
                    sumPassQty = asnDetails.Where(q => q.ItemId == deliveryDtl.ItemId && q.ItemExtPropName == deliveryDtl.ItemExtPropName && q.DeliveryLineNo == deliveryDtl.LineNo).Sum(q => q.QualifiedQty.GetValueOrDefault());//行合格数量合计(接收数量)
                    sumFailQty = asnDetails.Where(q => q.ItemId == deliveryDtl.ItemId && q.ItemExtPropName == deliveryDtl.ItemExtPropName && q.DeliveryLineNo == deliveryDtl.LineNo).Sum(q => q.UnQualifiedQty.GetValueOrDefault());
                    sumGroundingQty = asnDetails.Where(q => q.ItemId == deliveryDtl.ItemId && q.ItemExtPropName == deliveryDtl.ItemExtPropName && q.DeliveryLineNo == deliveryDtl.LineNo).Sum(q => q.GroundingQty);//行上架数量合计,可能部分上架
                }
                else
                {
                    // Later rows resume from the remainders. A key is stored only once a row
                    // reaches the receive step, so if the first row was skipped, the next row
                    // recomputes the full sums.
                    sumActualQty = tmpActualItemDict[dicKey];
                    sumCancelQty = tmpCancelItemDict[dicKey];
                    if (tmpPassItemDict.ContainsKey(dicKey))
                        sumPassQty = tmpPassItemDict[dicKey];
                    if (tmpFailItemDict.ContainsKey(dicKey))
                        sumFailQty = tmpFailItemDict[dicKey];
                    if (tmpGroundingItemDict.ContainsKey(dicKey))
                        sumGroundingQty = tmpGroundingItemDict[dicKey];
                }
                // Room left on the row; expected 100, received 30 and cancelled 10 leave 60.
                decimal canSetQty = deliveryDtl.ExpectQty - deliveryDtl.ReceiveQty - deliveryDtl.CancelQty;
                // Skips rows with no room, and rows whose key has nothing left to receive or
                // cancel.
                if (canSetQty <= 0 || (sumActualQty <= 0 && sumCancelQty <= 0))
                {
                    continue;
                }
                // Receive fills the room first, then the room is recomputed so cancel takes only
                // what receive left. With room 60, receive pool 50 and cancel pool 15, the row
                // gains 50 received and 10 cancelled, and 5 stays in the pool.
                SetAssginActualQty(deliveryDtl, canSetQty, sumActualQty, tmpActualItemDict, dicKey);
                canSetQty = deliveryDtl.ExpectQty - deliveryDtl.ReceiveQty - deliveryDtl.CancelQty;
                SetAssginCancelQty(deliveryDtl, canSetQty, sumCancelQty, tmpCancelItemDict, dicKey);
                // The cancel step has already turned null pass, fail and grounded values into 0.
                // Pass and fail are capped at the received amount not yet split between them.
                var _qty = deliveryDtl.ReceiveQty - deliveryDtl.PassQty - deliveryDtl.FailQty;
                if (_qty > 0 && sumPassQty > 0)
                {
                    SetAssginPassQty(deliveryDtl, _qty, sumPassQty, tmpPassItemDict, dicKey);
                }
                _qty = deliveryDtl.ReceiveQty - deliveryDtl.PassQty - deliveryDtl.FailQty;
                if (_qty > 0 && sumFailQty > 0)
                {
                    SetAssginFailQty(deliveryDtl, _qty, sumFailQty, tmpFailItemDict, dicKey);
                }
                // Grounding is capped at the passed amount not yet grounded.
                _qty = deliveryDtl.PassQty - deliveryDtl.GroupQty;
                if (_qty <= 0 || sumGroundingQty <= 0)
                {
                    continue;
                }
                SetAssginGroundingQty(deliveryDtl, _qty, sumGroundingQty, tmpGroundingItemDict, dicKey);
            }
            // All ordered rows are saved at the end, including ones the loop skipped.
            RepositoryFactory.Save(orderList);
        }

        /// <summary>
        /// 待收货数量分配
        /// </summary>
        private void SetAssginActualQty(AsnDeliveryDetail deliveryDtl, decimal assignQty, decimal sumActualQty, Dictionary<string, decimal> tmpActualItemDict, string dicKey)
        {
            decimal thisQty = new decimal();
            // Greedy split: when the room covers the pool, the whole pool goes to this row and 0
            // remains. Otherwise the row takes exactly its room; room 40 with pool 50 leaves 10
            // for the next row.
            if (assignQty >= sumActualQty)
            {
                deliveryDtl.ReceiveQty += sumActualQty;
                sumActualQty = 0;
            }
            else
            {
                thisQty = assignQty;
                deliveryDtl.ReceiveQty += thisQty;
                sumActualQty -= thisQty;
            }
            SetDicValue(tmpActualItemDict, dicKey, sumActualQty);
        }

        /// <summary>
        /// 待取消数量分配
        /// </summary>
        private void SetAssginCancelQty(AsnDeliveryDetail deliveryDtl, decimal assignQty, decimal sumCancelQty, Dictionary<string, decimal> tmpCancelItemDict, string dicKey)
        {
            var thisQty = new decimal();
            if (assignQty >= sumCancelQty)
            {
                deliveryDtl.CancelQty += sumCancelQty;
                sumCancelQty = 0;
            }
            else
            {
                thisQty = assignQty;
                deliveryDtl.CancelQty += thisQty;
                sumCancelQty -= thisQty;
            }
            SetDicValue(tmpCancelItemDict, dicKey, sumCancelQty);
            // Zeroes null pass, fail and grounded values before the later steps do arithmetic on
            // them.
            SetNullValue(deliveryDtl);
        }

        /// <summary>
        /// 合格数量分配
        /// </summary>
        private void SetAssginPassQty(AsnDeliveryDetail deliveryDtl, decimal? maxPassQty, decimal sumPassQty, Dictionary<string, decimal> tmpPassItemDict, string dicKey)
        {
            decimal thisQty = new decimal();
            // Same greedy split as the receive step, capped by the received amount not yet
            // classified.
            if (maxPassQty >= sumPassQty)
            {
                deliveryDtl.PassQty = deliveryDtl.PassQty + sumPassQty;
                sumPassQty = 0;
            }
            else
            {
                thisQty = maxPassQty.Value;
                deliveryDtl.PassQty = deliveryDtl.PassQty + thisQty;
                sumPassQty -= thisQty;
            }
            SetDicValue(tmpPassItemDict, dicKey, sumPassQty);
        }

        /// <summary>
        /// 不合格数量分配
        /// </summary>
        private void SetAssginFailQty(AsnDeliveryDetail deliveryDtl, decimal? maxFailQty, decimal sumFailQty, Dictionary<string, decimal> tmpFailItemDict, string dicKey)
        {
            decimal thisQty = new decimal();
            // Same greedy split as the pass step, using the room left after pass was assigned.
            if (maxFailQty >= sumFailQty)
            {
                deliveryDtl.FailQty = deliveryDtl.FailQty + sumFailQty;
                sumFailQty = 0;
            }
            else
            {
                thisQty = maxFailQty.Value;
                deliveryDtl.FailQty = deliveryDtl.FailQty + thisQty;
                sumFailQty -= thisQty;
            }
            SetDicValue(tmpFailItemDict, dicKey, sumFailQty);
        }

        /// <summary>
        /// 上架数量分配
        /// </summary>
        private void SetAssginGroundingQty(AsnDeliveryDetail deliveryDtl, decimal? tmpPassQty, decimal sumGroundingQty, Dictionary<string, decimal> tmpGroundingItemDict, string dicKey)
        {
            decimal thisQty = new decimal();
            // result is the amount grounded on this row alone; it is forwarded to the linked
            // outsourcing return bill.
            decimal result = new decimal();
            if (tmpPassQty >= sumGroundingQty)
            {
                deliveryDtl.GroupQty = deliveryDtl.GroupQty + sumGroundingQty;
                result = sumGroundingQty;
                sumGroundingQty = 0;
            }
            else
            {
                thisQty = tmpPassQty.Value;
                deliveryDtl.GroupQty = deliveryDtl.GroupQty + thisQty;
                result = thisQty;
                sumGroundingQty -= thisQty;
            }
            SetDicValue(tmpGroundingItemDict, dicKey, sumGroundingQty);

            // Only delivery rows linked to an outsourcing return bill update its returned
            // quantity.
            if (deliveryDtl.OutSourceReturnBillId > 0)
            {
                GetService<OutSourceReturnBillController>().UpdateOutSourceReturnBillReturnQty(deliveryDtl.OutSourceReturnBillId.Value, result);
            }
        }

        /// <summary>
        /// Replaces null pass, fail and grounded quantities with 0.
        /// </summary>
        private void SetNullValue(AsnDeliveryDetail deliveryDtl)
        {
            if (!deliveryDtl.PassQty.HasValue)
            {
                deliveryDtl.PassQty = 0;
            }
            if (!deliveryDtl.FailQty.HasValue)
            {
                deliveryDtl.FailQty = 0;
            }
            if (!deliveryDtl.GroupQty.HasValue)
            {
                deliveryDtl.GroupQty = 0;
            }
        }

        /// <summary>
        /// Adds or overwrites the remaining quantity stored for the key.
        /// </summary>
        private void SetDicValue(Dictionary<string, decimal> dic, string key, decimal qty)
        {
            if (!dic.ContainsKey(key))
                dic.Add(key, qty);
            else
                dic[key] = qty;
        }
    }
}
