/*
 * Covers three pieces of ASN work: quick delivery out of a virtual-warehouse ASN, a filtered ASN
 * report query, and building ASN detail lines from grouped remote detail events.
 * SaveQuickDeliveryData loads the chosen details and checks lot/LPN on-hand stock per group.
 * Inside one WMS transaction it then has the shipping order service create the outbound order and
 * writes the returned number onto those details. AddAsnDetail groups remote events into one
 * AsnDetail each, attaches package labels, and advances a line number held in a context struct
 * passed by ref.
 */
using CYVIVO.CSM;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.FeiShu.Trancefer;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Instances;
using CYVIVO.Items;
using CYVIVO.MES.TaskManagement;
using CYVIVO.PO;
using CYVIVO.Rbac;
using CYVIVO.Resources;
using CYVIVO.Util;
using CYVIVO.WMS.Receipt.Receipt.Models;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.RetReceipt;
using CYVIVO.WMS.Receipt.ViewModels;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.ViewModels;
using CYVIVO.WMS.Warehouses;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Packages;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController, IAsnService
    {
        #region CUD

        /// <summary>
        /// Turns the selected virtual-warehouse ASN details into an outbound order;
        /// quickDelivery.AsnId picks the header whose project, task and shipper also restrict the
        /// stock check.
        /// </summary>
        public virtual void SaveQuickDeliveryData(List<double> ids, QuickDeliveryViewModel quickDelivery)
        {
            
            var asn = Query<VirtualWhAsn>().Where(p => p.Id == quickDelivery.AsnId).FirstOrDefault();
            var details = GetVirtualWhAsnDetail(ids);
            // An empty or unmatched id list stops here, before any stock query or transaction is
            // opened.
            if (!details.Any())
            {
                throw new ValidationException("没有可用明细！".L10N());
            }
            var detailIds = details.Select(x => x.Id).Distinct().ToList();
       
            var itemIds = details.Select(x => x.ItemId).Distinct().ToList();
            var locationIds = details.Select(x => x.ReceiveStorageLocationId).Distinct().ToList();
            var lpns = details.Select(x => x.Lpn).Distinct().ToList();
            var lotCodes = details.Select(x => x.Lot).Distinct().ToList();
            // Each key list is distinct on its own, so this query can return item/location/LPN/lot
            // combinations no detail uses; the per-group filter below narrows to exact matches,
            // and also matches ItemExtProp, which this query does not.
            var lotLpnOnhands = Service.Resolve<InvOnhandController>().GetLotLpnOnhands(e => e.Where(p => itemIds.Contains(p.ItemId) && locationIds.Contains(p.StorageLocationId)
                                                                                                     && lpns.Contains(p.Lpn) && lotCodes.Contains(p.LotCode) && p.ProjectNo == asn.ProjectNo
                                                                                                     && p.TaskNo == asn.TaskNo && p.StorerCode == asn.ShipperCode));
            // Groups share item, extension property, location, LPN and lot; e.g. two details of
            // one group with actual quantities 3 and 4 need at least 7 available, so 6 available
            // throws.
            details.GroupBy(p => new { p.ItemId, p.ItemExtProp, p.ReceiveStorageLocationId, p.Lpn, p.Lot }).ForEach(f =>
            {
                var onhandQty = lotLpnOnhands.Where(p => p.ItemId == f.Key.ItemId && p.ItemExtProp == f.Key.ItemExtProp
                                                         && p.StorageLocationId == f.Key.ReceiveStorageLocationId
                                                         && p.Lpn == f.Key.Lpn && p.LotCode == f.Key.Lot).Sum(p => p.AvailableQty);
                // ActualQty is nullable; Sum skips null entries, so a group whose quantities are
                // all null needs no stock.
                if (onhandQty < f.Sum(p => p.ActualQty))
                    throw new ValidationException("物料{0}，物料批次号{1}可用数必须大于等于收货明细的实到数量！".L10nFormat(f.FirstOrDefault().Item.Code,f.FirstOrDefault().Lot));
            });
            // Validation runs before the transaction; the outbound order creation and the
            // DeliveryNo update then commit or roll back together, and leaving the scope without
            // Complete discards both.
            using (var txScope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                var outNo = Service.Resolve<IShippingOrder>().SaveQuickDeliveryData(SetOutSoParam(asn, quickDelivery, details));

                // An empty order number leaves the details untouched, but the transaction still
                // completes.
                if (!string.IsNullOrEmpty(outNo))
                {
                    DB.Update<VirtualWhAsnDetail>().Set(p => p.DeliveryNo, outNo).Where(p => detailIds.Contains(p.Id)).Execute();
                }
                txScope.Complete();
            }

        }

        /// <summary>
        /// Builds the outbound order request: header fields come from the ASN, order type and
        /// parties from the view model, and one line per ASN detail, with a null ActualQty sent as
        /// 0 and AsnNo plus LineNo kept as the link back to the source line.
        /// </summary>
        private OutSoParam SetOutSoParam(VirtualWhAsn asn, QuickDeliveryViewModel quickDelivery, EntityList<VirtualWhAsnDetail> asnDetails)
        {
            var outSoParam = new OutSoParam();
            outSoParam.ShipperCode = asn.ShipperCode;
            outSoParam.ShipperName = asn.ShipperName;
            outSoParam.WarehouseId = asn.WarehouseId;
            outSoParam.ProjectNo = asn.ProjectNo;
            outSoParam.TaskNo = asn.TaskNo;
            outSoParam.TransactionId = quickDelivery.TransactionId;
            outSoParam.OutSoDtlParams = asnDetails.Select(p => new OutSoDtlParam
            {
                ItemId = p.ItemId,
                ItemExtProp = p.ItemExtProp,
                Lot = p.Lot,
                ReceiveStorageLocationId = p.ReceiveStorageLocationId,
                Lpn = p.Lpn,
                ItemExtPropName = p.ItemExtPropName,
                ActualQty = p.ActualQty ?? 0,
                AsnNo = asn.No,
                AsnDtlLineNo = p.LineNo
            }).ToList();
            outSoParam.OrderType = quickDelivery.OrderType;
            outSoParam.SupplierId = quickDelivery.SupplierId;
            outSoParam.CustomerId = quickDelivery.CustomerId;
            outSoParam.EnterpriseId = quickDelivery.EnterpriseId;
            return outSoParam;
        }
        /// <summary>
        /// Each criterion is added only when set; text fields use substring matching, so "12"
        /// matches any No containing "12".
        /// </summary>
        public virtual EntityList<RetAsnReport> GetAsnReport(RetAsnReportViewCriteria criteria)
        {
            var query = this.Query<RetAsnReport>();
            if (!string.IsNullOrEmpty(criteria.No))
                query.Where(w => w.No.Contains(criteria.No));
            if (!string.IsNullOrEmpty(criteria.ItemName))
                query.Where(w => w.ItemName.Contains(criteria.ItemName));
            if (!string.IsNullOrEmpty(criteria.ItemCode))
                query.Where(w => w.ItemCode.Contains(criteria.ItemCode));
            if (!string.IsNullOrEmpty(criteria.WorkOrderNo))
                query.Where(w => w.WorkOrderNo.Contains(criteria.WorkOrderNo));
            if (!string.IsNullOrEmpty(criteria.Lot))
                query.Where(w => w.Lot.Contains(criteria.Lot));
            if (!string.IsNullOrEmpty(criteria.ItemManagerName))
                query.Where(w => w.ItemManagerName.Contains(criteria.ItemManagerName));
            if (!string.IsNullOrEmpty(criteria.EnterpriseName))
                query.Where(w => w.EnterpriseName.Contains(criteria.EnterpriseName));
            if (!string.IsNullOrEmpty(criteria.SN))
            {
                query.Where(w => w.SN.Contains(criteria.SN));
            }
            // Both date bounds are inclusive and either may be given alone.
            if (criteria.CreateRange.BeginValue.HasValue)
                query.Where(w => w.CreateDate >= criteria.CreateRange.BeginValue);
            if (criteria.CreateRange.EndValue.HasValue)
                query.Where(w => w.CreateDate <= criteria.CreateRange.EndValue);
            if (criteria.States?.Count > 0)
            {
                // States arrive as strings and are converted with Convert.ToInt32, so a
                // non-numeric entry throws FormatException; they are compared with AsnState cast
                // to int.
                var states = criteria.States.Cast<string>().Select(s => Convert.ToInt32(s)).ToList();
                if (states.Count > 0)
                {
                    query.Where(w => states.Contains((int)w.AsnState));
                }
            }
            // Sorting and paging come from the criteria, and view properties are eager-loaded with
            // the page.
            return query.OrderBy(criteria.OrderInfoList)
                        .ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// AddAsnDetail 的上下文：送货单、物料、包装规则、暂存库位与当前行号
        /// </summary>
        private struct AddAsnDetailContext
        {
            /// <summary>
            /// Remote detail events that carry a lot; they are the only input AddAsnDetail groups.
            /// </summary>
            public List<RemoteAsnDTLEvent> hasLotDetails;
            public Asn asn;
            public EntityList<Item> itemList;
            public EntityList<ItemPackageRule> itemPackageRules;
            public EntityList<ItemPackageRuleDetail> itemPackageRuleDetails;
            public Dictionary<double, ItemStockData> itemStockDataDic;
            public StorageLocation stageLocation;
            /// <summary>
            /// Next line number to assign; because the struct is passed by ref, increments made in
            /// AddAsnDetail are seen by the caller.
            /// </summary>
            public int lineNo;
        }

        /// <summary>
        /// Appends one AsnDetail per group of events to context.asn and returns the next free line
        /// number, which equals context.lineNo after the call.
        /// </summary>
        private int AddAsnDetail(bool isManageSn, List<RemoteAsnDTLEvent> data, ref AddAsnDetailContext context)
        {
            var logs = context.hasLotDetails.Select(p => p.SourceLot).Distinct().ToList();
            // Lots are keyed by code; ToDictionary throws if GetLot returns two lots with the same
            // code.
            var lots = Service.Resolve<LotController>().GetLot(logs).ToDictionary(p => p.Code);
            List<LotGroupData> groupInfo;
            // With SN management events are grouped without UDI, so differing UDIs merge into one
            // detail; otherwise UDI is part of the key and each UDI gets its own detail.
            if (isManageSn)
            {
                groupInfo = context.hasLotDetails
                             .GroupBy(p => new { p.ItemId, p.WorkNo, p.LPN, p.SourceLot, p.LotAtt06, p.LotAtt08, p.LotAtt09, p.LotAtt11, p.SnRemark })
                             .Select(p => new LotGroupData(p.Key.ItemId, p.Key.WorkNo, p.Key.LPN, p.Key.SourceLot, p.Key.LotAtt06,
                                   p.Key.LotAtt08, p.Key.LotAtt09, p.Key.LotAtt11, p.FirstOrDefault()?.FEvtatroSfyj, p.Sum(q => q.ExpectQty), p.Key.SnRemark, p.ToList(), p.FirstOrDefault()?.ErpWarehouseId, null)).ToList();
            }
            else
            {
                groupInfo = context.hasLotDetails
             .GroupBy(p => new { p.ItemId, p.WorkNo, p.LPN, p.SourceLot, p.LotAtt06, p.LotAtt08, p.LotAtt09, p.LotAtt11, p.SnRemark, p.UDI })
             .Select(p => new LotGroupData(p.Key.ItemId, p.Key.WorkNo, p.Key.LPN, p.Key.SourceLot, p.Key.LotAtt06,
                   p.Key.LotAtt08, p.Key.LotAtt09, p.Key.LotAtt11, p.FirstOrDefault()?.FEvtatroSfyj, p.Sum(q => q.ExpectQty), p.Key.SnRemark, p.ToList(), p.FirstOrDefault()?.ErpWarehouseId, p.Key.UDI)).ToList();
            }
            // Looked up once and written as FKH on every detail created here.
            var customerCode = GetCustomerByWorkOrderId(context.asn.WorkOrderId);

            foreach (var asnDetailTemp in groupInfo.Distinct())
            {
                #region 设置明细基本信息
                var item = context.itemList.FirstOrDefault(p => p.Id == asnDetailTemp.ItemId);
                // A missing package rule or rule detail for the item throws with the item code,
                // halting the whole batch.
                var rule = context.itemPackageRules.FirstOrDefault(p => p.ItemId == item.Id);
                if (rule == null) throw new ValidationException(ItemNeedPackingRuleMsg.L10nFormat(item.Code));
                var ruleDt = context.itemPackageRuleDetails.FirstOrDefault(p => p.ItemPackageRuleId == rule.Id);
                if (ruleDt == null) throw new ValidationException(ItemNeedPackingRuleMsg.L10nFormat(item.Code));
                context.itemStockDataDic.TryGetValue(item.Id, out ItemStockData itemStockData);
                AsnDetail asnDetail = new AsnDetail { ExpectQty = asnDetailTemp.ExpectQty };
                // The helper fills defaults from the ASN, stage location and package rule; the
                // assignments after it run afterwards so the grouped values prevail over whatever
                // it set.
                CreateAsnDetailSetDetailData(context.asn, asnDetail, context.stageLocation, rule, ruleDt, context.lineNo.ToString(), item, asnDetailTemp.Lot, lots);
                asnDetail.ExpectQty = asnDetailTemp.ExpectQty;
                asnDetail.OrderNo = asnDetailTemp.WorkNo;
                asnDetail.ItemId = asnDetailTemp.ItemId;
                asnDetail.Lpn = asnDetailTemp.Lpn;
                asnDetail.LotAtt06 = asnDetailTemp.LotAtt06;
                asnDetail.LotAtt08 = asnDetailTemp.LotAtt08;
                asnDetail.LotAtt09 = asnDetailTemp.LotAtt09;
                asnDetail.LotAtt11 = asnDetailTemp.LotAtt11;
                asnDetail.FKH = customerCode;
                asnDetail.SnRemark = asnDetailTemp.SnRemark;
                asnDetail.ToErpWarehouseId = asnDetailTemp.ErpWarehouseId;
                asnDetail.IsSample = asnDetailTemp.FEvtatroSfyj;
                asnDetail.Udi = asnDetailTemp.UDI;
                // The detail is attached to the ASN before labels are generated for it.
                context.asn.AsnDetailList.Add(asnDetail);
                #endregion
                #region 生成包装标识
                var snDetail = asnDetailTemp.DetailList.ToList();
                if (snDetail.Count > 0 && !(snDetail.Count == asnDetailTemp.DetailList.Count))
                {
                    throw new ValidationException("LPN的汇总数量与明细数量不一致！".L10N());
                }
                if (asnDetailTemp.DetailList.Any())
                    GetPackingLabel(context.asn, asnDetail, asnDetailTemp.DetailList);
                #endregion
                // E.g. starting at 10 with three groups, details get line numbers 10, 11 and 12
                // and the method returns 13.
                context.lineNo += 1;
            }
            return context.lineNo;
        }

        #endregion
    }
}
