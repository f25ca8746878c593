/*
 * Turns a batch of remote ASN detail events into detail rows on the ASN held in a shared context.
 * Events are grouped by item and work number, and also by UDI when serial numbers are not managed.
 * Each group sums its expected quantity and takes most other fields from its first event, then
 * becomes one AsnDetail. That detail is bound to the item's package rule and rule detail, the
 * context's stage location and the work order's customer, gets lot attributes and a lot code, and
 * has packing labels built from its events. The context is passed by reference, so the running
 * line number carries back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.WMS.Receipt.Receipt.Models;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController, IAsnService
    {
        /// <summary>
        /// CreateAsnDetails 的上下文：送货单、物料、包装规则、暂存库位与当前行号
        /// </summary>
        private struct CreateAsnDetailsContext
        {
            /// <summary>
            /// The ASN that receives every built detail; its Supplier, WorkOrder, OrderType and
            /// AsnState feed each row.
            /// </summary>
            public Asn asn;
            public CYVIVO.Domain.EntityList<CYVIVO.Items.Item> itemList;
            /// <summary>
            /// Searched by item Id and then by rule Id; a missing rule or rule detail for any item
            /// stops the build with a validation error.
            /// </summary>
            public CYVIVO.Domain.EntityList<CYVIVO.Packages.ItemPackageRule> itemPackageRules;
            public CYVIVO.Domain.EntityList<CYVIVO.Packages.ItemPackageRuleDetail> itemPackageRuleDetails;
            /// <summary>
            /// Stock settings keyed by item Id. An item without an entry is treated as not batch
            /// managed, with no shelf life and no BOM control.
            /// </summary>
            public Dictionary<double, CYVIVO.WMS.Common.ItemStockData> itemStockDataDic;
            public CYVIVO.Warehouses.StorageLocation stageLocation;
            /// <summary>
            /// Next line number to hand out; it goes up by one for each created detail and is seen
            /// by the caller through the ref parameter.
            /// </summary>
            public int lineNo;
        }

        /// <summary>
        /// Returns the line number after the last created detail. For example, starting at 3 with
        /// two groups gives lines "3" and "4" and returns 5. A validation error thrown partway
        /// leaves the earlier details already added to the ASN.
        /// </summary>
        private int CreateAsnDetails(bool isManageSn, List<CYVIVO.EventMessages.Receipt.RemoteAsnDTLEvent> data, ref CreateAsnDetailsContext context)
        {
            List<CYVIVO.WMS.Receipt.Receipt.Models.NoLotGroupData> noLlotGroupList = null;
            if (!isManageSn)
            {
                // Without SN management the UDI is part of the key. Two events with the same item
                // and work number but different UDIs give two details here, while the SN branch
                // merges them into one with the summed ExpectQty.
                noLlotGroupList = ((data.GroupBy((CYVIVO.EventMessages.Receipt.RemoteAsnDTLEvent p) => new { p.ItemId, p.WorkNo, p.UDI }).Distinct().Select(p =>
                {
                    double itemId = p.Key.ItemId;
                    string workNo = p.Key.WorkNo;
                    // Quantity is the group sum, and the production date is the latest non-null
                    // LotAtt01 in the group. LPN, other lot attributes, sample flag, extension
                    // properties, SN remark and ERP warehouse come from the first event only.
                    return new CYVIVO.WMS.Receipt.Receipt.Models.NoLotGroupData(itemId, workNo, (p.FirstOrDefault() != null ? p.FirstOrDefault().FEvtatroSfyj : new Core.Enums.IsSample?()), p.FirstOrDefault() == null ? null : p.FirstOrDefault().LPN, p.Where((CYVIVO.EventMessages.Receipt.RemoteAsnDTLEvent s) => s.LotAtt01.HasValue).Max((CYVIVO.EventMessages.Receipt.RemoteAsnDTLEvent s) => s.LotAtt01), p.FirstOrDefault() == null ? null : p.FirstOrDefault().LotAtt04, p.FirstOrDefault() == null ? null : p.FirstOrDefault().LotAtt06, p.FirstOrDefault() == null ? null : p.FirstOrDefault().LotAtt08, p.FirstOrDefault() == null ? null : p.FirstOrDefault().LotAtt09, p.FirstOrDefault() == null ? null : p.FirstOrDefault().LotAtt11, p.Sum((CYVIVO.EventMessages.Receipt.RemoteAsnDTLEvent q) => q.ExpectQty), p.ToList(), p.FirstOrDefault() == null ? null : p.FirstOrDefault().ItemExtPropName, p.FirstOrDefault() == null ? null : p.FirstOrDefault().ItemExtProp, p.FirstOrDefault() == null ? null : p.FirstOrDefault().SnRemark, p.FirstOrDefault()?.ErpWarehouseId, p.Key.UDI);
                }).Distinct())).ToList();
            }
            else
            {
                noLlotGroupList = ((data.GroupBy((CYVIVO.EventMessages.Receipt.RemoteAsnDTLEvent p) => new { p.ItemId, p.WorkNo }).Distinct().Select(p =>
                {
                    double itemId = p.Key.ItemId;
                    string workNo = p.Key.WorkNo;
                    // Same construction as above, except that UDI is always null because it is not
                    // part of the key.
                    return new CYVIVO.WMS.Receipt.Receipt.Models.NoLotGroupData(itemId, workNo, (p.FirstOrDefault() != null ? p.FirstOrDefault().FEvtatroSfyj : new Core.Enums.IsSample?()), p.FirstOrDefault() == null ? null : p.FirstOrDefault().LPN, p.Where((CYVIVO.EventMessages.Receipt.RemoteAsnDTLEvent s) => s.LotAtt01.HasValue).Max((CYVIVO.EventMessages.Receipt.RemoteAsnDTLEvent s) => s.LotAtt01), p.FirstOrDefault() == null ? null : p.FirstOrDefault().LotAtt04, p.FirstOrDefault() == null ? null : p.FirstOrDefault().LotAtt06, p.FirstOrDefault() == null ? null : p.FirstOrDefault().LotAtt08, p.FirstOrDefault() == null ? null : p.FirstOrDefault().LotAtt09, p.FirstOrDefault() == null ? null : p.FirstOrDefault().LotAtt11, p.Sum((CYVIVO.EventMessages.Receipt.RemoteAsnDTLEvent q) => q.ExpectQty), p.ToList(), p.FirstOrDefault() == null ? null : p.FirstOrDefault().ItemExtPropName, p.FirstOrDefault() == null ? null : p.FirstOrDefault().ItemExtProp, p.FirstOrDefault() == null ? null : p.FirstOrDefault().SnRemark, p.FirstOrDefault()?.ErpWarehouseId, null);
                }).Distinct())).ToList();
            }
            // Looked up once per call, since every detail shares the ASN's work order.
            string customerByWorkOrderId = GetCustomerByWorkOrderId(context.asn.WorkOrderId);
            foreach (CYVIVO.WMS.Receipt.Receipt.Models.NoLotGroupData asnDetailTemp in noLlotGroupList)
            {
                // The rule lookups below read item.Id, so each grouped ItemId is expected to be in
                // context.itemList.
                CYVIVO.Items.Item item = context.itemList.FirstOrDefault((CYVIVO.Items.Item p) => p.Id == asnDetailTemp.ItemId);
                CYVIVO.Packages.ItemPackageRule itemPackageRule = context.itemPackageRules.FirstOrDefault((CYVIVO.Packages.ItemPackageRule p) => p.ItemId == item.Id);
                if (itemPackageRule == null)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException(ItemNeedPackingRuleMsg.L10nFormat(new object[]
                    {
                        item.Code
                    }));
                }
                // Only the first detail of the rule is used; its Qty becomes the detail's pack
                // quantity.
                CYVIVO.Packages.ItemPackageRuleDetail itemPackageRuleDetail = context.itemPackageRuleDetails.FirstOrDefault((CYVIVO.Packages.ItemPackageRuleDetail p) => p.ItemPackageRuleId == itemPackageRule.Id);
                if (itemPackageRuleDetail == null)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException(ItemNeedPackingRuleMsg.L10nFormat(new object[]
                    {
                        item.Code
                    }));
                }
                // itemStockData stays null when there is no entry; the batch, shelf-life and BOM
                // checks below test for that.
                context.itemStockDataDic.TryGetValue(item.Id, out CYVIVO.WMS.Common.ItemStockData itemStockData);
                AsnDetail asnDetail = new AsnDetail();
                asnDetail.GenerateId();
                asnDetail.LineNo = context.lineNo.ToString();
                asnDetail.ExpectQty = asnDetailTemp.ExpectQty;
                // A missing item volume or weight counts as zero. ExpectQty 12 with Volume 0.5
                // gives 6, and with no Volume it gives 0.
                asnDetail.Volume = new decimal?(asnDetail.ExpectQty * item.Volume.GetValueOrDefault());
                asnDetail.Weight = new decimal?(asnDetail.ExpectQty * item.Weight.GetValueOrDefault());
                asnDetail.OrderNo = asnDetailTemp.WorkNo;
                asnDetail.AsnState = context.asn.AsnState;
                asnDetail.ReceiveStorageLocationId = context.stageLocation.Id;
                asnDetail.ReceiveStorageLocation = context.stageLocation;
                asnDetail.ItemPackageRuleId = itemPackageRule.Id;
                asnDetail.ItemPackageRule = itemPackageRule;
                asnDetail.ItemId = asnDetailTemp.ItemId;
                asnDetail.ItemExtProp = asnDetailTemp.ItemExtProp;
                asnDetail.ItemExtPropName = asnDetailTemp.ItemExtPropName;
                asnDetail.Item = item;
                asnDetail.ItemPackQty = itemPackageRuleDetail.Qty;
                asnDetail.ItemPackageRuleDetailId = itemPackageRuleDetail.Id;
                asnDetail.ItemPackageRuleDetail = itemPackageRuleDetail;
                asnDetail.AsnId = context.asn.Id;
                asnDetail.Asn = context.asn;
                asnDetail.FKH = customerByWorkOrderId;
                asnDetail.Lpn = asnDetailTemp.Lpn;
                asnDetail.LotAtt06 = asnDetailTemp.LotAtt06;
                asnDetail.LotAtt08 = asnDetailTemp.LotAtt08;
                asnDetail.LotAtt09 = asnDetailTemp.LotAtt09;
                asnDetail.LotAtt11 = asnDetailTemp.LotAtt11;
                asnDetail.SnRemark = asnDetailTemp.SnRemark;
                asnDetail.IsSample = asnDetailTemp.FEvtatroSfyj;
                asnDetail.ToErpWarehouseId = asnDetailTemp.ErpWarehouseId;
                asnDetail.Udi = asnDetailTemp.UDI;
                // This choice reads only the group's first event. If it has no production date and
                // no production batch, the detail gets the fixed lot "LotDefault" and none of the
                // date or batch attributes set below.
                if (asnDetailTemp.DetailList[0].LotAtt01 == null && string.IsNullOrEmpty(asnDetailTemp.DetailList[0].LotAtt04))
                {
                    asnDetail.Lot = "LotDefault";
                }
                else
                {
                    string supplierCode = (context.asn.Supplier == null) ? string.Empty : context.asn.Supplier.Code;
                    bool isBatch;
                    if (itemStockData != null)
                    {
                        isBatch = (itemStockData.IsBatch != null && itemStockData.IsBatch.Value);
                    }
                    else
                    {
                        isBatch = false;
                    }
                    // A production batch is rejected when the item is not batch managed or has no
                    // stock data.
                    if (!string.IsNullOrEmpty(asnDetailTemp.DetailList[0].LotAtt04) && !isBatch)
                    {
                        throw new CYVIVO.Domain.Validation.ValidationException("物料编码[{0}]有生产批次,必须在物料库存资料中维护批次管理和批次方案.".L10nFormat(new object[]
                        {
                            item.Code
                        }));
                    }
                    // The lot code comes from the batch program, using the item, the supplier code
                    // (empty when the ASN has no supplier) and the item's stock settings.
                    asnDetail.Lot = AppRuntime.Service.Resolve<CYVIVO.WMS.ItemBatchProgramController>().GetBatchProgramCode(asnDetail.ItemId, supplierCode, asnDetail.Item.Code, asnDetail.LotAtt04, itemStockData);
                    AsnDetail productionDateDetail = asnDetail;
                    DateTime? lotAtt = asnDetailTemp.LotAtt01;
                    // Keeps only the date part of the group's production date and drops the time
                    // of day.
                    productionDateDetail.LotAtt01 = ((lotAtt != null) ? new DateTime?(lotAtt.GetValueOrDefault().Date) : null);
                    if (itemStockData != null && itemStockData.ShelfLife != null)
                    {
                        AsnDetail expiryDateDetail = asnDetail;
                        CYVIVO.WMS.Common.ItemExtController itemExtController = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>();
                        CYVIVO.WMS.Common.ItemStockData shelfLifeStockData = itemStockData;
                        lotAtt = asnDetail.LotAtt01;
                        // The expiry date is derived from the shelf-life settings and the
                        // production date stored just above.
                        expiryDateDetail.LotAtt02 = new DateTime?(itemExtController.ComputeEndDate(shelfLifeStockData, lotAtt.Value));
                    }
                    else
                    {
                        // With no shelf-life data the expiry date is DateTime.MaxValue, so the lot
                        // is treated as never expiring.
                        asnDetail.LotAtt02 = new DateTime?(DateTime.MaxValue);
                    }
                    asnDetail.LotAtt04 = asnDetailTemp.DetailList[0].LotAtt04;
                    // Production orders overwrite the event values with work-order data. LotAtt09
                    // is always replaced by the sales order number, while LotAtt08 is replaced
                    // only for BOM-controlled items. Each value becomes null when the ASN has no
                    // work order.
                    if (context.asn.OrderType == OrderType.Production)
                    {
                        if (itemStockData != null && itemStockData.IsBomControl)
                        {
                            asnDetail.LotAtt08 = ((context.asn.WorkOrder != null) ? context.asn.WorkOrder.FBomIdFNumber : null);
                        }
                        asnDetail.LotAtt09 = ((context.asn.WorkOrder != null) ? context.asn.WorkOrder.SaleOrderNo : null);
                        asnDetail.FBomId = ((context.asn.WorkOrder != null) ? context.asn.WorkOrder.FBomId : null);
                    }
                }
                // The detail joins the ASN before the count check and label step, so an exception
                // below still leaves it in the list.
                context.asn.AsnDetailList.Add(asnDetail);
                List<CYVIVO.EventMessages.Receipt.RemoteAsnDTLEvent> detailEvents = asnDetailTemp.DetailList.ToList<CYVIVO.EventMessages.Receipt.RemoteAsnDTLEvent>();
                // Compares a copy of the group's event list with the list itself; a mismatch is
                // reported as the LPN total disagreeing with the detail quantity.
                if (detailEvents.Count > 0 && detailEvents.Count != asnDetailTemp.DetailList.Count)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("LPN的汇总数量与明细数量不一致！".L10N());
                }
                // Labels are built from this group's own events. A group produced by GroupBy
                // always holds at least one event, so this normally runs.
                if (asnDetailTemp.DetailList.Any<CYVIVO.EventMessages.Receipt.RemoteAsnDTLEvent>())
                {
                    GetPackingLabel(context.asn, asnDetail, asnDetailTemp.DetailList);
                }
                // Advanced only after the detail is fully built, so line numbers stay consecutive
                // across groups.
                context.lineNo++;
            }
            return context.lineNo;
        }
    }
}
