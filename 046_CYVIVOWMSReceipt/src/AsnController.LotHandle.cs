/*
 * Turns remote delivery lines that carry a source lot into ASN detail rows. Lines are grouped by
 * item, work number, LPN, lot, four lot attributes and serial remark, and each group becomes one
 * AsnDetail with a summed expected quantity and the next line number. Lot records for every
 * distinct lot are fetched once and passed, with the matched item's package rule, into
 * CreateAsnDetailSetDetailData. Packing labels are then built from each group's source lines. A
 * smaller helper prepares a delivery detail with a new id and zeroed counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.Inventory.Commom;
using CYVIVO.Items;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController
    {

        /// <summary>
        /// 创建送货单明细
        /// </summary>
        /// <param name="asn">ASN单</param>
        /// <param name="asnDeliveryDetail">送货单明细</param>
        /// <param name="itemId">物料ID</param>
        /// <param name="itemExtPropName">物料图号</param>
        /// <param name="expectQty">预期数量</param>
        private void CreateDeliveryDetail(Asn asn, AsnDeliveryDetail asnDeliveryDetail, double itemId, string itemExtPropName, decimal expectQty)
        {
            // The parent ASN id is assigned before GenerateId, and only the expected quantity
            // comes from the caller.
            asnDeliveryDetail.AsnId = asn.Id;
            asnDeliveryDetail.GenerateId();
            asnDeliveryDetail.ItemId = itemId;
            asnDeliveryDetail.ItemExtPropName = itemExtPropName;
            asnDeliveryDetail.ExpectQty = expectQty;
            // Received and cancelled quantities always start at zero, whatever the detail held
            // before.
            asnDeliveryDetail.ReceiveQty = 0;
            asnDeliveryDetail.CancelQty = 0;
        }

        /// <summary>
        /// 收货单明细带批次处理
        /// </summary>
        /// <returns>下一个行号</returns>
        private int HasLotHandle(Asn asn, List<RemoteAsnDTLEvent> remoteAsnDtls, EntityList<Item> itemList,
            EntityList<ItemPackageRule> itemPackageRules, 
            EntityList<ItemPackageRuleDetail> itemPackageRuleDetails, StorageLocation stageLocation)
        {
            // Line numbers start at 1 and the return value is the next unused one: with no lot
            // lines it returns 1, and with three groups it returns 4.
            var asnDTLLineNo = 1;
            var sourceLot = remoteAsnDtls
                .Where(p => p.SourceLot.IsNotEmpty())
                .ToList();
            // Lines with an empty source lot are skipped here and add no detail.
            if (sourceLot.Any()) //有批次则只需要按批次+料号进行汇总
            {
                var lots = sourceLot.Select(p => p.SourceLot).Distinct().ToList();
                // Lots are keyed by Code, and ToDictionary throws on a repeated code, so the lot
                // lookup must return unique codes.
                var lotDics = AppRuntime.Service.Resolve<LotController>().GetLot(lots).ToDictionary(p => p.Code);

                // The anonymous key compares all its fields by value, so two lines with the same
                // key and ExpectQty 5 and 3 become one group with ExpectQty 8.
                var asnDetailsTemp = sourceLot
                    .GroupBy(p => new
                    {
                        p.ItemId, p.WorkNo, p.LPN, p.SourceLot, p.LotAtt06, p.LotAtt08, p.LotAtt09, p.LotAtt11, p.SnRemark
                    })
                    .Distinct()
                    .Select(p => new
                    {
                        ItemId = p.Key.ItemId,
                        WorkNo = p.Key.WorkNo,
                        Lpn = p.Key.LPN,
                        Lot = p.Key.SourceLot,
                        LotAtt06 = p.Key.LotAtt06,
                        LotAtt08 = p.Key.LotAtt08,
                        LotAtt09 = p.Key.LotAtt09,
                        LotAtt11 = p.Key.LotAtt11,
                        ExpectQty = p.Sum(q => q.ExpectQty),
                        SnRemark = p.Key.SnRemark,
                        DetailList = p.ToList()
                    })
                    .Distinct()
                    .ToList();

                // The customer is looked up once per ASN and written into every detail's FKH.
                string fkh = GetCustomerByWorkOrderId(asn.WorkOrderId);

                foreach (var asnDetailTemp in asnDetailsTemp)
                {
                    // 按批次ID+物料图号+LPN汇总数量
                    var item = itemList.FirstOrDefault(p =>
                        p.ExtProp == asnDetailTemp.ItemId.ToString() 
                        && p.ExtPropName == $"{asnDetailTemp.WorkNo}");
                    // The item must have a package rule with at least one rule detail, otherwise a
                    // ValidationException naming the item code stops the whole ASN.
                    var itemPackageRule = itemPackageRules.FirstOrDefault(p => p.ItemId == item.Id);
                    if (itemPackageRule == null)
                        throw new ValidationException(ItemNeedPackingRuleMsg.L10nFormat(item.Code));
                    var itemPackageRuleDetail = itemPackageRuleDetails.FirstOrDefault(p => p.ItemPackageRuleId == itemPackageRule.Id);
                    if (itemPackageRuleDetail == null)
                        throw new ValidationException(ItemNeedPackingRuleMsg.L10nFormat(item.Code));
                    var asnDetail = new AsnDetail { ExpectQty = asnDetailTemp.ExpectQty };
                    CreateAsnDetailSetDetailData(asn, asnDetail, stageLocation, itemPackageRule, itemPackageRuleDetail,
                        asnDTLLineNo.ToString(), item, asnDetailTemp.Lot, lotDics); //进料检位置取自asn的暂存区
                    // These fields are set after the helper call, so their values come from the
                    // group and replace anything the helper may have written to them.
                    asnDetail.ExpectQty = asnDetailTemp.ExpectQty;
                    asnDetail.OrderNo = asnDetailTemp.WorkNo;
                    asnDetail.ItemId = item.Id;
                    asnDetail.Lpn = asnDetailTemp.Lpn;
                    asnDetail.LotAtt06 = asnDetailTemp.LotAtt06;
                    asnDetail.LotAtt08 = asnDetailTemp.LotAtt08;
                    asnDetail.LotAtt09 = asnDetailTemp.LotAtt09;
                    asnDetail.LotAtt11 = asnDetailTemp.LotAtt11;
                    asnDetail.FKH = fkh;
                    asnDetail.SnRemark = asnDetailTemp.SnRemark;
                    
                    // Details are appended in group order, which keeps them matched to their line
                    // numbers.
                    asn.AsnDetailList.Add(asnDetail);

                    var list = asnDetailTemp.DetailList.ToList();
                    // 检查汇总数量与明细数量
                    if (list.Count > 0)
                    {
                        if (list.Count != asnDetailTemp.DetailList.Count)
                        {
                            throw new ValidationException("LPN的汇总数量与明细数量不一致！".L10N());
                        }
                    }
                
                    // Labels are built from the group's original remote lines, not from the summed
                    // detail.
                    GetPackingLabel(asn, asnDetail, asnDetailTemp.DetailList);
                    
                    // The line number advances once per group, not once per remote line.
                    asnDTLLineNo++;
                }
            }

            return asnDTLLineNo;
        }
    }
}
