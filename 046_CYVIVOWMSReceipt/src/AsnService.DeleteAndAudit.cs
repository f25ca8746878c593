/*
 * Validates, deletes and audits ASN receipt documents in the WMS database.
 * ValidatePurchaseOrderAmount checks that a receipt ASN's expected quantities fit within what each
 * linked purchase-order line still allows. DeleteAsnList and DeleteCancelAsnList remove ASNs.
 * AuditAsn and QualityAuditAsn load ASNs by id, require all of them to exist, run the shared audit
 * validation, then apply state changes. AuditAsnData does its lot, delivery-line and release work
 * inside one WMS transaction, so an exception raised for any one ASN rolls back the whole batch.
 * GetLpnCode draws LPN codes from the number rule named in the ASN numbering config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Items;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Configs;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Packages;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Labels;
using CYVIVO.QMS.Common;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages;
using CYVIVO.Core;
using CYVIVO.Core.Configs;
using CYVIVO.DataSync.DataSyncPush;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnService : DomainService
    {
        /// <summary>
        /// Returns null for non-receipt ASNs and an empty string otherwise; an over-quantity line
        /// is reported by throwing, not through the returned text.
        /// </summary>
        public virtual string ValidatePurchaseOrderAmount(Asn asn)
        {
            var warnMsg = string.Empty;

            if (asn.OrderType != OrderType.Receipt) return null;
            // Reloads the ASN's lines by id to get the quantities as currently stored, so they can
            // be compared with the in-memory lines below.
            var asnDetaiListlQuery = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailList(asn.AsnDetailList.Select(p => p.Id).ToList());
            var poDtlSum = asnDetaiListlQuery.Where(p => (p.PurchaseOrderDetailId != null)).GroupBy(p => p.PurchaseOrderDetailId).Select(p => new { Id = p.Key, ExpectAmount = p.Sum(a => a.ExpectQty) }).ToDictionary(x => x.Id, x => x.ExpectAmount);
            // Same grouping over the in-memory lines: expected quantity per purchase-order line as
            // the caller now holds it.
            var poDtlAmount = asn.AsnDetailList.Where(p => (p.PurchaseOrderDetailId != null)).GroupBy(p => p.PurchaseOrderDetailId).Select(p => new { Id = p.Key, ExpectAmount = p.Sum(a => a.ExpectQty) }).ToDictionary(x => x.Id.Value, x => x.ExpectAmount);
            var itemIds = asn.AsnDetailList.Select(p => p.ItemId).Distinct().ToList();
            // With no line linked to a purchase order there is nothing to check.
            if (poDtlAmount.Count == 0) return warnMsg;
            var param = new EagerLoadOptions();
            param.LoadWith(PurchaseOrderDetail.PurchaseOrderProperty);
            param.LoadWithViewProperty();
            var purchaseOrderDetailList = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(poDtlAmount.Select(p => p.Key).ToList());

            var itemIOLimitList = AppRuntime.Service.Resolve<ItemExtController>().GetItemIOLimits(itemIds);

            var config = ConfigService.GetConfig<AsnIsEnabelConfigValue>(new AsnIsEnabelConfig(), typeof(Asn));
            purchaseOrderDetailList.ForEach(p =>
            {
                var itemIOLimit = itemIOLimitList.FirstOrDefault(a => a.ItemId == p.ItemId && a.WarehouseId == asn.WarehouseId);
                // Remaining quantity the PO line still allows, computed from the item's in/out
                // limit for the ASN's warehouse and the IsUpExpectQty config flag (false when no
                // config is found).
                var asnQty = AppRuntime.Service.Resolve<CommonCollectServcie>().CalculateRemainQty(p, itemIOLimit, config != null && config.IsUpExpectQty, false);

                // Adds back what this ASN's stored lines already hold for the PO line, then
                // subtracts the new quantity. Example: remaining 10, stored 4, new 15 gives 10 + 4
                // - 15 = -1, which throws.
                var amount = asnQty;
                if (poDtlSum.ContainsKey(p.Id))
                {
                    amount += poDtlSum[p.Id];
                }
                if (poDtlAmount.ContainsKey(p.Id))
                {
                    amount -= poDtlAmount[p.Id];
                }
                if (amount < 0)
                {

                    throw new ValidationException("采购订单[{0}]中物料[{1}]超过了采购预期数量[{2}]！".L10nFormat(p.PurchaseOrderNo, p.ItemCode, asnQty));
                }

            });
            return warnMsg;
        }

       
        /// <summary>
        /// Deletes ASNs that are all in Save state and for which CheckHasAsnDiskByAsnIds reports
        /// nothing; ids that match no ASN are skipped without error, unlike AuditAsn.
        /// </summary>
        public virtual void DeleteAsnList(List<double> asnIdList)
        {

            var asnQry = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
            // A single ASN outside Save state rejects the whole list before anything changes.
            if (asnQry.Any(p => p.AsnState != AsnState.Save)) throw new ValidationException("ASN单状态不是保存状态不能删除!".L10N());

            var hasAsnDisk = AppRuntime.Service.Resolve<AsnService>().CheckHasAsnDiskByAsnIds(asnIdList);
            if (hasAsnDisk) throw new ValidationException("有码盘明细,需要先取消码盘才能删除ASN单据".L10N());
            List<string> deletedNoList;
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                var asnDyDtlIdList = new List<double>();
                asnQry.ForEach(p =>
                {
                    if (p.AsnDeliveryDetailList.Count > 0)
                    {
                        // Passes the delivery lines and current prepare state to
                        // UpdatePoDetailData inside the same transaction, so that update rolls
                        // back if the later save fails.
                        UpdatePoDetailData(p.AsnDeliveryDetailList, p.PrepareState);
                    }

                    if (p.AsnDeliveryDetailList.Count > 0 && p.PrepareState == GoodsPrepareState.Delivery)
                    {
                        var ids = p.AsnDeliveryDetailList.Select(q => q.Id).Distinct().ToList();
                        asnDyDtlIdList.AddRange(ids);
                    }
                    p.PersistenceStatus = PersistenceStatus.Delete;
                });


                // All ASNs marked Delete are removed in one save within the transaction.
                RepositoryFactory.Save(asnQry);
                scope.Complete();
            }

            // Labels are removed by ASN number only after the transaction commits, so a failure
            // here leaves the ASN deletion in place.
            deletedNoList = asnQry.Select(p => p.No).ToList();
            AppRuntime.Service.Resolve<CYVIVO.WMS.Receipt.Labels.LabelController>().DeleteAsnLabels(deletedNoList);
        }


        /// <summary>
        /// Bulk-deletes ASNs by id directly in the database with no state check, PO update or label
        /// cleanup, unlike DeleteAsnList.
        /// </summary>
        public virtual void DeleteCancelAsnList(List<double> asnIdList)
        {
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Delete<Asn>().Where(s => asnIdList.Contains(s.Id)).Execute();
                scope.Complete();
            }
        }

        /// <summary>
        /// 获取LPN 
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetLpnCode(int amount)
        {
            var asnCfg = ConfigService.GetConfig<AsnNoConfigValue>(new AsnNoConfig(), typeof(Asn));

            // Both the config and its LPN rule must exist; the requested amount of codes is then
            // generated from the rule's id.
            if (asnCfg == null || asnCfg.AsnDetailLpnRule == null)
                throw new ValidationException("未找到LPN生成规则,请检查规则配置".L10N());

            // 取当前LPN；
            var lpnCodes = AppRuntime.Service.Resolve<CYVIVO.Common.NumberRules.NumberRuleController>().GenerateSegment(asnCfg.AsnDetailLpnRuleId.Value, amount);

            return lpnCodes.ToList();
        }

        public virtual void AuditAsn(List<double> asnIdList)
        {

            var asnQry = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);

            // A count below the number of ids means some id matched no ASN, and the whole request
            // is refused.
            if (asnQry.Count() < asnIdList.Count)
            {
                throw new ValidationException("您想审核的ASN单不存在于系统！".L10N());
            }
            // The shared validation runs before any state change; AuditAsnData does not run it
            // again.
            AppRuntime.Service.Resolve<AsnKitExtService>().ValidatAsnAuditData(asnQry);

            AuditAsnData(asnQry);
           

        }

       
        /// <summary>
        /// Item stock data, lots by code, warehouse settings and transaction functions by order
        /// type are loaded once before the loop and reused for every ASN and line.
        /// </summary>
        public virtual void AuditAsnData(EntityList<Asn> asnList)
        {
            var wareHouseExtController = AppRuntime.Service.Resolve<WareHouseExtController>();
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                var asnDyDtlIdList = new List<double>();
                var itemIds = asnList.SelectMany(p => p.AsnDetailList).Select(p => p.ItemId).Distinct().ToList();
                var lotCodes = asnList.SelectMany(p => p.AsnDetailList).Select(p => p.Lot).Distinct().ToList();
                var lotController = AppRuntime.Service.Resolve<LotController>();
                var itemStockDataDict = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds.Distinct().ToList()).ToDictionary(p => p.ItemId);
                // ToDictionary throws if two returned lots share a code.
                var lotDataDict = lotController.GetLot(lotCodes.Distinct().ToList()).ToDictionary(p => p.Code);
                var warehouseIds = asnList.Select(p => p.WarehouseId).Distinct().ToList();
                var whDict = wareHouseExtController.GetWareHouseExt(warehouseIds).ToDictionary(p => p.WarehouseId);
                var funs = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByTypes(asnList.Select(f => f.OrderType.ToString()).ToList());
                var orderType = funs.FirstOrDefault()?.OrderType;

                asnList.ForEach(p =>
                {
                    // The function whose code equals the order type name decides whether lines
                    // need incoming QC; with no match, no QC flag is set.
                    var fun = funs.FirstOrDefault(f => f.Code == p.OrderType.ToString());

                    if (p.IsEnableDelivery)
                    {
                        if (p.AsnDetailList.Count > 0)
                        {
                            // Each item's delivered expected quantity must equal its receipt-line
                            // expected quantity. Only items present in delivery lines are visited,
                            // so the total check below catches extra receipt items: delivery A=5
                            // against receipt A=5, B=3 passes here but fails 5 vs 8 there.
                            var itemList = p.AsnDeliveryDetailList.GroupBy(a => a.ItemId).Select(a => new { Id = a.Key, Qty = a.Sum(s => s.ExpectQty) }).ToList();

                            itemList.ForEach(d =>
                            {
                                var itemQty = p.AsnDetailList.Where(a => a.ItemId == d.Id).Sum(a => a.ExpectQty);

                                if (d.Qty != itemQty) throw new ValidationException("送货明细预期汇总数量:[{0}]与收货明细预期汇总数量:[{1}]不一致!".L10nFormat(d.Qty, itemQty));

                            });

                            var deliveryQty = p.AsnDeliveryDetailList.Sum(s => s.ExpectQty);
                            var detailQty = p.AsnDetailList.Sum(s => s.ExpectQty);

                            if (deliveryQty != detailQty) throw new ValidationException("送货明细预期汇总数量:[{0}]与收货明细预期汇总数量:[{1}]不一致!".L10nFormat(deliveryQty, detailQty));

                        }

                        if (p.AsnDeliveryDetailList.Count > 0 && p.PrepareState != GoodsPrepareState.Delivery)
                        {
                            var ids = p.AsnDeliveryDetailList.Select(q => q.Id).Distinct().ToList();
                            asnDyDtlIdList.AddRange(ids);
                        }
                        var qcFlag = fun?.IsQc ?? false;
                        if (qcFlag) p.AsnDeliveryDetailList.ForEach(f => f.IsNeedIqc = true);
                    }

                    // These state changes apply to every ASN in the list, whether or not delivery
                    // is enabled.
                    p.AsnState = AsnState.Audit;
                    p.PrepareState = GoodsPrepareState.Delivered;

                    // With delivery enabled but no receipt lines, the ASN is flagged as delivered.
                    if (p.IsEnableDelivery && p.AsnDetailList.Count == 0)
                        p.IsDelivery = true;

                    p.AsnDetailList.ForEach(q =>
                    {
                        if (fun?.IsQc ?? false) q.IsNeedIqc = true;
                        q.AsnState = AsnState.Audit;
                        // Only an empty string is rejected here; a null extended property passes
                        // this check.
                        if (q.ItemEnableExtendProperty && q.ItemExtProp=="")
                        {
                            throw new ValidationException("ASN单号[{0}]的物料编号[{1}]已启用扩展属性，扩展属性栏位不能空".L10nFormat(p.No,q.Item.Code));
                        }
                        // CheckLotData receives null stock data when the item has none in the
                        // dictionary.
                        itemStockDataDict.TryGetValue(q.ItemId, out var itemStockData);
                        CheckLotData(itemStockData, q);

                        lotDataDict.TryGetValue(q.Lot, out var lot);

                        // An unknown lot is created unless its code is LotDefault; a known lot
                        // with no item is accepted for any line, but one tied to another item or
                        // extended property stops the audit.
                        if (lot == null)
                        {
                            if (q.Lot != "LotDefault")
                            {
                                AppRuntime.Service.Resolve<AsnService>().InsertLot(q, true);
                            }
                        }
                        else if (lot.ItemId != null && (lot.ItemId != q.ItemId || lot.ItemExtProp != q.ItemExtProp))
                        {
                            throw new ValidationException("物料生产批次[{0}]已经被其他物料+物料扩展属性占用".L10nFormat(lot.Code));
                        }

                        // Existing lots take the line's LotAtt01 and LotAtt04 and are saved at
                        // once inside the transaction; with several lines on one lot, the last
                        // line's values remain.
                        if (lot != null)
                        {
                            lot.LotAtt01 = q.LotAtt01;
                            lot.LotAtt04 = q.LotAtt04;
                            RepositoryFactory.Save(lot);
                        }
                        
                        
                    });
                    whDict.TryGetValue(p.WarehouseId, out var wh);
                    // When the ASN's warehouse has IsRelease set, the ASN is marked released by
                    // the current user at audit time.
                    if (wh != null && wh.IsRelease)
                    {
                        p.IsRelease = true;
                        p.ReleaserId = AppRuntime.IdentityId;
                        p.ReleaseDate = DateTime.Now;
                    }
                });
                RepositoryFactory.Save(asnList);
                // Only ASNs whose IsRelease is true after this pass, including any released
                // earlier, update their purchase-order receiving state, still inside the
                // transaction.
                var putAway = new EntityList<Asn>();
                putAway.AddRange(asnList.Where(p => p.IsRelease));
                UpdatePuchaseOrderReceivingState(putAway);
                scope.Complete();
            }
        }

        /// <summary>
        /// 收货审核通过时把ASN,ASN DETAIL状态更改成 已完成
        /// </summary>
        /// <param name="asnIdList"></param>
        public virtual void QualityAuditAsn(List<double> asnIdList)
        {
            var asnQry = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);

            if (asnQry.Count() < asnIdList.Count)
            {
                throw new ValidationException("您想审核的ASN单不存在于系统！".L10N());
            }
            AppRuntime.Service.Resolve<AsnKitExtService>().ValidatAsnAuditData(asnQry);

            QualityAuditAsnData(asnQry);

            // One push message per ASN is sent only after QualityAuditAsnData returns; a missing
            // work order is sent as 0.
            foreach (var p in asnQry)
            {
                var retAsnAuditMsg = new CYVIVO.EventMessages.DataTrace.PushMsg.RetAsn.RetAsnAuditMsg
                {
                    AsnId = p.Id,
                    WorkOrderId = p.WorkOrderId.GetValueOrDefault(),
                    EmployeeId = AppRuntime.IdentityId
                };
                AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg<CYVIVO.EventMessages.DataTrace.PushMsg.RetAsn.RetAsnAuditMsg>(retAsnAuditMsg);
            }

        }
    }
}
