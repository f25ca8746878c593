/*
 * Private helpers for receiving scanned packing labels against an ASN. The validators check the
 * scanned label tree, compare label quantities with ASN or delivery-detail quantities, and check
 * that the scanned location's ERP warehouse fits each detail; each throws ValidationException at
 * the first violation. The remaining helpers change entities: one copies registration-certificate
 * data into lot attributes and saves it, one clears lot and collect time on sales-return labels,
 * and one sets the ASN priority from the shipping order numbers. The methods share no mutable
 * state beyond the injected services and the static DB and repository accessors.
 */
using CYVIVO;
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Piles;
using CYVIVO.Items;
using CYVIVO.MES.RegisterInfos;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Enums;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Asn = CYVIVO.WMS.Receipt.Asn;
using OrderType = CYVIVO.Core.Enums.OrderType;
using SINState = CYVIVO.WMS.Common.SNState;

namespace CYVIVO.WMS.Receipt
{
    public partial class ByOrderCollectService : DomainService
    {
        private readonly AsnService _asnService;
        private readonly CommonCollectServcie _commonService;
        /// <summary>
        /// Used by ClearOtherInLabelLotData to persist the cleared lot and collect-time fields on
        /// packing labels.
        /// </summary>
        private readonly PackingLabelExService _labelExService;
        private readonly PackingLabelSnService _labelSnService;

        /// <summary>
        /// 根据物料注册证信息赋值相关批次属性
        /// </summary>
        /// <param name="collectAsnDetails"></param>
        /// <param name="asn"></param>
        /// <param name="asnSns"></param>
        private static void BindRegisterInfo(List<AsnDetail> collectAsnDetails, Asn asn, EntityList<AsnSn>  asnSns)
        {
            // Only these five order types get registration data; for any other type the method
            // returns without touching the database.
            if ((asn.OrderType == OrderType.GroundsForReturnOfGoods||
                asn.OrderType == OrderType.GroundsForIssue ||
                asn.OrderType == OrderType.GroundsForReturnOfMaterials ||
                asn.OrderType == OrderType.GroundsForOutsourcing|| 
                asn.OrderType == OrderType.GroundsForRedInvoice))
            {
                var itemIds = collectAsnDetails.Select(t => t.ItemId).Distinct().ToList();
                var items = AppRuntime.Service.Resolve<ItemController>().GetByIds(itemIds);
                //物料支持注册证
                var buildItems = items.Where(t => !t.SpecificationModel.Contains("英文")).Select(t => t.Id);
                collectAsnDetails = collectAsnDetails.Where(t=>buildItems.Contains(t.ItemId)).ToList();
                // The dictionary maps item id to its registration records; items with no entry are
                // skipped in the loop.
                var registerInfoDic = AppRuntime.Service.Resolve<RegisterInfoController>().GetItemRegisterInfos(collectAsnDetails.Select(t => t.ItemId).Distinct().ToArray());
                var sns = asnSns.Select(t => t.SN);
                // Labels and lots for all details are loaded once here and then filtered in memory
                // per detail inside the loop.
                var labels = DB.Query<PackingLabelEx>().Where(t => sns.Contains(t.No)).ToList();
                var lots = collectAsnDetails.Select(t => t.Lot);
                var lotInfos = DB.Query<Lot>().Where(t => lots.Contains(t.Code)).ToList();
                // All saves below run in one "WMS" transaction, which is completed only after the
                // loop, so an exception part-way leaves the scope uncompleted.
                using (var tran =  DbAccesserFactory.TransactionScope("WMS"))
                {

                    foreach (var dtl in collectAsnDetails)
                    {
                        // A detail's labels are found through its ASN SNs: SN rows with this
                        // AsnDetailId give the label numbers.
                        var thisSns = asnSns.Where(t=>t.AsnDetailId == dtl.Id).Select(t=>t.SN);
                        var thisLabels = labels.Where(t=>thisSns.Contains(t.No)).ToList();
                        var thisLots = lotInfos.Where(t=>t.Code == dtl.Lot).ToList();
                        if (registerInfoDic.TryGetValue(dtl.ItemId, out var res1))
                        {
                            if (res1.Any())
                            {
                                // Only the first registration record is used; the detail, its
                                // labels and its lot records all receive the same RegisterNo
                                // (LotAtt06) and EffectDay (LotAtt11).
                                var re = res1.First();
                                dtl.LotAtt06 = re.RegisterNo;
                                dtl.LotAtt11 = re.EffectDay;
                                foreach (var lab in thisLabels)
                                {
                                    lab.LotAtt06 = re.RegisterNo;
                                    lab.LotAtt11 = re.EffectDay;
                                    RepositoryFactory.Save(lab);
                                }
                                foreach (var lot in thisLots)
                                {
                                    lot.LotAtt06 = re.RegisterNo;
                                    lot.LotAtt11 = re.EffectDay;
                                    RepositoryFactory.Save(lot);
                                }
                                RepositoryFactory.Save(dtl);
                            }
                        }
                    }
                    tran.Complete();
                }
            }
        }


