using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.QueryOption;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Asns;
using CYVIVO.Packages;
using CYVIVO.Util;
using CYVIVO.Inventory.OnHands;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Commom;
using System.Transactions;
using CYVIVO.Rbac;
using CYVIVO.EventMessages.ERPInterface.Request;
using CYVIVO.WMS.ShipCheck;
using CYVIVO.QMS.SampleOrders;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.Items;
using CYVIVO.Suppliers;
using CYVIVO.Customers;
using CYVIVO.Resources;
using CYVIVO.Event;
using CYVIVO.ERPInterface.Data.Transaction;
using CYVIVO.Packages.Packings;
using CYVIVO.Inventory.CheckOrders;
using CYVIVO.WMS.Common;
using CYVIVO.Enterprises.Organizations;
using CYVIVO.WMS.Receipt.StorageLocations;
using CYVIVO.Items.ItemSecondUnits;
using CYVIVO.Util.Numerables;
using CYVIVO.Packages.Barcodes;
using CYVIVO.Event.Serialize;
using CYVIVO.ERPInterface.Data.SaveOrder;
using CYVIVO.Interfaces.Settings.DataSource;
using CYVIVO.Interfaces.Data.ResponseType;
using CYVIVO.Domain.Entities;
using CYVIVO.EventMessages.MES.TaskManagement.Requests;
using CYVIVO.Services;
using CYVIVO.EventMessages.MES.TaskManagement;
using CYVIVO.Enterprises;
using CYVIVO.Enterprises.Plants;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Equipments;
using CYVIVO.Packages.ItemLabels.Datas;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Receipt.Services;
using CYVIVO.Domain.Utils;
using CYVIVO.LES.Carriers;
using CYVIVO.Warehouses.HpOrders;
using CYVIVO.QMS.TestResults;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.DataSync;
using CYVIVO.Settings.GlobalSettings;
using CYVIVO.Interfaces.Settings;
using CYVIVO.Commom.Entities;
using CYVIVO.QMS.TestResult;
using CYVIVO.EventMessages.MES.Barcodes;
using static CYVIVO.Util.I18n;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController,IAsnService
    {
        
        private const string ItemNeedPackingRuleMsg = "物料【{0}】需要配置包装规则";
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
            // Only rule ids above zero count. If any line carries one, only those rules load;
            // otherwise each item's default rule is loaded.
            var packageRuleIdList = remoteAsnDtls.Where(p => p.LPNPackageRuleId.HasValue && p.LPNPackageRuleId.Value > 0).Select(p => p.LPNPackageRuleId.Value).ToList();
            if (packageRuleIdList.Count > 0)
            {
                itemPackageRules = packageController.GetItemPackageRules(packageRuleIdList);
            }
            else
            {
                itemPackageRules = packageController.GetDefaultItemPackageRuleByItemId(itemList.Select(p => p.Id).Distinct().ToList());
            }

            EntityList<ItemPackageRuleDetail> itemPackageRuleDetails;
            // Same selection for rule details: explicit ids above zero win; otherwise the
            // master-unit details of the rules resolved above are used.
            var packageRuleDetailIdList = remoteAsnDtls.Where(p => p.LPNPackageRuleDetailId.HasValue && p.LPNPackageRuleDetailId.Value > 0).Select(p => p.LPNPackageRuleDetailId.Value).ToList();

            if (packageRuleDetailIdList.Count > 0)
            {
                itemPackageRuleDetails = packageController.GetItemPackageRuleDetails(packageRuleDetailIdList);
            }
            else
            {
                itemPackageRuleDetails = packageController.GetMasterUnitItemPackageRuleDetails(itemPackageRules.Select(p => p.Id).Distinct().ToList());
            }

            // A delivery-enabled ASN gets one delivery detail per item and extension property.
            // Otherwise lot lines are numbered first and non-lot lines continue after them.
            if (asn.IsEnableDelivery)
            {
                CreateByDelivery(asn, remoteAsnDtls, itemList, itemPackageRules, itemPackageRuleDetails, packingLabelList);
            }
            else
            {
                var stageLocation = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocation(asn.WarehouseId);

                var itemIdList = remoteAsnDtls.Select(p => p.ItemId).Distinct().ToList();
                var itemStockDataDic = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIdList).ToDictionary(p => p.ItemId);

                int lineNo = 1;
                // HasLotHandle returns the next free line number, and NoLotHandle continues from
                // it. Swapping or dropping the hand-off would restart or reorder line numbers.
                lineNo = HasLotHandle(asn, remoteAsnDtls, itemList, itemPackageRules, itemPackageRuleDetails, stageLocation, itemStockDataDic);
                NoLotHandle(asn, remoteAsnDtls, itemList, itemPackageRules, itemPackageRuleDetails, lineNo, stageLocation, itemStockDataDic);
            }
        }

        private void CreateByDelivery(Asn asn,List<RemoteAsnDTLEvent> remoteAsnDtls,EntityList<Item> itemList,EntityList<ItemPackageRule> itemPackageRules, EntityList<ItemPackageRuleDetail> itemPackageRuleDetails, EntityList<PackingLabelEx> packingLabelList)
        {
            // Lines are grouped by item and extension property, and ExpectQty is summed per group.
            // For example, lines of 10 and 5 for the same item and property give one delivery
            // detail expecting 15. The ERP warehouse comes from the first line of the group.
            var deltailRuleDeliveryList = remoteAsnDtls.GroupBy(p => new { p.ItemId, p.ItemExtPropName, p.ItemExtProp }).Select(p => new { p.Key.ItemId, ExpectQty = p.Sum(q => q.ExpectQty), p.Key.ItemExtPropName, p.Key.ItemExtProp, DetailList = p.ToList(), p.FirstOrDefault()?.ErpWarehouseId }).ToList();

            var itemLabelController = AppRuntime.Service.Resolve<ItemLabelController>();
            var sns = deltailRuleDeliveryList.SelectMany(p => p.DetailList).Select(p => p.SN).ToList();
            var itemLabelDataList = itemLabelController.GetItemLabelBaseDatas(sns);

            // ToDictionary throws if two label records share the same No.
            var itemLabelDataDic = itemLabelDataList.ToDictionary(p => p.No);
            for (int i = 0; i < deltailRuleDeliveryList.Count; i++)
            {

                var deliveryDtl = deltailRuleDeliveryList[i];

                var asnDeliveryDetail = new AsnDeliveryDetail();
                CreateDeliveryDetail(
                                        asn, 
                                        asnDeliveryDetail, 
                                        deliveryDtl.ItemId,
                                        deliveryDtl.ItemExtPropName,
                                        deliveryDtl.ExpectQty,
                                        deliveryDtl.ErpWarehouseId);
                asn.AsnDeliveryDetailList.Add(asnDeliveryDetail);

                var item = itemList.FirstOrDefault(p => p.Id == deliveryDtl.ItemId);

                // The first rule found for the item is taken, so an item with several loaded rules
                // uses whichever comes first.
                var itemPackageRule = itemPackageRules.FirstOrDefault(p=>p.ItemId == deliveryDtl.ItemId);
                if (itemPackageRule == null) throw new ValidationException(ItemNeedPackingRuleMsg.L10nFormat(item.Code));

                // The detail must belong to the chosen rule, not merely to the same item.
                var itemPackageRuleDetail = itemPackageRuleDetails.FirstOrDefault(p => p.ItemPackageRuleId == itemPackageRule.Id);

                if (itemPackageRuleDetail == null) throw new ValidationException("物料【{0}】需要配置包装规则明细".L10nFormat(item.Code));

              

                // Within one group, either every line carries an LPN or none does. A group with
                // none keeps its delivery detail and gets no packing relations. A mixed group
                // throws below.
                var deliveryLpnDtls = deliveryDtl.DetailList.Where(p => string.IsNullOrEmpty(p.LPN) == false).ToList();

                if (!deliveryLpnDtls.Any())
                {
                    continue;
                }

                if (deliveryLpnDtls.Count != deliveryDtl.DetailList.Count) throw new ValidationException("LPN的汇总数量与明细数量不一致！".L10N());

                var packingRelations = new EntityList<PackingRelation>();

                // The master unit of the rule becomes the pack unit of every relation built for
                // this group.
                var msUnit = AppRuntime.Service.Resolve<PackageController>().GetMasterItemPackageRuleDetail(itemPackageRule.Id).PackageUnitId;

                var barcodes = AppRuntime.Service.Resolve<IBarcode>().GetBarcodeInfo(deliveryLpnDtls.Select(p => p.SN).ToList());


                var parNos = new List<string>();

                // One packing relation is built per LPN and item. Expected, PackQty and
                // DecreaseQty all equal the number of lines, which is one per label, under that
                // LPN.
                deliveryLpnDtls.GroupBy(p => new { No = p.LPN, ItemId = p.ItemId }).ForEach(m =>
                {
                   

                    var barData = barcodes.Where(p => p.ItemId == m.Key.ItemId && p.LPN == m.Key.No).ToList();
                    // The item unit quantity is taken from the first line of the LPN group.
                    var qtyUn = m.FirstOrDefault(p => p.ItemId == m.Key.ItemId).ItemUnitQty;

                    // Each label quantity is rounded to the number of decimals in its ItemQty
                    // before summing. With the default to-even rounding, 2.345 at 2 decimals gives
                    // 2.34. An SN with no label data aborts the whole build.
                    var sum = (m.Sum(p =>
                    {
                        var labelData = itemLabelDataDic.GetValueOrDefault(p.SN);
                        if(labelData == null)
                        {
                            throw new ValidationException($"{p.SN} 条码不存在。");
                        }
                        return decimal.Round(labelData.Qty,labelData.ItemQty);
                    }));
                    var parBar = new PackingRelation()
                    {
                        Id = IdGenerator.NextId(),
                        ItemId = m.Key.ItemId,
                        LuCode = m.Key.No,
                        PackageQty = sum,
                        Expected = m.Count(),
                        PackQty = m.Count(),
                        DecreaseQty = m.Count(),
                        ItemPackUnitId = msUnit,
                        Barcode = m.Key.No,
                        LabelType = PackingLabelType.Package,
                        IsEnable = true,
                        ItemPackUnitQty = qtyUn,
                        
                    };
                    parNos.Add(m.Key.No);
                    parBar.SetDefaultAuditPropertiesWithoutLastOperate();
                    packingRelations.Add(parBar);
                });

                // This check runs only after all relations exist. Any disabled barcode whose
                // number equals an LPN rejects the whole delivery line.
                packingRelations.ForEach(p =>
                {
                    if (barcodes.Any(m => m.BarcodeNo == p.LuCode && m.IsEnable == false))
                    {
                        throw new ValidationException($"LPN: {p.LuCode} 已失效");
                    }
                });


                packingLabelList.Where(p => p.PackageNo.IsNotEmpty()).ForEach(p => CreatePackingLabelWithLine(p, asnDeliveryDetail));
            }
           

        }
        private void CreateDeliveryDetail(Asn asn,AsnDeliveryDetail asnDeliveryDetail,double itemId, string itemExtPropName, decimal expectQty, double? erpWarehouseId)
        {
            asnDeliveryDetail.AsnId = asn.Id;
            asnDeliveryDetail.GenerateId();
            asnDeliveryDetail.ItemId = itemId;
            asnDeliveryDetail.ItemExtPropName = itemExtPropName;
            // Receive and cancel quantities always start at zero; only the expected quantity comes
            // from the grouped lines.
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
            // Returns null without querying when no work order id is given, and also when the
            // order or its customer is not found.
            if (!workId.HasValue)
                return null;

            EagerLoadOptions option = new EagerLoadOptions();
            // The customer is eager-loaded so its name is read from the same query.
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
        int HasLotHandle(Asn asn, List<RemoteAsnDTLEvent> remoteAsnDtls, EntityList<Item> itemList, EntityList<ItemPackageRule> itemPackageRules, EntityList<ItemPackageRuleDetail> itemPackageRuleDetails, Warehouses.StorageLocation stageLocation, Dictionary<double, ItemStockData> itemStockDataDic)
        {
            int lineNo = 1;
            // Only lines with a non-empty SourceLot are handled here; NoLotHandle takes the rest,
            // so each line lands in exactly one path.
            var hasLotDetails = remoteAsnDtls.Where(p => p.SourceLot.IsNotEmpty()).ToList();
            if (hasLotDetails.Any())
            {
                var hasLotNoSnDetails = new List<RemoteAsnDTLEvent>();
                var hasLotSnDetails = new List<RemoteAsnDTLEvent>();

                foreach (var item in hasLotDetails)
                {
                    itemStockDataDic.TryGetValue(item.ItemId, out var itemStockData);

                    // Items with no stock data share the first list with SN-managed items.
                    if (itemStockData == null || itemStockData.IsSnManage)
                        hasLotNoSnDetails.Add(item);
                    else
                        hasLotSnDetails.Add(item);
                }

                // lineNo is passed by ref and also reassigned from the return value, so the second
                // call continues numbering after the first.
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
        void CreateAsnDetailSetDetailData(Asn asn, AsnDetail asnDetail, Warehouses.StorageLocation stageLocation, Packages.ItemPackageRule itemPackageRule, Packages.ItemPackageRuleDetail itemPackageRuleDetail, string lineNo, Item item,string lotCode,Dictionary<string,Lot> lotDics)
        {
            // Every other field is set before the lot lookup, so a missing lot throws with the
            // detail already partly filled.
            asnDetail.GenerateId();

            asnDetail.LineNo = lineNo;
            // Volume and weight scale the item's unit values by ExpectQty, with a missing unit
            // value counted as 0. For example, 12 × 0.5 gives 6. ExpectQty must be set before this
            // call.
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

            if (lotDics.TryGetValue(lotCode, out var sourceLot))
            {
                asnDetail.Lot = sourceLot.Code;
                asnDetail.LotAtt01 = sourceLot.LotAtt01;
                asnDetail.LotAtt02 = sourceLot.LotAtt02;
                // The lot's LotAtt03 is stored as CollectDate; there is no LotAtt03 on the detail.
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
                // These fields mark the line as a return against an existing source lot and copy
                // that lot's extension property over the incoming one.
                asnDetail.IsReturnSourceLot = true;
                asnDetail.SourceLotId = sourceLot.Id;
                asnDetail.ItemExtProp = sourceLot.ItemExtProp;
                asnDetail.ItemExtPropName = sourceLot.ItemExtPropName;
            }
            else
            {
                throw new ValidationException("退料批次号[{0}]不存在".L10nFormat(lotCode));
            }
        }

        /// <summary>
        ///  非lot物料入库
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="remoteAsnDtls"></param>
        /// <param name="itemList"></param>
        /// <param name="itemPackageRules"></param>
        /// <param name="itemPackageRuleDetails"></param>
        /// <param name="lineNo"></param>
        void NoLotHandle(Asn asn, List<RemoteAsnDTLEvent> remoteAsnDtls, EntityList<Item> itemList, EntityList<ItemPackageRule> itemPackageRules, EntityList<ItemPackageRuleDetail> itemPackageRuleDetails, int lineNo, Warehouses.StorageLocation stageLocation, Dictionary<double, ItemStockData> itemStockDataDic)
        {
            // This is the complement of the SourceLot filter in HasLotHandle.
            var noLotDetails = remoteAsnDtls.Where(p => !p.SourceLot.IsNotEmpty()).ToList();
            if (noLotDetails.Any())
            {
                var noLotNoSnDetails = new List<RemoteAsnDTLEvent>();
                var noLotSnDetails = new List<RemoteAsnDTLEvent>();

                foreach (var item in noLotDetails)
                {
                    itemStockDataDic.TryGetValue(item.ItemId, out var itemStockData);

                    // The same split as the lot path: missing stock data goes with SN-managed
                    // items.
                    if (itemStockData == null || itemStockData.IsSnManage)
                        noLotNoSnDetails.Add(item);
                    else
                        noLotSnDetails.Add(item);
                }
                lineNo = HandleNoLot(true, noLotNoSnDetails, ref lineNo);
                lineNo = HandleNoLot(false, noLotSnDetails, ref lineNo);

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
            var packingLabelEx = new PackingLabelEx();
            packingLabelEx.GenerateId();
            // A new label is its own root, so RootId equals its own Id.
            packingLabelEx.RootId = packingLabelEx.Id;
            packingLabelEx.No = no;
            packingLabelEx.Qty = qty;
            packingLabelEx.PackageNo = packageNo;
            // The event may be null; its fields then stay null, and SetQty and XPlateQty fall back
            // to 0.
            packingLabelEx.ProductionDate = remoteAsnDTLEvent?.LotAtt01;
            packingLabelEx.InvalidDate = remoteAsnDTLEvent?.LotAtt02;
            packingLabelEx.ProductBatch = remoteAsnDTLEvent?.LotAtt04;
            packingLabelEx.AsnNo = asn.No;
            packingLabelEx.OrderNo = remoteAsnDTLEvent?.WorkNo;
            // The generate date uses local server time.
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
            packingLabelEx.SetQty = remoteAsnDTLEvent?.SetQty ?? 0;
            packingLabelEx.XPlateQty = remoteAsnDTLEvent?.XPlateQty ?? 0;
            // Labels built here are always marked as sequence labels and start unprinted with zero
            // print times.
            packingLabelEx.IsSequence = true;         
            packingLabelEx.IsSample = remoteAsnDTLEvent?.FEvtatroSfyj;
            packingLabelEx.UDI = remoteAsnDTLEvent?.UDI;      
           
            
            packingLabelList.Add(packingLabelEx);

            
        }

        

        /// <summary>
        /// Order types 10 and 20 require an enterprise.
        /// </summary>
        private bool GetEnterpriseRequire(int orderType)
        {
            return (orderType == 10 || orderType == 20);
        }

        /// <summary>
        /// Only order type 40 requires a customer.
        /// </summary>
        private bool GetCustomerRequire(int orderType)
        {
            return orderType == 40;
        }
        /// <summary>
        /// Every other order type requires a supplier, so exactly one of the three checks is true
        /// for any order type.
        /// </summary>
        private bool GetSupplierRequire(int orderType)
        {
            return !GetCustomerRequire(orderType) && !GetEnterpriseRequire(orderType);
        }




    }
}
