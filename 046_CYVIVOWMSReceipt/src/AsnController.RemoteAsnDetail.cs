/*
 * Builds the receipt lines of an ASN from remote ASN detail events. CreateAsnDetail picks the
 * package rules and rule details from the ids the events carry, or falls back to the defaults. It
 * then hands everything to the delivery path, or to the lot path followed by the no-lot path,
 * which share one running line number. The remaining methods fill in a single entity each: a
 * delivery detail, an ASN detail copied from a return source lot, or a packing label added to a
 * caller's list. One helper reads a work order's customer name.
 */
using CYVIVO.Core;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Packages;
using CYVIVO.Util;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Commom;
using System.Transactions;
using CYVIVO.Rbac;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Event;
using CYVIVO.Packages.Packings;
using CYVIVO.WMS.Common;
using CYVIVO.Services;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Equipments;
using CYVIVO.Packages.ItemLabels.Datas;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.DataSync;
using CYVIVO.Commom.Entities;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController,IAsnService
    {
        
        /// <summary>
        /// ASN明细处理
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="remoteAsnEvent"></param>
        /// <param name="remoteAsnDtls"></param>
        /// <param name="itemList"></param>
        /// <param name="packingLabelList"></param>
        public virtual void CreateAsnDetail(Asn asn, RemoteAsnEvent remoteAsnEvent, List<RemoteAsnDTLEvent> remoteAsnDtls, EntityList<Item> itemList, EntityList<PackingLabelEx> packingLabelList)
        {
            var packageController = AppRuntime.Service.Resolve<PackageController>();

            SetItemExtPorpName(remoteAsnDtls);

            EntityList<ItemPackageRule> itemPackageRules;
            // Only positive LPNPackageRuleId values count. If even one detail carries one, only
            // the listed rules are loaded and the default-rule fallback is skipped for every other
            // item.
            var packageRuleIdList = remoteAsnDtls.Where(p => p.LPNPackageRuleId.HasValue && p.LPNPackageRuleId.Value > 0).Select(p => p.LPNPackageRuleId.Value).ToList();
            if (packageRuleIdList.Count > 0)
            {
                itemPackageRules = packageController.GetItemPackageRules(packageRuleIdList);
            }
            else
            {
                // Used only when no detail names a rule: the default rule of each distinct item in
                // itemList.
                itemPackageRules = packageController.GetDefaultItemPackageRuleByItemId(itemList.Select(p => p.Id).Distinct().ToList());
            }

            EntityList<ItemPackageRuleDetail> itemPackageRuleDetails;
            // Rule details follow the same pattern: use the explicit positive ids if any exist,
            // otherwise use the master-unit details of whichever rules were chosen above.
            var packageRuleDetailIdList = remoteAsnDtls.Where(p => p.LPNPackageRuleDetailId.HasValue && p.LPNPackageRuleDetailId.Value > 0).Select(p => p.LPNPackageRuleDetailId.Value).ToList();

            if (packageRuleDetailIdList.Count > 0)
            {
                itemPackageRuleDetails = packageController.GetItemPackageRuleDetails(packageRuleDetailIdList);
            }
            else
            {
                itemPackageRuleDetails = packageController.GetMasterUnitItemPackageRuleDetails(itemPackageRules.Select(p => p.Id).Distinct().ToList());
            }

            // packingLabelList is passed on only in the delivery branch; the lot and no-lot paths
            // never receive it.
            if (asn.IsEnableDelivery)
            {
                CreateByDelivery(asn, remoteAsnDtls, itemList, itemPackageRules, itemPackageRuleDetails, packingLabelList);
            }
            else
            {
                // Every non-delivery detail is received into the warehouse's stage storage
                // location.
                var stageLocation = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocation(asn.WarehouseId);

                var itemIdList = remoteAsnDtls.Select(p => p.ItemId).Distinct().ToList();
                // Stock data is keyed by ItemId, so ToDictionary throws if GetItemStockData
                // returns two entries for the same item.
                var itemStockDataDic = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIdList).ToDictionary(p => p.ItemId);

                int lineNo = 1;
                // The initial 1 is overwritten at once. HasLotHandle returns 1 when no detail has
                // a source lot, so NoLotHandle then starts numbering at 1.
                lineNo = HasLotHandle(asn, remoteAsnDtls, itemList, itemPackageRules, itemPackageRuleDetails, stageLocation, itemStockDataDic);
                NoLotHandle(asn, remoteAsnDtls, itemList, itemPackageRules, itemPackageRuleDetails, lineNo, stageLocation, itemStockDataDic);
            }
        }

        /// <summary>
        /// Fills the passed AsnDeliveryDetail in place and returns nothing; the caller owns adding
        /// it to a collection.
        /// </summary>
        private void CreateDeliveryDetail(Asn asn,AsnDeliveryDetail asnDeliveryDetail,double itemId, string itemExtPropName, decimal expectQty, double? erpWarehouseId)
        {
            // AsnId is assigned before GenerateId, and the received and cancelled quantities start
            // at zero, so the whole expected quantity is open.
            asnDeliveryDetail.AsnId = asn.Id;
            asnDeliveryDetail.GenerateId();
            asnDeliveryDetail.ItemId = itemId;
            asnDeliveryDetail.ItemExtPropName = itemExtPropName;
            asnDeliveryDetail.ExpectQty = expectQty;
            asnDeliveryDetail.ReceiveQty = 0;
            asnDeliveryDetail.CancelQty = 0;
            asnDeliveryDetail.ToErpWarehouseId = erpWarehouseId;
        }


        /// <summary>
        /// 根据工单获取客户名称
        /// </summary>
        /// <param name="workId"></param>
        /// <returns></returns>
        private string GetCustomerByWorkOrderId(double? workId)
        {
            // Returns null when no work order id is given, when no order matches, or when the
            // order has no customer.
            if (!workId.HasValue)
                return null;

            // Customer is eager-loaded so that reading Customer.Name below uses data fetched with
            // the order.
            EagerLoadOptions option = new EagerLoadOptions();
            option.LoadWith(WorkOrder.CustomerProperty);
            var workOrder = Query<WorkOrder>().Where(t => t.Id == workId).FirstOrDefault(option);

            if (workOrder != null)
            {
                return workOrder.Customer?.Name;
            }
            return null;
        }

        /// <summary>
        ///  LOT管理物料
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="remoteAsnDtls"></param>
        /// <param name="itemList"></param>
        /// <param name="itemPackageRules"></param>
        /// <param name="itemPackageRuleDetails"></param>
        /// <param name="stageLocation"></param>
        /// <param name="itemStockDataDic"></param>
        /// <returns></returns>
        int HasLotHandle(Asn asn, List<RemoteAsnDTLEvent> remoteAsnDtls, EntityList<Item> itemList, EntityList<ItemPackageRule> itemPackageRules, EntityList<ItemPackageRuleDetail> itemPackageRuleDetails, CYVIVO.Warehouses.StorageLocation stageLocation, Dictionary<double, ItemStockData> itemStockDataDic)
        {
            // Stays 1 when no detail has a source lot, which makes the method a no-op that returns
            // the starting line number.
            int lineNo = 1;
            // Details with a non-empty SourceLot take this path; the rest are left for
            // NoLotHandle.
            var hasLotDetails = remoteAsnDtls.Where(p => p.SourceLot.IsNotEmpty()).ToList();
            if (hasLotDetails.Any())
            {
                var hasLotNoSnDetails = new List<RemoteAsnDTLEvent>();
                var hasLotSnDetails = new List<RemoteAsnDTLEvent>();

                foreach (var item in hasLotDetails)
                {
                    // TryGetValue leaves itemStockData null for an item with no stock entry.
                    itemStockDataDic.TryGetValue(item.ItemId, out var itemStockData);

                    // Items without stock data and SN-managed items go to the list that is later
                    // passed with isManageSn true. All other lot details go to the list passed
                    // with false.
                    if (itemStockData == null || itemStockData.IsSnManage)
                        hasLotNoSnDetails.Add(item);
                    else
                        hasLotSnDetails.Add(item);
                }

                // lineNo is passed by ref and also reassigned from the return value, so the second
                // call continues numbering after the first.
                // 批次明细的上下文，交给 AddAsnDetail 逐组生成收货明细
                var context = new AddAsnDetailContext { hasLotDetails = hasLotDetails, asn = asn, itemList = itemList, itemPackageRules = itemPackageRules, itemPackageRuleDetails = itemPackageRuleDetails, itemStockDataDic = itemStockDataDic, stageLocation = stageLocation };
                // The local function copies the running number into the shared context before each
                // AddAsnDetail call. The context is passed by ref, so both groups reuse one
                // context and one counter.
                int HandleHasLot(bool isManageSn, List<RemoteAsnDTLEvent> data, ref int no)
                {
                    context.lineNo = no;
                    return no = AddAsnDetail(isManageSn, data, ref context);
                }
                // The true group is numbered first, so its lines always come before those of the
                // false group.
                lineNo = HandleHasLot(true, hasLotNoSnDetails, ref lineNo);
                lineNo = HandleHasLot(false, hasLotSnDetails, ref lineNo);
            }

            return lineNo;

        }

        /// <summary>
        ///  编辑送货单据项目的属性
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDetail"></param>
        /// <param name="stageLocation"></param>
        /// <param name="itemPackageRule"></param>
        /// <param name="itemPackageRuleDetail"></param>
        /// <param name="lineNo"></param>
        /// <param name="item"></param>
        /// <param name="lotCode"></param>
        /// <param name="lotDics"></param>
        void CreateAsnDetailSetDetailData(Asn asn, AsnDetail asnDetail, CYVIVO.Warehouses.StorageLocation stageLocation, Packages.ItemPackageRule itemPackageRule, Packages.ItemPackageRuleDetail itemPackageRuleDetail, string lineNo, Item item,string lotCode,Dictionary<string,Lot> lotDics)
        {
            // Expects ExpectQty to be set already, because volume and weight below are derived
            // from it.
            asnDetail.GenerateId();

            asnDetail.LineNo = lineNo;
            // A missing item volume or weight counts as 0. For example, ExpectQty 10 with Volume
            // 0.5 gives a Volume of 5.
            asnDetail.Volume = asnDetail.ExpectQty * item.Volume.GetValueOrDefault();
            asnDetail.Weight = asnDetail.ExpectQty * item.Weight.GetValueOrDefault();
            asnDetail.AsnState = asn.AsnState;
            asnDetail.ReceiveStorageLocationId = stageLocation.Id;
            asnDetail.ReceiveStorageLocation = stageLocation;
            asnDetail.ItemPackageRuleId = itemPackageRule.Id;
            asnDetail.ItemPackageRule = itemPackageRule;
            asnDetail.ItemId = item.Id;
            asnDetail.Item = item;
            asnDetail.ItemPackageRuleDetailId = itemPackageRuleDetail.Id;
            asnDetail.ItemPackageRuleDetail = itemPackageRuleDetail;
            asnDetail.ItemPackQty = itemPackageRuleDetail.Qty;
            asnDetail.AsnId = asn.Id;
            asnDetail.Asn = asn;

            // The lot must already be in lotDics under lotCode. A null lotCode makes
            // Dictionary.TryGetValue throw ArgumentNullException.
            if (lotDics.TryGetValue(lotCode, out var sourceLot))
            {
                asnDetail.Lot = sourceLot.Code;
                asnDetail.LotAtt01 = sourceLot.LotAtt01;
                asnDetail.LotAtt02 = sourceLot.LotAtt02;
                // The lot's LotAtt03 is copied into CollectDate rather than into a LotAtt03 field.
                asnDetail.CollectDate = sourceLot.LotAtt03;
                asnDetail.LotAtt04 = sourceLot.LotAtt04;
                asnDetail.LotAtt05 = sourceLot.LotAtt05;
                asnDetail.LotAtt06 = sourceLot.LotAtt06;
                asnDetail.LotAtt07 = sourceLot.LotAtt07;
                asnDetail.LotAtt08 = sourceLot.LotAtt08;
                asnDetail.LotAtt09 = sourceLot.LotAtt09;
                asnDetail.LotAtt10 = sourceLot.LotAtt10;
                asnDetail.LotAtt11 = sourceLot.LotAtt11;
                asnDetail.LotAtt12 = sourceLot.LotAtt12;
                // Marks the line as returning stock from a known source lot and links it by
                // SourceLotId. It also takes the lot's extended item properties in place of any
                // already set.
                asnDetail.IsReturnSourceLot = true;
                asnDetail.SourceLotId = sourceLot.Id;
                asnDetail.ItemExtProp = sourceLot.ItemExtProp;
                asnDetail.ItemExtPropName = sourceLot.ItemExtPropName;
            }
            else
            {
                // The id and the other fields are already set when this throws, so a caller that
                // catches it holds a partly filled detail.
                throw new ValidationException("退料批次号[{0}]不存在".L10nFormat(lotCode));
            }
        }


        /// <summary>
        /// 新增包装标签
        /// </summary>
        /// <param name="no"></param>
        /// <param name="qty"></param>
        /// <param name="remoteAsnDTLEvent"></param>
        /// <param name="asn"></param>
        /// <param name="packingLabelList"></param>
        /// <param name="packageUnitId"></param>
        /// <param name="packageNo"></param>
        /// <param name="itemPackageRule"></param>
        /// <param name="isMasterUnit"></param>
        public virtual void AddNotAsnDtlPackingLabelList(string no,decimal qty, RemoteAsnDTLEvent remoteAsnDTLEvent, Asn asn, EntityList<PackingLabelEx> packingLabelList, double packageUnitId, string packageNo, ItemPackageRule itemPackageRule,bool isMasterUnit = false)
        {
            // Builds one packing label and only appends it to the caller's list; no save happens
            // here.
            var packingLabelEx = new PackingLabelEx();
            packingLabelEx.GenerateId();
            // The label is its own root, so GenerateId must run before RootId copies the id.
            packingLabelEx.RootId = packingLabelEx.Id;
            packingLabelEx.No = no;
            packingLabelEx.Qty = qty;
            packingLabelEx.PackageNo = packageNo;
            // remoteAsnDTLEvent may be null. The event-sourced fields then become null, and SetQty
            // and XPlateQty fall back to 0.
            packingLabelEx.ProductionDate = remoteAsnDTLEvent?.LotAtt01;
            packingLabelEx.InvalidDate = remoteAsnDTLEvent?.LotAtt02;
            packingLabelEx.ProductBatch = remoteAsnDTLEvent?.LotAtt04;
            packingLabelEx.AsnNo = asn.No;
            packingLabelEx.OrderNo = remoteAsnDTLEvent?.WorkNo;
            packingLabelEx.GenerateDate = DateTime.Now;
            packingLabelEx.IsPrinted = false;
            packingLabelEx.PrintTimes = 0;
            packingLabelEx.IsScrapped = false;
            packingLabelEx.PrintDate = null;
            packingLabelEx.SupplierId = asn.SupplierId;
            packingLabelEx.CustomerId = asn.CustomerId;
            packingLabelEx.ItemPackageRuleId = itemPackageRule.Id;
            packingLabelEx.PackingTypeId = packageUnitId;
            packingLabelEx.ItemExtPropName = remoteAsnDTLEvent?.ItemExtPropName;
            packingLabelEx.ItemExtProp = remoteAsnDTLEvent?.ItemExtProp;
            // itemPackageRule, by contrast, is dereferenced without a check, so it must not be
            // null.
            packingLabelEx.SetQty = remoteAsnDTLEvent?.SetQty ?? 0;
            packingLabelEx.XPlateQty = remoteAsnDTLEvent?.XPlateQty ?? 0;
            packingLabelEx.IsSequence = true;         
            packingLabelEx.IsSample = remoteAsnDTLEvent?.FEvtatroSfyj;
            packingLabelEx.UDI = remoteAsnDTLEvent?.UDI;      
           
            
            // The label starts unprinted, with a print count of 0, not scrapped and flagged as
            // sequenced. GenerateDate uses local server time.
            packingLabelList.Add(packingLabelEx);

            
        }

        





    }
}