        /// <summary>
        /// 验证收货标签
        /// </summary>
        /// <param name="topSnDic">顶层标签Dic</param>
        /// <param name="lowSnDic">最下层标签Dic</param>
        /// <param name="labelTreeDic"></param>
        /// <param name="collectLabelSns"></param>
        private void ValidateLabels(Dictionary<string, string> topSnDic, Dictionary<string, string> lowSnDic, Dictionary<string, LabelCollectData> labelTreeDic,
            List<LabelSnLocationData> collectLabelSns)
        {
            var topLabels = labelTreeDic.Values.Where(p => topSnDic.ContainsKey(p.No)).ToList();

            // A count mismatch means some scanned top-level numbers have no label in the tree;
            // those numbers are listed in the error.
            if (topLabels.Count != topSnDic.Count)
            {
                var errorNos = topSnDic.Keys.Where(a => !topLabels.Select(b => b.No).ToList().Contains(a)).ToList();
                throw new ValidationException("条码不存在[{0}]".L10nFormat(string.Join(",", errorNos)));
            }

            //扫描条码是否存在最上层
            if (topLabels.Any(f => f.PackageNo.IsNotEmpty()))
            {
                var errorNos = topLabels.Where(f => f.PackageNo.IsNotEmpty()).Select(a => a.No).ToList();
                throw new ValidationException("扫描的标签[{0}]有上级标签".L10nFormat(string.Join(",", errorNos)));
            }

            // Every PackageNo in the tree is a parent number; a label whose No is in this set is a
            // package, not a leaf.
            var remoteParentIds = labelTreeDic.Values.Where(f => f.PackageNo.IsNotEmpty()).Select(f => f.PackageNo)
                .Distinct().ToDictionary(p => p, p => p);

            //最顶层的数量是否与最下级一致
            topLabels.ForEach(f =>
            {
                // The leaves under a top label (same RootId, not a parent, and present in
                // lowSnDic) must add up to its Qty. Example: a carton of 10 with scanned leaves of
                // 4 and 6 passes; if the 6 is not in lowSnDic, 4 ≠ 10 and it throws.
                var sum = labelTreeDic.Values.Where(p => p.RootId == f.Id && !remoteParentIds.ContainsKey(p.No) && lowSnDic.ContainsKey(p.No)).Sum(a => a.Qty);
                if (sum != f.Qty)
                {
                    throw new ValidationException("{0}扫描条码的数量与最下级汇总的数量不一致".L10nFormat(f.No));
                }
            });

            // A null list skips this check; otherwise every lowest-level SN must be in the OK
            // state.
            if (collectLabelSns != null && collectLabelSns.Any(p => p.SNState != SINState.OK))
            {
                throw new ValidationException("扫描标签最下级包装在序列号状态表存在并且不是出库".L10N());
            }
        }

