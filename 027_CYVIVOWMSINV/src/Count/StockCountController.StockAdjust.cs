/*
 * Turns a finished stock count into follow-up records. Completing a count classifies each counted
 * detail line as normal or abnormal, using its quantity difference and any serial-number
 * abnormality. If everything matches, the bill is closed; otherwise per-line results are returned
 * to the caller. Difference lines are collected into one difference record per calendar month,
 * created with a generated number if the month has none yet. For stock adjustment, lines are split
 * by the sign of their difference and grouped by warehouse. Gains then produce one inbound order
 * per warehouse and losses one outbound order per warehouse, using transaction subtypes from
 * configuration.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Rbac;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.Linq;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.INV.Count
{
    public partial class StockCountController : DomainController
    {
        /// <summary>
        /// 处理盘点差异
        /// </summary>
        /// <param name="dtlList"></param>
        private void CreateStockDiff(StockCount bill,List<StockCountDetail> dtlList)
        {
            // When the bill has a stock date, any difference record dated in the same calendar
            // month is reused, so several count bills in one month add lines to a single record.
            // If more than one record matches, FirstOrDefault takes the first.
            StockDiff stockDiff = null;
            if (bill.StockDate.HasValue)
            {
                var firstDayOfMonth = new DateTime(bill.StockDate.Value.Year, bill.StockDate.Value.Month, 1);
                // The upper bound is the first day of the next month, and the comparison excludes
                // it. A bill dated the 15th therefore searches from the 1st of its month up to, but
                // not including, the 1st of the following month.
                var lastDayOfMonth = new DateTime(bill.StockDate.Value.Year, bill.StockDate.Value.Month, 1).AddMonths(1);
                stockDiff = Query<StockDiff>().Where(p => p.StockDate >= firstDayOfMonth && p.StockDate < lastDayOfMonth).FirstOrDefault();
            }
            else
                stockDiff = Query<StockDiff>().Where(p => p.StockDate == bill.StockDate).FirstOrDefault();
            // With no matching record, a new one is built in the Create state, carrying the bill's
            // stock date and a number from the rule configured for StockDiff.
            if (stockDiff == null)
            {
                var config = ConfigService.GetConfig<CommonConfigs.NoConfigValue>(new CommonConfigs.NoConfig(), typeof(StockDiff));
                // If the number-rule configuration or its rule is absent, a ValidationException is
                // thrown before anything is built or saved.
                if (config == null || config.BacodeRule == null)
                    throw new ValidationException("未找到盘点差异记录单号生成规则,请检查规则配置".L10N());
                // One number is requested from the segment generator, and the first element
                // becomes the record's No.
                string no = ((NumberRuleController)AppRuntime.Service.Resolve<NumberRuleController>()).GenerateSegment(config.NumberRuleId.Value, 1).FirstOrDefault();
                stockDiff = new StockDiff
                {
                    No = no,
                    StockDate = bill.StockDate,
                    StockDiffState = StockDiffState.Create,
                };
                // The Id is generated before saving because every detail line built below stores
                // stockDiff.Id as its StockDiffId.
                stockDiff.GenerateId();
            }
            // Each count detail becomes one difference line that copies location, lot and the
            // three quantities. The bill's No is kept as SourceNo, so lines from different bills
            // in the same monthly record stay traceable.
            foreach (var diff in dtlList)
            {
                var dr = new StockDiffDetail
                {
                    StockDiffId = stockDiff.Id,
                    SourceNo = bill.No,
                    ItemId = diff.ItemId,
                    WarehouseId = diff.WarehouseId,
                    StorageAreaId = diff.StorageAreaId,
                    StorageLocationId = diff.StorageLocationId,
                    LotId = diff.LotId,
                    Qty = diff.Qty,
                    ActualCountQty = diff.ActualCountQty,
                    DiffCountQty = diff.DiffCountQty
                };
                stockDiff.StockDiffDetailList.Add(dr);
            }
            // A single save persists the record, whether new or reused, together with the lines
            // just appended to its detail list.
            RepositoryFactory.Save(stockDiff);
        }
        /// <summary>
        /// 调整库存
        /// </summary>
        private void StockAdjust(StockCount bill,List<StockCountDetail> dtlList, ProcessModeViewModel model)
        {
            // Lines with a zero or null DiffCountQty fall into neither list, because both
            // comparisons are false for them. Example: differences +3, -2 and 0 put the +3 line in
            // the gain list, the -2 line in the loss list, and drop the 0 line.
            List<StockCountDetail> gtzeroDetails = dtlList.Where(p => p.DiffCountQty > 0).ToList();
            List<StockCountDetail> ltzeroDetails = dtlList.Where(p => p.DiffCountQty < 0).ToList();

            // Grouping by WarehouseId gives one order per warehouse. For example, gains in two
            // warehouses yield two inbound orders, each listing only its own items.
            Dictionary<double, List<StockCountDetail>> inTemDic = gtzeroDetails.GroupBy(p => p.WarehouseId).ToDictionary(p => p.Key, s => s.ToList());
            Dictionary<double, List<StockCountDetail>> outTemDic = ltzeroDetails.GroupBy(p => p.WarehouseId).ToDictionary(p => p.Key, s => s.ToList());
            //生成ASN
            List<StockAdjustData> inAdjustDatas = CreateAsnStockAdjustData(inTemDic, model,bill.No);
            //生成SO
            List<StockAdjustData> outAdjustDatas = CreateShippingOrderStockAdjustData(outTemDic, model,bill.No);

            // Both data lists are fully built before any order is saved. A missing transaction
            // subtype for either direction therefore throws before any inbound or outbound order
            // is created. Inbound orders are then saved before outbound ones.
            StockAdjustCreateAsn(inAdjustDatas);
            StockAdjustCreateSo(outAdjustDatas);
        }
        /// <summary>
        /// 生成ASN相关数据
        /// </summary>
        /// <param name="inDic"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        private List<StockAdjustData> CreateAsnStockAdjustData(Dictionary<double,List<StockCountDetail>> inDic,ProcessModeViewModel model,string billNo)
        {
            // The same StockCount-scoped configuration serves both directions; this method
            // requires its inbound transaction subtype.
            var config = ConfigService.GetConfig<StockAdjustTranscationConfigValue>(new StockAdjustTranscationConfig(), typeof(StockCount));
            if (config.InTranscation == null)
                throw new ValidationException("调账单据小类-入库单据小类未配置,请检查配置项".L10N());
            var returnData = new List<StockAdjustData>();
            foreach (KeyValuePair<double, List<StockCountDetail>> pair in inDic)
            {
                // One adjustment entry is built per warehouse with the other-inbound order type.
                // model.EnterpriseId must have a value because .Value is read.
                var data = new StockAdjustData
                {
                    OrderType = Core.Enums.OrderType.OtherInAdjustNo,
                    WarehouseId = pair.Key,
                    TranscationId = config.InTranscationId,
                    EnterpriseId = model.EnterpriseId.Value,
                    DtlList = new List<StockAdjustDtlData>()
                };
                foreach (var stockCountDetail in pair.Value)
                {
                    // Gains are already positive, so DiffCountQty is copied directly as the
                    // quantity. billNo ties each line back to the count bill.
                    var dtlData = new StockAdjustDtlData
                    {
                        ItemId = stockCountDetail.ItemId,
                        Qty = stockCountDetail.DiffCountQty.Value,
                        OrderNo = billNo
                    };
                    data.DtlList.Add(dtlData);
                }
                returnData.Add(data);
            }
            return returnData;
        }
        /// <summary>
        /// 生成SO相关数据
        /// </summary>
        /// <param name="outDic"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        private List<StockAdjustData> CreateShippingOrderStockAdjustData(Dictionary<double, List<StockCountDetail>> outDic, ProcessModeViewModel model,string billNo)
        {
            // This is the outbound counterpart; it requires the outbound transaction subtype from
            // the same configuration.
            var config = ConfigService.GetConfig<StockAdjustTranscationConfigValue>(new StockAdjustTranscationConfig(), typeof(StockCount));
            if (config.OutTransaction == null)
                throw new ValidationException("调账单据小类-出库单据小类未配置,请检查配置项".L10N());
            var returnData = new List<StockAdjustData>();
            foreach (KeyValuePair<double, List<StockCountDetail>> pair in outDic)
            {
                var data = new StockAdjustData
                {
                    OrderType = Core.Enums.OrderType.OtherOutAdjustNo,
                    WarehouseId = pair.Key,
                    TranscationId = config.OutTransactionId,
                    EnterpriseId = model.EnterpriseId.Value,
                    DtlList = new List<StockAdjustDtlData>()
                };
                foreach (var stockCountDetail in pair.Value)
                {
                    // Losses are negative, so the sign is flipped to get a positive shipping
                    // quantity: a difference of -5 becomes Qty 5.
                    var dtlData = new StockAdjustDtlData
                    {
                        ItemId = stockCountDetail.ItemId,
                        Qty = -(stockCountDetail.DiffCountQty.Value),//负数
                        OrderNo = billNo
                    };
                    data.DtlList.Add(dtlData);
                }
                returnData.Add(data);
            }
            return returnData;
        }
        /// <summary>
        /// 调整生成陆运入库单
        /// </summary>
        public virtual void StockAdjustCreateAsn(List<StockAdjustData> datas)
        {
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            var packCtl = AppRuntime.Service.Resolve<PackageController>();
            // One ASN number is requested per adjustment entry, and the counter i walks the
            // returned list in step with datas. The list must therefore hold at least datas.Count
            // numbers.
            var asnNos = asnService.GetAsnNo(datas.Count);
            int i = 0;
            foreach (var obj in datas)
            {
                // Fields that a count cannot supply are filled with "*". The order starts in the
                // Create state, goods ready, delivery enabled and dated now.
                var asn = new Asn
                {
                    No = asnNos[i],
                    EnterpriseId = obj.EnterpriseId,
                    OrderType = obj.OrderType,
                    TransactionId = obj.TranscationId,
                    WarehouseId = obj.WarehouseId,
                    ProjectNo = "*",
                    TaskNo = "*",
                    ShipperCode = "*",
                    ShipperName = "*",
                    PrepareState = GoodsPrepareState.ReadyGoods,
                    IsEnableDelivery = true,
                    DeliveryDate = DateTime.Now,
                    AsnState = AsnState.Create,
                    AsnSource = AsnSource.None
                };

                // Line numbers restart at 1 for each ASN and are stored as strings.
                int lineNo = 0;
                obj.DtlList.ForEach(p =>
                {
                    // Each item needs a default package rule with a master detail under it.
                    // Otherwise the item is loaded only to put its code in the error, and the call
                    // stops partway through the warehouse list.
                    var itemPackRule = packCtl.GetDefaultItemPackageRuleByItemId(p.ItemId);
                    if (itemPackRule == null)
                    {
                        var item = RF.GetById<CYVIVO.Items.Item>(p.ItemId);
                        throw new ValidationException("物料【{0}】需要配置包装规则".L10nFormat(item.Code));
                    }
                    var masterPackRule = packCtl.GetMasterItemPackageRuleDetail(itemPackRule.Id);
                    if (masterPackRule == null)
                    {
                        var item = RF.GetById<Item>(p.ItemId);
                        throw new ValidationException("物料【{0}】需要配置包装规则".L10nFormat(item.Code));
                    }
                        var asndd = new AsnDeliveryDetail();
                        lineNo++;
                        asndd.LineNo = lineNo.ToString();
                        asndd.ExpectQty = p.Qty;
                        asndd.ItemId = p.ItemId;
                        asndd.OrderNo = p.OrderNo;
                        // The master package detail's Qty becomes the pack quantity, and both the
                        // rule id and the detail id are recorded on the line.
                        asndd.ItemPackQty = masterPackRule.Qty;
                        asndd.ItemPackageRuleId = itemPackRule.Id;
                        asndd.ItemPackageRuleDetailId = masterPackRule.Id;
                        asn.AsnDeliveryDetailList.Add(asndd);
                });
                i++;
                try
                {
                    // A failed save is rethrown as a ValidationException, with the underlying
                    // message appended to the localized prefix.
                    RepositoryFactory.Save(asn);
                }
                catch (Exception e)
                {
                    throw new ValidationException("ASN其他入库单创建失败，".L10N()+e.Message);
                }
            }
        }
        /// <summary>
        /// 调整生成陆运出库单
        /// </summary>
        public virtual void StockAdjustCreateSo(List<StockAdjustData> datas)
        {
            var shipOrderService = AppRuntime.Service.Resolve<ShippingOrderService>();
            var ruleCtl = AppRuntime.Service.Resolve<RuleController>();
            // Outbound numbers are requested by the fixed other-outbound adjustment order type,
            // one per adjustment entry, and are consumed in order through i.
            var soNos = shipOrderService.GetShippingOrderNosByOrderType(Core.Enums.OrderType.OtherOutAdjustNo, datas.Count);
            // Both rules are looked up once by a fixed name and applied to every detail line.
            // Their Id is read later, so a rule that is not found fails there.
            var defaultAssignRule = ruleCtl.GetAssignRule("默认标准规则");
            var defaultTurnOverRule = ruleCtl.GetTurnOverRule("默认标准规则");
            // Item ids from all entries are gathered once and deduplicated, then loaded with view
            // properties through SplitContains. The result is turned into an id-to-manager-name
            // map.
            var itemIds = datas.SelectMany(p => p.DtlList).Select(p => p.ItemId).Distinct().ToList();
            var itemList = itemIds.SplitContains<Item, double>(
                ids => this.Query<Item>().Where(p => ids.Contains(p.Id)).ToList(eager: new EagerLoadOptions().LoadWithViewProperty()));
            Dictionary<double, string> itemManagerDic = itemList.ToDictionary(p => p.Id, s => s.ItemManagerName);
            int i = 0;
            foreach (var obj in datas)
            {
                // The current identity becomes the picker, partial shipping is allowed, and the
                // source type is set to From_SO.
                var so = new ShippingOrder()
                {
                    No = soNos[i],
                    EnterpriseId = obj.EnterpriseId,
                    OrderType = obj.OrderType,
                    TransactionId = obj.TranscationId,
                    ShippingWareHouseId = obj.WarehouseId,
                    PickerId = AppRuntime.IdentityId,
                    ShipperCode = "*",
                    ShipperName = "*",
                    IsPartShipping = true,
                    DeliveryDate = DateTime.Now,
                    OrderState = ShippingOrderState.Create,
                    SourceType = SourceType.From_SO
                };

                int lineNo = 0;
                obj.DtlList.ForEach(p =>
                {
                    var soDtl = new ShippingOrderDetail();
                    lineNo++;
                    soDtl.LineNo = lineNo.ToString();
                    soDtl.ItemId = p.ItemId;
                    soDtl.AssignRuleId = defaultAssignRule.Id;
                    soDtl.ExpectQty = p.Qty;
                    soDtl.OrderState = ShippingOrderState.Create;
                    soDtl.TurnOverRuleId = defaultTurnOverRule.Id;
                    soDtl.OrderNo = p.OrderNo;
                    // An item missing from the lookup leaves ItemManagerName unset instead of
                    // failing the order.
                    if (itemManagerDic.TryGetValue(p.ItemId, out string managerName))
                        soDtl.ItemManagerName = managerName;
                    so.ShippingOrderDetailList.Add(soDtl);
                });
                i++;
                try
                {
                    // As with the inbound orders, a failed save is rethrown as a
                    // ValidationException carrying the underlying message.
                    RepositoryFactory.Save(so);
                }
                catch (Exception e)
                {
                    throw new ValidationException("SO其他出库单创建失败，".L10N()+e.Message);
                }
            }
        }
        /// <summary>
        /// 盘点完成并计算盘点结果
        /// </summary>
        /// <param name="stockCountId"></param>
        public virtual List<FinishededStockCountData> FinishedStockCount(double stockCountId)
        {
            var bill = RF.GetById<StockCount>(stockCountId);
            //获取明细信息
            var dtls = bill.StockCountDetailList;
            // Completion requires at least one detail line already in the FinishCount state; lines
            // in any other state are ignored below.
            if (!dtls.Any(p => p.State == CountState.FinishCount))
            {
                throw new ValidationException("不存在状态为已盘点的明细行".L10N());
            }
            ValidateNewAddCountDtl(bill);
            var instructServ = AppRuntime.Service.Resolve<IInstruct>();
            // Any task for this bill still in Create status blocks completion, and the bill's No
            // is named in the error.
            var tasks = instructServ.GetTasksByBillid(bill.OrderType, stockCountId, WMSStatus.Create);
            if (tasks.Any())
                throw new ValidationException("盘点单[{0}]存在执行中的任务，并且对应的指令状态为下发".L10nFormat(bill.No));

            var rst = new List<FinishededStockCountData>();
            // Entries are written only for serial-imported lines that have at least one serial
            // with abnormality text. A missing key later reads as false.
            var abnormityDic = new Dictionary<double, bool>();//用于存储用于标记SN有没有异常的
            dtls.Where(p => !p.IsImportSn && p.State == CountState.FinishCount)
            .ForEach(p =>
             {
                 // Lines without imported serials are judged by quantity alone: a difference of 0
                 // is Normal, while any other value, including null, is Abnormal.
                 if (p.DiffCountQty == 0)
                 {
                     p.StockCountDetailResult = StockCountDetailResult.Normal;
                 }
                 else
                 {
                     p.StockCountDetailResult = StockCountDetailResult.Abnormal;
                 }
             });

            dtls.Where(p => p.IsImportSn && p.State == CountState.FinishCount)
            .ForEach(p =>
            {
                // For serial-imported lines, the serial rows belonging to this detail are
                // collected and checked for abnormality text.
                var sns = bill.StockCountSnList.Where(f => f.StockCountDetailId == p.Id);
                var wrongSn = sns.Where(t => t.StockCountDetailId == p.Id).ToList();
                if (wrongSn.Any(t => !t.Abnormality.IsNullOrEmpty())) abnormityDic[p.Id] = true;
                // Normal requires both a zero difference and no abnormal serial. Example: a
                // difference of 0 with one serial marked abnormal gives Abnormal and a true flag
                // in abnormityDic.
                if (p.DiffCountQty == 0 && wrongSn.All(t => t.Abnormality.IsNullOrEmpty()))
                {
                    p.StockCountDetailResult = StockCountDetailResult.Normal;
                }
                else
                {
                    p.StockCountDetailResult = StockCountDetailResult.Abnormal;
                }
            });

            // The bill is saved as Normal and Finished only when no serial flag exists and every
            // counted line is Normal. In that case the returned list is empty.
            if (abnormityDic.Count == 0 && dtls.Where(p => p.State == CountState.FinishCount).All(p => p.StockCountDetailResult == StockCountDetailResult.Normal))
            {
                bill.StockCountResult = StockCountResult.Normal;
                bill.State = CountState.Finished;
                RepositoryFactory.Save(bill);
            }
            else
            {
                // Otherwise this method does not save the bill. It returns one entry per counted
                // line, including Normal ones, and SnAbnormity defaults to false for unflagged
                // lines.
                dtls.Where(p => p.State == CountState.FinishCount)
                    .ForEach(p =>
                    {
                        var countData = new FinishededStockCountData
                        {
                            Id = p.Id,
                            StockCountDetailResult = p.StockCountDetailResult,
                            DiffCountQty = p.DiffCountQty,
                            LotId = p.LotId,
                            SnAbnormity = abnormityDic.GetValue<bool>(p.Id, false)
                        };
                        rst.Add(countData);
                    });
            }
            return rst;
        }
    }

}
