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
    /// <summary>
    /// Receives goods against an ASN from scanned packing labels. Validation, receipt lines,
    /// serials and collect handling happen inside one WMS transaction scope. Publishing and
    /// cross-docking run after it.
    /// </summary>
    public class ByOrderCollectService : DomainService
    {
        private readonly AsnService _asnService;
        private readonly CommonCollectServcie _commonService;
        private readonly PackingLabelExService _labelExService;
        private readonly PackingLabelSnService _labelSnService;

        public ByOrderCollectService(AsnService asnService, CommonCollectServcie commonService,
            PackingLabelExService labelExService, PackingLabelSnService labelSnService)
        {
            _asnService = asnService;
            _commonService = commonService;
            _labelExService = labelExService;
            _labelSnService = labelSnService;
        }

        /// <summary>
        /// 根据ASN提交收货
        /// </summary>
        /// <param name="data">请求对象</param>
        /// <returns>收货结果</returns>
        public virtual string ByOrderCollectAsn(SubmitBillCollectData data)
        {
            var c = AppRuntime.Service.Resolve<ItemExtController>();
            var wc = AppRuntime.Service.Resolve<WarehouseController>();
            var pc = AppRuntime.Service.Resolve<PileController>();

            //产生的入库对象
            Dictionary<string, double> collectQtyToDic = new Dictionary<string, double>();
            List<AsnDetail> collectAsnDetails = new List<AsnDetail>();
            Asn collectAsn = null;
            AsnCollectedMessage message = null;

            // tran.Complete is reached only when every check below passes. Any ValidationException
            // leaves the scope without it.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<Asn>().Where(p => p.No == data.AsnNo).Execute();

                //托盘验证
                pc.ValidatePileData(data.Lpn);

                //标签验证
                var snDatas = data.SubmitBillCollectSnDatas;
                // Distinct comes before ToDictionary because repeated scans would otherwise throw
                // on a duplicate key.
                Dictionary<string, string> topSnDic = snDatas.Select(f => f.ScanSn).Distinct().ToDictionary(p => p, p => p);
                var sonSnDic = snDatas.SelectMany(f => f.SnList.Select(a => a.Sn)).Distinct().ToDictionary(p => p, p => p);
                var labelTreeDic = _labelExService.GetPackingLabelDatasTree(topSnDic.Keys.ToList())
                    .ToDictionary(p => p.No);
                // This set holds every label number that is some label's parent. A label not in it
                // has no children and is a leaf.
                var remoteParentIds = labelTreeDic.Values.Where(f => f.PackageNo.IsNotEmpty()).Select(f => f.PackageNo)
                    .Distinct().ToDictionary(p => p, p => p);

                //最底层的标签
                var lowestlabels = labelTreeDic.Values.Where(f => !remoteParentIds.ContainsKey(f.No)).ToList();
                // 中间收货层级
                var labels = labelTreeDic.Values.Where(f => remoteParentIds.ContainsKey(f.No) || f.PackageNo.IsNullOrEmpty()).ToList();

                var itemIds = lowestlabels.Where(p => p.ItemId > 0).Select(p => p.ItemId.Value).Distinct().ToList();
                var itemStockItemDataDic = c.GetItemStockData(itemIds).ToDictionary(p => p.ItemId, p => p);

                List<LabelSnLocationData> labelSnLocationDatas = null;
                //判断条码最下级是否为序列号产品
                if (itemStockItemDataDic.Any(p => p.Value.IsSerialNumber.GetValueOrDefault()))
                {
                    //获取批量扫描标签序列号关系
                    labelSnLocationDatas = _labelSnService.GetLabelSnLocationDatas(sonSnDic.Keys.ToList());
                }

                //验证标签
                ValidateLabels(topSnDic, sonSnDic, labelTreeDic, labelSnLocationDatas);

                //最下级标签绑定来源ID
                SetLabelsSourceId(data, lowestlabels);

                StorageLocationData locationData = wc.GetEffectiveStorageLocationData(data.WarehouseId, data.LocCode);
                if (locationData == null) throw new ValidationException("目前的仓库没有[{0}]库位".L10nFormat(data.LocCode));

                //ASN查询
                collectAsn = @_asnService.GetAsnData(data.WarehouseId, data.AsnNo, new EagerLoadOptions().LoadWithViewProperty());

                //ASN验证
                ValidatAsn(collectAsn, lowestlabels, data.AsnNo, data.LocCode);

                //清空标签批次号和收货日期
                ClearOtherInLabelLotData(collectAsn, lowestlabels, sonSnDic);

                //ASN收货内容赋值
                SetAsnValue(collectAsn, data.ShippingOrderNos);

                //摊分ASN对应明细的收货数量
                if (collectAsn.IsDelivery)
                {
                    // The extra ERP sub-warehouse checks run only for delivery receipts into a
                    // non-temporary location.
                    if (!locationData.IsTemporary)
                    {
                        ValidateAsnWithUnTemporaryLoc(collectAsn, locationData, data.SubmitBillCollectSnDatas);
                    }

                    collectAsnDetails = _commonService.DeliveryCollectCreateAsnDtl(
                        collectAsn, lowestlabels, labels, collectQtyToDic, locationData.Id, data.Lpn, itemStockItemDataDic);
                }
                else {
                    // In this branch the list is passed in rather than returned. Whatever
                    // SetAsnDetailValue adds to it is what the later steps use.
                    _commonService.SetAsnDetailValue(collectAsn, collectAsnDetails, locationData, data.Lpn, lowestlabels, collectQtyToDic);
                }

                //获取ASN明细行上的序列号
                var asnSns = _commonService.CreateAsnDetailSns(collectAsn, collectAsnDetails, lowestlabels, collectQtyToDic, itemStockItemDataDic);

                var collectAsnDtlIds = collectAsnDetails.Select(p => p.Id).Distinct().ToList();

                var collectHandle = new CollectHandle();
                collectHandle.LabelTreeDic = labelTreeDic;
                if (labelSnLocationDatas != null) collectHandle.CollectLabelSnDic = labelSnLocationDatas.ToDictionary(p => p.Sn);
                collectHandle.ItemStockDataDic = itemStockItemDataDic;
                // SNs must be unique here, or ToDictionary throws.
                collectHandle.CollectAsnSnDic = asnSns.ToDictionary(p => p.SN);
                // A receipt always has exactly one receiving location.
                collectHandle.ReceiveLocDic = new Dictionary<double, StorageLocationData>();
                collectHandle.ReceiveLocDic.Add(locationData.Id, locationData);

                message = collectHandle.Execute(collectAsn, collectAsnDtlIds);

                // Delivery lines are updated only for normal-application delivery receipts.
                if (collectAsn.IsDelivery && collectAsn.OrderType == OrderType.GroundsForNormalApplication)
                {
                    //更新送货明细
                    FinishAsnDeliveryDetail(collectAsn, lowestlabels);
                }

                // The receipt work is marked complete before register data is applied.
                // BindRegisterInfo then opens its own WMS transaction scope.
                tran.Complete();

                BindRegisterInfo(collectAsnDetails, collectAsn, asnSns);
            }

            // This runs only after the scope has ended without an exception, so message and
            // collectAsn are set by this point.
            AppRuntime.Service.Resolve<CommonCollectServcie>().PublishCollectedMQ(message);

            var labelCollectData = AppRuntime.Service.Resolve<CommonCollectServcie>().AsnCross(
                new EntityList<Asn> { collectAsn }, collectAsnDetails.Select(p => p.Id).Distinct().ToList()
            );
            
            return labelCollectData;
        }

        /// <summary>
        /// 根据物料注册证信息赋值相关批次属性
        /// </summary>
        /// <param name="collectAsnDetails"></param>
        /// <param name="asn"></param>
        /// <param name="asnSns"></param>
        private static void BindRegisterInfo(List<AsnDetail> collectAsnDetails, Asn asn, EntityList<AsnSn>  asnSns)
        {
            // Register data is applied only for these order types.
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
                // Only details for items kept by the filter get register data. Reassigning the
                // parameter leaves the caller's list unchanged.
                collectAsnDetails = collectAsnDetails.Where(t=>buildItems.Contains(t.ItemId)).ToList();
                var registerInfoDic = AppRuntime.Service.Resolve<RegisterInfoController>().GetItemRegisterInfos(collectAsnDetails.Select(t => t.ItemId).Distinct().ToArray());
                var sns = asnSns.Select(t => t.SN);
                var labels = DB.Query<PackingLabelEx>().Where(t => sns.Contains(t.No)).ToList();
                var lots = collectAsnDetails.Select(t => t.Lot);
                var lotInfos = DB.Query<Lot>().Where(t => lots.Contains(t.Code)).ToList();
                using (var tran =  DbAccesserFactory.TransactionScope("WMS"))
                {

                    foreach (var dtl in collectAsnDetails)
                    {
                        var thisSns = asnSns.Where(t=>t.AsnDetailId == dtl.Id).Select(t=>t.SN);
                        var thisLabels = labels.Where(t=>thisSns.Contains(t.No)).ToList();
                        // Lots are matched by code alone, so a lot shared by several details is
                        // written once for each of them, with the same values.
                        var thisLots = lotInfos.Where(t=>t.Code == dtl.Lot).ToList();
                        if (registerInfoDic.TryGetValue(dtl.ItemId, out var res1))
                        {
                            if (res1.Any())
                            {
                                // Only the first register entry for an item is used. Items with no
                                // entry, or an empty one, are left as they are.
                                var re = res1.First();
                                // The register number goes to LotAtt06 and the effect day to
                                // LotAtt11, written the same way on the detail, its labels and its
                                // lots so they agree.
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

            // topSnDic is already distinct, so repeated scans of one label do not trip this check.
            // A mismatch means a scanned number has no label.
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

            var remoteParentIds = labelTreeDic.Values.Where(f => f.PackageNo.IsNotEmpty()).Select(f => f.PackageNo)
                .Distinct().ToDictionary(p => p, p => p);

            //最顶层的数量是否与最下级一致
            topLabels.ForEach(f =>
            {
                // Only leaf labels under this root that were also scanned as children count toward
                // the total. For example, a root of 100 with scanned cartons of 60 and 40 passes,
                // but scanning only the 60 fails.
                var sum = labelTreeDic.Values.Where(p => p.RootId == f.Id && !remoteParentIds.ContainsKey(p.No) && lowSnDic.ContainsKey(p.No)).Sum(a => a.Qty);
                if (sum != f.Qty)
                {
                    throw new ValidationException("{0}扫描条码的数量与最下级汇总的数量不一致".L10nFormat(f.No));
                }
            });

            // A null list means no item is serial-managed and this check is skipped. Otherwise any
            // state other than OK rejects the whole submission.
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
            // Only return-of-goods receipts have the lot and receive date cleared.
            if (asn.OrderType != OrderType.GroundsForReturnOfGoods) return;

            var removeLabels = lowestlabels.Where(p => sonNoDic.ContainsKey(p.No)).ToList();

            if (removeLabels.Count == 0) return;

            // The in-memory labels are cleared as well as the stored ones, because receipt lines
            // built later in this request read these objects.
            removeLabels.ForEach(p =>
            {
                p.Lot = null;
                p.CollectTime = null;
            });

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
        /// 为最下级标签赋值来源ID
        /// </summary>
        /// <param name="data"></param>
        /// <param name="lowlabels"></param>
        private void SetLabelsSourceId(SubmitBillCollectData data, List<LabelCollectData> lowlabels)
        {
            data.SubmitBillCollectSnDatas.ForEach(f =>
            {
                var snDic = f.SnList.Select(p => p.Sn).Distinct().ToDictionary(p => p, p => p);
                var dbSnDics = lowlabels.Where(p => snDic.ContainsKey(p.No)).ToDictionary(p => p.No);

                f.SnList.ForEach(a =>
                {
                    var label = dbSnDics[a.Sn];
                    if (label != null) label.SourceId = a.SourceId;
                });
            });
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


            var erpWarehouse = DB.Query<StorageLocation>()
                 .Join<ErpWarehouse>((x, y) => x.ErpWarehouseId == y.Id && x.Code == loCode).FirstOrDefault();

            //送货收货
            if (asn.IsDelivery)
            {
                var itemGroupData = labels.GroupBy<LabelCollectData, double?>(p => p.ItemId).ToList();

                //验证数量
                itemGroupData.ForEach(p =>
                {
                    // Only the first delivery line for the item is checked against the scanned
                    // location's ERP sub-warehouse. The check is skipped when the location has no
                    // ERP warehouse.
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
                    // The open quantity per item is expected minus received minus cancelled,
                    // summed over the delivery lines. For example, 100 - 30 - 10 gives 60, so
                    // labels totalling 70 are rejected.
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

                // Only audited lines of this ASN with IsEncodingDisk false count. The limit is
                // ExpectQty alone, without subtracting anything already received.
                var asnDtlList = asn.AsnDetailList.Where(p => p.AsnId == asn.Id && p.AsnState == AsnState.Audit && (p.IsEncodingDisk == false)).ToList();

                //验证数量
                itemGroupData.ForEach(p =>
                {
                    // Lines must match on item, ext property name and lot together. A label group
                    // with no matching line gets a limit of 0, so any positive quantity fails.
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
            var erpWarehouse = DB.Query<StorageLocation>()
                 .Join<ErpWarehouse>((x, y) => x.ErpWarehouseId == y.Id && x.Code == locationData.Code).FirstOrDefault();
            // The scanned location must map to an ERP warehouse, and that warehouse must not be
            // switched off.
            if (erpWarehouse == null) throw new ValidationException("扫描库位不存在系统".L10N());
            if (erpWarehouse.State == CYVIVO.Domain.State.Off) throw new ValidationException("扫描库位未开启【启用】状态".L10N());

            var labelIds = snDatas.SelectMany(p => p.SnList).Select(p => p.Sn).ToList();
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
            // A non-empty shipping order list marks the ASN for one-click collection.
            if (ShippingOrderNos.IsNotEmpty())
            {
                asn.PriorityType = PriorityType.OneClickCollection;
            }
            else
            {
                asn.PriorityType = PriorityType.Normal;
            }
            asn.ShippingOrderNos = ShippingOrderNos;
        }

        /// <summary>
        /// 更新送货明细到货日期&来源送货明细行状态为“等待”
        /// </summary>
        private void FinishAsnDeliveryDetail(Asn asn, List<LabelCollectData> labels)
        {
            List<AsnDeliveryDetailViewModel> models = new List<AsnDeliveryDetailViewModel>();
            var deliLineNos = labels.Select(p => p.DeliveryLineNo);
            // Only delivery lines matching a received label and still having open quantity are
            // finished.
            var asnDtl = asn.AsnDeliveryDetailList.Where(p => deliLineNos.Contains(p.LineNo) && p.ExpectQty > (p.CancelQty + p.ReceiveQty));
            asnDtl.ForEach(p =>
            {
                models.Add(new AsnDeliveryDetailViewModel
                {
                    PoDetailIds = p.PurchaseOrderDetailId.HasValue ? p.PurchaseOrderDetailId.ToString() : "",
                    DeliveryIds = p.Id.ToString(),
                });
            }
            );
            // The service is not called when no line qualifies.
            if (models.Count > 0) AppRuntime.Service.Resolve<AsnService>().FinishDeliveryDetail(asn.Id, models);
        }
    }
}
