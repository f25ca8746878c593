/*
 * Turns remote ASN detail events that carry no source lot into ASN detail lines on the given ASN,
 * one line per item and work-number pair. NoLotHandle filters and groups the events, then resolves
 * item, package rule and rule detail from the preloaded lists. It then either assigns the default
 * lot or builds a lot code, production date and expiry from item stock data. Each built detail is
 * appended to the ASN and handed to GetPackingLabel with its source events. The three Require
 * predicates map an order type to whether an enterprise, customer or supplier applies, and
 * supplier applies exactly when neither of the others does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Warehouses;
using CYVIVO.Inventory;
using CYVIVO.WMS.Common;
using CYVIVO.PO;
using CYVIVO.WMS.Shipment;
using CYVIVO.MES;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Packages;
using CYVIVO.CSM;
using CYVIVO.Rbac;
using CYVIVO.Dock;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.ShipPlan;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Core.Items;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Labels;
using CYVIVO.EventMessages;
using IronPython.Hosting;
using CYVIVO.DataSync;
using CYVIVO.WMS.Warehouses;
using CYVIVO.MES.TaskManagement;
using Microsoft.Scripting.Generation;
using System.IO.Compression;
using Newtonsoft.Json.Serialization;
using CYVIVO.QMS;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using Item = CYVIVO.Items.Item;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 采购/生产/客退退货  Controller
    /// </summary>
    public partial class AsnController : DomainController
    {
        /// <summary>
        /// 无批次处理
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="remoteAsnDtls"></param>
        private void NoLotHandle(Asn asn, List<RemoteAsnDTLEvent> remoteAsnDtls, EntityList<Item> itemList, EntityList<ItemPackageRule> itemPackageRules,
            EntityList<ItemPackageRuleDetail> itemPackageRuleDetails, int lineNo, StorageLocation stageLocation, Dictionary<double, ItemStockData> itemStockDataDic)
        {
            // Keeps only events whose SourceLot is empty; if none remain, the method adds nothing
            // to the ASN.
            var groupAsnDtls = remoteAsnDtls.Where(p => !p.SourceLot.IsNotEmpty()).ToList();
            if (groupAsnDtls.Any())
            {
                // Builds one entry per ItemId and WorkNo pair: ExpectQty is summed, LotAtt01 is
                // the latest non-null date (null if all are null), and the other fields come from
                // the first event. For example, events of quantity 3 and 4 for the same item and
                // work number give one entry of 7.
                var asnDetails = groupAsnDtls.GroupBy(p => new { p.ItemId, p.WorkNo })
                                .Select(p => new
                                {
                                    p.Key.ItemId,
                                    p.Key.WorkNo,
                                    LPN = p.FirstOrDefault()?.LPN,
                                    LotAtt01 = p.Where(s => s.LotAtt01.HasValue).Select(s => s.LotAtt01).Max(),
                                    LotAtt04 = p.FirstOrDefault()?.LotAtt04,
                                    LotAtt06 = p.FirstOrDefault()?.LotAtt06,
                                    LotAtt08 = p.FirstOrDefault()?.LotAtt08,
                                    LotAtt09 = p.FirstOrDefault()?.LotAtt09,
                                    LotAtt11 = p.FirstOrDefault()?.LotAtt11,
                                    ExpectQty = p.Sum(q => q.ExpectQty),
                                    DetailList = p.ToList(),
                                    ItemExtPropName = p.FirstOrDefault()?.ItemExtPropName,
                                    ItemExtProp = p.FirstOrDefault()?.ItemExtProp,
                                    SnRemark = p.FirstOrDefault()?.SnRemark,
                                }).Distinct().ToList();

                // The customer is resolved once from the ASN's work order and stamped as FKH on
                // every detail built below.
                string curAsnCustomerId = GetCustomerByWorkOrderId(asn.WorkOrderId);
                foreach (var asnDetailTemp in asnDetails)
                {
                    var item = itemList.FirstOrDefault(p => p.Id == asnDetailTemp.ItemId);
                    // Only the first package rule for the item and the first detail of that rule
                    // are used; a missing rule or rule detail raises a validation error naming the
                    // item code.
                    var itemPackageRule = itemPackageRules.FirstOrDefault(p => p.ItemId == item.Id);
                    if (itemPackageRule == null) throw new ValidationException(ItemNeedPackingRuleMsg.L10nFormat(item.Code));
                    var itemPackageRuleDetail = itemPackageRuleDetails.FirstOrDefault(p => p.ItemPackageRuleId == itemPackageRule.Id);
                    if (itemPackageRuleDetail == null) throw new ValidationException(ItemNeedPackingRuleMsg.L10nFormat(item.Code));
                    AsnDetail asnDetail = new AsnDetail();
                    asnDetail.GenerateId();
                    asnDetail.LineNo = lineNo.ToString();
                    asnDetail.ExpectQty = asnDetailTemp.ExpectQty;
                    // Volume and weight scale with the summed quantity, and a missing item value
                    // counts as zero: quantity 7 at volume 0.5 gives 3.5.
                    asnDetail.Volume = asnDetail.ExpectQty * item.Volume.GetValueOrDefault();
                    asnDetail.Weight = asnDetail.ExpectQty * item.Weight.GetValueOrDefault();
                    asnDetail.OrderNo = asnDetailTemp.WorkNo;
                    asnDetail.AsnState = asn.AsnState;
                    asnDetail.ReceiveStorageLocationId = stageLocation.Id;
                    asnDetail.ReceiveStorageLocation = stageLocation;
                    asnDetail.ItemPackageRuleId = itemPackageRule.Id;
                    asnDetail.ItemPackageRule = itemPackageRule;

                    asnDetail.ItemId = asnDetailTemp.ItemId;
                    asnDetail.ItemExtProp = asnDetailTemp.ItemExtProp;
                    asnDetail.ItemExtPropName = asnDetailTemp.ItemExtPropName;
                    asnDetail.Item = item;
                    asnDetail.ItemPackQty = itemPackageRuleDetail.Qty;
                    asnDetail.ItemPackageRuleDetailId = itemPackageRuleDetail.Id;
                    asnDetail.ItemPackageRuleDetail = itemPackageRuleDetail;
                    asnDetail.AsnId = asn.Id;
                    asnDetail.Asn = asn;
                    asnDetail.FKH = curAsnCustomerId;
                    var asnDetailLpn = asnDetailTemp.LPN;  //一个工单一个LPN
                    asnDetail.Lpn = asnDetailLpn;
                    asnDetail.LotAtt06 = asnDetailTemp.LotAtt06;
                    asnDetail.LotAtt08 = asnDetailTemp.LotAtt08;
                    asnDetail.LotAtt09 = asnDetailTemp.LotAtt09;
                    asnDetail.LotAtt11 = asnDetailTemp.LotAtt11;
                    asnDetail.SnRemark = asnDetailTemp.SnRemark;
                    //无批次
                    if (asnDetailTemp.DetailList[0].LotAtt01 == null && string.IsNullOrEmpty(asnDetailTemp.LotAtt04))
                    {
                        // The test reads the first event's own LotAtt01, not the grouped maximum,
                        // so a group whose first event has no date and has no LotAtt04 gets the
                        // default lot even if later events carry dates; LotAtt01, LotAtt02 and
                        // LotAtt04 stay unset here.
                        asnDetail.Lot = "LotDefault";
                    }
                    else
                    {
                        // With no supplier on the ASN, an empty supplier code is passed to the
                        // batch program lookup.
                        string supplierCode = asn.Supplier == null ? string.Empty : asn.Supplier.Code;

                        bool mixPart = false;
                        ItemStockData itemstocKData;
                        // Stock data is looked up by item Id; when there is no entry, batch
                        // management counts as off and null stock data is passed on below.
                        itemStockDataDic.TryGetValue(item.Id, out itemstocKData);
                        if (itemstocKData != null)
                            mixPart = itemstocKData?.IsBatch == true;
                        else
                            mixPart = false;

                        // A production lot (LotAtt04) is only accepted for items whose stock data
                        // has IsBatch set, while a production date alone does not need it.
                        if (!string.IsNullOrEmpty(asnDetailTemp.LotAtt04) && !mixPart)
                        {
                            throw new ValidationException("物料编码[{0}]有生产批次,必须在物料库存资料中维护批次管理和批次方案.".L10nFormat(item.Code));
                        }

                        // The lot code is produced by the batch program controller from the item,
                        // supplier code, item code, production lot and stock data.
                        asnDetail.Lot = Service.Resolve<ItemBatchProgramController>().GetBatchProgramCode(asnDetail.ItemId, supplierCode, asnDetail.Item.Code, asnDetailTemp.LotAtt04, itemstocKData);
                        // Only the date part of the production date is kept.
                        asnDetail.LotAtt01 = (asnDetailTemp.LotAtt01 == null) ? (DateTime?)null : asnDetailTemp.LotAtt01.Value.Date;

                        if (itemstocKData?.ShelfLife != null && asnDetail.LotAtt01.HasValue)
                        {
                            // The expiry date is computed from the production date and the
                            // item's shelf life.
                            asnDetail.LotAtt02 = Service.Resolve<ItemExtController>().ComputeEndDate(itemstocKData, asnDetail.LotAtt01.Value);
                        }
                        else
                        {
                            // With no shelf life or no production date, the expiry date is set to DateTime.MaxValue,
                            // which means the lot never expires.
                            asnDetail.LotAtt02 = DateTime.MaxValue;
                        }

                        asnDetail.LotAtt04 = asnDetailTemp.LotAtt04;
                        // For general work orders these values come from the ASN's work order and
                        // replace those copied from the events; LotAtt08 is replaced only for
                        // BOM-controlled items, and a missing work order sets null.
                        if (asn.OrderType == OrderType.GeneralWorkOrder)
                        {
                            //是成品物料清单则取物料清单物料号
                            if (itemstocKData != null && itemstocKData.IsBomControl)
                                asnDetail.LotAtt08 = asn.WorkOrder?.FBomIdFNumber;

                            asnDetail.LotAtt09 = asn.WorkOrder?.SaleOrderNo;
                            asnDetail.FBomId = asn.WorkOrder?.FBomId;
                        }
                    }

                    // The detail is already in the ASN list before the count check and label
                    // generation, so a failure there leaves it added.
                    asn.AsnDetailList.Add(asnDetail);
                    var asnDetailTempList = asnDetailTemp.DetailList.ToList();
                    if (asnDetailTempList.Count > 0 && asnDetailTempList.Count != asnDetailTemp.DetailList.Count)
                    {
                        throw new ValidationException("LPN的汇总数量与明细数量不一致！".L10N());
                    }
                    // All source events of the group go to label generation, so labels follow the
                    // individual events rather than the summed line.
                    GetPackingLabel(asn, asnDetail, asnDetailTemp.DetailList);

                    lineNo++;
                } // end foreach
            }
        }

        /// <summary>
        /// 是否有企业
        /// </summary>
        /// <param name="orderType"></param>
        /// <returns></returns>
        private bool GetEnterpriseRequire(int orderType)
        {
            // Only general and MPS work orders count as having an enterprise.
            return orderType == (int)OrderType.GeneralWorkOrder || orderType == (int)OrderType.MPSWorkOrder;
        }
        /// <summary>
        /// 是否有客户
        /// </summary>
        /// <param name="orderType"></param>
        /// <returns></returns>
        private bool GetCustomerRequire(int orderType)
        {
            // Only sale return orders count as having a customer.
            return orderType == (int)OrderType.SaleReturnOrder;
        }
        /// <summary>
        /// 是否有供应商
        /// </summary>
        /// <param name="orderType"></param>
        /// <returns></returns>
        private bool GetSupplierRequire(int orderType)
        {
            // Every type that needs neither enterprise nor customer needs a supplier, so a sale
            // return or MPS work order gives false and any other type outside those three gives
            // true.
            return !(this.GetCustomerRequire(orderType) || this.GetEnterpriseRequire(orderType));
        }
    }
}