        /// <summary>
        /// 当单据类型是“销售退货单”时，入库提交前清空收货标签的批次号和收货日期
        /// </summary>
        /// <param name="asn">ASN</param>
        /// <param name="lowestlabels">标签</param>
        /// <param name="sonNoDic">序列号</param>
        private void ClearOtherInLabelLotData(Asn asn, List<LabelCollectData> lowestlabels, Dictionary<string, string> sonNoDic)
        {
            // Only sales-return ASNs (GroundsForReturnOfGoods) are cleared; other order types
            // leave the labels unchanged.
            if (asn.OrderType != OrderType.GroundsForReturnOfGoods) return;

            var removeLabels = lowestlabels.Where(p => sonNoDic.ContainsKey(p.No)).ToList();

            if (removeLabels.Count == 0) return;

            removeLabels.ForEach(p =>
            {
                // The in-memory label data is cleared as well as the stored labels, so later steps
                // using these objects see no lot or collect time.
                p.Lot = null;
                p.CollectTime = null;
            });

            // The database update is logged with OperateType.Reversal and covers only the labels
            // whose numbers are in sonNoDic.
            _labelExService.UpdatePackingLabels(removeLabels.Select(p => p.No).ToList(),
                e =>
                {
                    e.Set(p => p.Lot, null);
                    e.Set(p => p.CollectTime, null);
                },
                OperateType.Reversal,
                @"其他入库收货提交前清空批次号和收货日期".L10N()
            );
        }

        /// <summary>
        /// 收货ASN单验证
        /// </summary>
        /// <param name="asn">ASN</param>
        /// <param name="labels">收货标签扫描数组</param>
        /// <param name="asnNo">提交Asn编号</param>
        /// <param name="loCode">提交库位编号</param>
        private void ValidatAsn(Asn asn, List<LabelCollectData> labels, string asnNo,string loCode)
        {
            //异常ASN单验证
            if (asn == null)
            {
                throw new ValidationException("ASN单:[{0}]不存在或者未释放".L10nFormat(asnNo));
            }
            if (asn.AsnState == AsnState.Cancel)
            {
                throw new ValidationException("ASN单:[{0}]状态为取消状态,提交失败".L10nFormat(asnNo));
            }

            var labelIds = labels.Select(p => p.No).ToList();

            AppRuntime.Service.Resolve<AsnKitExtService>().GetIsRedCard(new EntityList<Asn>() { asn }, 1, labelIds);


            // Resolves the ERP warehouse of the scanned location code; a null result just skips
            // the warehouse check in the delivery branch.
            var erpWarehouse = DB.Query<StorageLocation>()
                 .Join<ErpWarehouse>((x, y) => x.ErpWarehouseId == y.Id && x.Code == loCode).FirstOrDefault();

            //送货收货
            if (asn.IsDelivery)
            {
                // Delivery receipts are checked per item only, ignoring extension property and
                // lot.
                var itemGroupData = labels.GroupBy<LabelCollectData, double?>(p => p.ItemId).ToList();

                //验证数量
                itemGroupData.ForEach(p =>
                {
                    // Only the first delivery detail for the item is used for the warehouse check,
                    // and only when both it and the location's warehouse exist.
                    var dtl = asn.AsnDeliveryDetailList.FirstOrDefault(
                      q => q.ItemId == p.Key);
                    //指定库存件库位验证
                    if (dtl != null && erpWarehouse != null)
                    {
                        if (dtl.ToErpWarehouseId != null 
                        && dtl.ToErpWarehouse.ForcedReceive == ForcedReceive.Open
                        && dtl.ToErpWarehouseId != erpWarehouse.ErpWarehouseId)
                        {
                            throw new ValidationException("扫描库位维护的ERP子库和明细的ERP子库不一致".L10N());
                        }
                    }
                    // The limit is what is still open. Example: expected 100, received 30,
                    // cancelled 10 leaves 60, so labels totalling 70 throw.
                    var sum = asn.AsnDeliveryDetailList.Where(q => q.ItemId == p.Key).Sum(q => q.ExpectQty - q.ReceiveQty - q.CancelQty);
                    if (p.Sum(q => q.Qty) > sum)
                    {
                        throw new ValidationException("标签汇总数量:[{0}]大于送货明细汇总数量:[{1}]".L10nFormat(p.Sum(q => q.Qty), sum));
                    }
                });
            }
            else
            {
                //ASN收货
                var itemGroupData = labels.GroupBy(p => new { p.ItemId, p.ItemExtPropName, p.Lot }).ToList();

                // Only audited details of this ASN that are not IsEncodingDisk count toward the
                // limit.
                var asnDtlList = asn.AsnDetailList.Where(p => p.AsnId == asn.Id && p.AsnState == AsnState.Audit && (p.IsEncodingDisk == false)).ToList();

                //验证数量
                itemGroupData.ForEach(p =>
                {
                    // The limit here is ExpectQty alone, matched on item, extension property and
                    // lot; a group with no matching detail has a limit of 0, so any positive
                    // quantity throws.
                    var sum = asnDtlList.Where(q => p.Key.ItemId == q.ItemId && q.ItemExtPropName == p.Key.ItemExtPropName && q.Lot == p.Key.Lot).Sum(q => q.ExpectQty);
                    if (p.Sum(q => q.Qty) > sum)
                    {
                        throw new ValidationException("标签汇总数量:[{0}]大于ASN明细汇总数量:[{1}]".L10nFormat(p.Sum(q => q.Qty), sum));
                    }
                });
            }
        }

