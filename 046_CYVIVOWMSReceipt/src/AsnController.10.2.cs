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
        private const string ItemNeedPackingRuleMsg = "物料【{0}】需要配置包装规则";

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
            asnDeliveryDetail.AsnId = asn.Id;
            asnDeliveryDetail.GenerateId();
            asnDeliveryDetail.ItemId = itemId;
            asnDeliveryDetail.ItemExtPropName = itemExtPropName;
            asnDeliveryDetail.ExpectQty = expectQty;
            // A new delivery line starts with nothing received and nothing cancelled.
            asnDeliveryDetail.ReceiveQty = 0;
            asnDeliveryDetail.CancelQty = 0;
        }

        /// <summary>
        /// 根据工单id查询对应的所属客户
        /// </summary>
        /// <param name="workId">工单ID</param>
        /// <returns>所属客户名称</returns>
        private string GetCustomerByWorkOrderId(double? workId)
        {
            if (!workId.HasValue)
                return null;

            //预加载所属客户
            var options = new EagerLoadOptions();
            // Eager loading brings Customer in with the work order, so reading Customer.Name does
            // not need a separate query.
            options.LoadWith(WorkOrder.CustomerProperty);

            var workOrder = Query<WorkOrder>()
                .Where(t => t.Id == workId)
                .FirstOrDefault(options);
            if (workOrder != null)
            {
                return workOrder.Customer?.Name;
            }

            return null;
        }

        /// <summary>
        /// 收货单明细带批次处理
        /// </summary>
        /// <returns>下一个行号</returns>
        private int HasLotHandle(Asn asn, List<RemoteAsnDTLEvent> remoteAsnDtls, EntityList<Item> itemList,
            EntityList<ItemPackageRule> itemPackageRules, 
            EntityList<ItemPackageRuleDetail> itemPackageRuleDetails, StorageLocation stageLocation)
        {
            // Line numbers start at 1 and increase once per grouped line. The returned value is
            // the next free number, so with no lot rows it is 1.
            var asnDTLLineNo = 1;
            var sourceLot = remoteAsnDtls
                .Where(p => p.SourceLot.IsNotEmpty())
                .ToList();
            // Events without a SourceLot are skipped here. Only lot-bearing events become receipt
            // lines.
            if (sourceLot.Any()) //有批次则只需要按批次+料号进行汇总
            {
                var lots = sourceLot.Select(p => p.SourceLot).Distinct().ToList();
                // ToDictionary throws if two lots share a Code, so lot codes are expected to be
                // unique in what GetLot returns.
                var lotDics = AppRuntime.Service.Resolve<LotController>().GetLot(lots).ToDictionary(p => p.Code);

                // One receipt line per distinct combination of item, work order, LPN, lot, the
                // four lot attributes and SnRemark. For example, two events with the same key and
                // ExpectQty 5 and 3 give one line with ExpectQty 8.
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

                // The customer is looked up once per ASN and shared by all lines. It is null when
                // the ASN has no work order or the order has no customer.
                string fkh = GetCustomerByWorkOrderId(asn.WorkOrderId);

                foreach (var asnDetailTemp in asnDetailsTemp)
                {
                    // 按批次ID+物料图号+LPN汇总数量
                    var item = itemList.FirstOrDefault(p =>
                        p.ExtProp == asnDetailTemp.ItemId.ToString() 
                        && p.ExtPropName == $"{asnDetailTemp.WorkNo}");
                    // A line needs both a packaging rule and at least one rule detail. If either
                    // is missing, the call fails with the same message naming the item code.
                    var itemPackageRule = itemPackageRules.FirstOrDefault(p => p.ItemId == item.Id);
                    if (itemPackageRule == null)
                        throw new ValidationException(ItemNeedPackingRuleMsg.L10nFormat(item.Code));
                    // Only the first detail of the rule is used, and its Qty becomes ItemPackQty.
                    var itemPackageRuleDetail = itemPackageRuleDetails.FirstOrDefault(p => p.ItemPackageRuleId == itemPackageRule.Id);
                    if (itemPackageRuleDetail == null)
                        throw new ValidationException(ItemNeedPackingRuleMsg.L10nFormat(item.Code));
                    var asnDetail = new AsnDetail();
                    CreateAsnDetailSetDetailData(asn, asnDetail, stageLocation, itemPackageRule, itemPackageRuleDetail,
                        asnDTLLineNo.ToString(), item, asnDetailTemp.Lot, lotDics); //进料检位置取自asn的暂存区
                    asnDetail.ExpectQty = asnDetailTemp.ExpectQty;
                    asnDetail.OrderNo = asnDetailTemp.WorkNo;
                    asnDetail.ItemId = asnDetailTemp.ItemId;
                    asnDetail.Lpn = asnDetailTemp.Lpn;
                    // These event lot attributes are set after CreateAsnDetailSetDetailData, so
                    // they replace the values copied from the Lot record there. Keep this order if
                    // the event values should win.
                    asnDetail.LotAtt06 = asnDetailTemp.LotAtt06;
                    asnDetail.LotAtt08 = asnDetailTemp.LotAtt08;
                    asnDetail.LotAtt09 = asnDetailTemp.LotAtt09;
                    asnDetail.LotAtt11 = asnDetailTemp.LotAtt11;
                    asnDetail.FKH = fkh;
                    asnDetail.SnRemark = asnDetailTemp.SnRemark;
                    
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
                
                    // Packing labels are built from the source events of this group, after the
                    // line is added to the ASN.
                    GetPackingLabel(asn, asnDetail, asnDetailTemp.DetailList);
                    
                    // The number only advances once a line has been fully built.
                    asnDTLLineNo++;
                }
            }

            return asnDTLLineNo;
        }

        /// <summary>
        /// 带批次生成入库单明细
        /// </summary>
        /// <param name="asn">ASN单</param>
        /// <param name="asnDetail">ASN明细</param>
        /// <param name="stageLocation">暂存区</param>
        /// <param name="itemPackageRule">物料包装规则</param>
        /// <param name="itemPackageRuleDetail">包装规则明细</param>
        /// <param name="lineNo">行号</param>
        /// <param name="item">物料</param>
        /// <param name="lotCode">批次号</param>
        /// <param name="lotDics">批次字典</param>
        private void CreateAsnDetailSetDetailData(Asn asn, AsnDetail asnDetail, StorageLocation stageLocation,
            ItemPackageRule itemPackageRule, ItemPackageRuleDetail itemPackageRuleDetail, string lineNo, Item item,
            string lotCode, Dictionary<string, Lot> lotDics)
        {
            asnDetail.GenerateId();
            asnDetail.LineNo = lineNo;
            // 体积
            asnDetail.Volume = asnDetail.ExpectQty * item.Volume.GetValueOrDefault();
            // 重量
            asnDetail.Weight = asnDetail.ExpectQty * item.Weight.GetValueOrDefault();
            // ASN状态
            asnDetail.AsnState = asn.AsnState;
            // 入库检位置
            asnDetail.ReceiveStorageLocationId = stageLocation.Id;
            // Both the Id and the navigation entity are set, so the line can be used without
            // reloading the location; the same applies to the rule, item and ASN below.
            asnDetail.ReceiveStorageLocation = stageLocation;
            // 物料包装规则
            asnDetail.ItemPackageRuleId = itemPackageRule.Id;
            asnDetail.ItemPackageRule = itemPackageRule;
            // 物料ID
            asnDetail.ItemId = item.Id;
            asnDetail.Item = item;
            // 包装规则明细
            asnDetail.ItemPackageRuleDetailId = itemPackageRuleDetail.Id;
            asnDetail.ItemPackageRuleDetail = itemPackageRuleDetail;
            asnDetail.ItemPackQty = itemPackageRuleDetail.Qty;
            // ASN
            asnDetail.AsnId = asn.Id;
            asnDetail.Asn = asn;

            // Every grouped line must have a known lot. A missing code throws and stops the whole
            // call, but lines already added to asn.AsnDetailList stay there.
            if (lotDics.TryGetValue(lotCode, out var lot))
            {
                // 批次
                asnDetail.Lot = lot.Code;
                asnDetail.LotAtt01 = lot.LotAtt01;
                asnDetail.LotAtt02 = lot.LotAtt02;
                asnDetail.CollectDate = lot.LotAtt03; // 采集日期
                asnDetail.LotAtt04 = lot.LotAtt04;
                asnDetail.LotAtt05 = lot.LotAtt05;
                asnDetail.LotAtt06 = lot.LotAtt06;
                asnDetail.LotAtt07 = lot.LotAtt07;
                asnDetail.LotAtt08 = lot.LotAtt08;
                asnDetail.LotAtt09 = lot.LotAtt09;
                asnDetail.LotAtt10 = lot.LotAtt10;
                asnDetail.LotAtt11 = lot.LotAtt11;
                asnDetail.LotAtt12 = lot.LotAtt12;
                // Marks the line as coming from an existing source lot and keeps that lot's Id for
                // tracing.
                asnDetail.IsReturnSourceLot = true;
                asnDetail.SourceLotId = lot.Id;
                asnDetail.ItemExtProp = lot.ItemExtProp;
                asnDetail.ItemExtPropName = lot.ItemExtPropName;
            }
            else
            {
                throw new ValidationException("退料批次号[{0}]不存在".L10nFormat(lotCode));
            }
        }
    }
}