        /// <summary>
        /// 收货到非临时库位时校验
        /// 校验收货标签物料在ASN的指定子库、是否检验项
        /// </summary>
        private void ValidateAsnWithUnTemporaryLoc(Asn asn, StorageLocationData locationData, List<SubmitBillCollectSnData> snDatas)
        {
            // The location must exist with a joined ERP warehouse and must not be in the Off state
            // before any detail is checked.
            var erpWarehouse = DB.Query<StorageLocation>()
                 .Join<ErpWarehouse>((x, y) => x.ErpWarehouseId == y.Id && x.Code == locationData.Code).FirstOrDefault();
            if (erpWarehouse == null) throw new ValidationException("扫描库位不存在系统".L10N());
            if (erpWarehouse.State == CYVIVO.Domain.State.Off) throw new ValidationException("扫描库位未开启【启用】状态".L10N());

            var labelIds = snDatas.SelectMany(p => p.SnList).Select(p => p.Sn).ToList();
            // SplitContains runs the Contains query over the scanned SN list; the delivery line
            // numbers it returns pick the ASN details that are checked.
            var labels = labelIds.SplitContains(snList => DB.Query<PackingLabelEx>()
                                             .Where(p => snList.Contains(p.No))
                                             .Select(p => p.DeliveryLineNo)
                                             .ToList());

            var deliveryLineNos = labels.Select(p => p.DeliveryLineNo).ToList();
            var collectAsnDtls = asn.AsnDetailList.Where(p => deliveryLineNos.Contains(p.DeliveryLineNo)).ToList();

            collectAsnDtls.ForEach(dtl =>
            {
                //指定库存件库位验证
                if (dtl.ToErpWarehouseId != null 
                    && dtl.ToErpWarehouse.ForcedReceive == ForcedReceive.Open 
                    && dtl.ToErpWarehouseId != erpWarehouse.ErpWarehouseId)
                {
                    throw new ValidationException("扫描库位维护的ERP子库和明细的ERP子库不一致".L10N());
                }

                //检验判定验证
                if (!dtl.IsNeedIqc && dtl.ToErpWarehouseId != erpWarehouse.ErpWarehouseId)
                    throw new ValidationException("物料[{0}]已部分收货至[ERP子库-{1}]，不允许收货至其他仓库！".L10nFormat(dtl.ItemCode, dtl.ToErpWarehouse.Name));
            });
       }

        /// <summary>
        /// ASN收货内容赋值
        /// </summary>
        /// <param name="asn">ASN</param>
        /// <param name="ShippingOrderNos">送货单号</param>
        private void SetAsnValue(Asn asn, string ShippingOrderNos)
        {
            // Any non-empty shipping order number marks the ASN as one-click collection; an empty
            // or null value resets it to Normal.
            if (ShippingOrderNos.IsNotEmpty())
            {
                asn.PriorityType = PriorityType.OneClickCollection;
            }
            else
            {
                asn.PriorityType = PriorityType.Normal;
            }
            // The value is stored as given in both cases, so an empty input also clears any
            // earlier shipping order numbers.
            asn.ShippingOrderNos = ShippingOrderNos;
        }
    }
}
