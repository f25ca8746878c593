namespace CYVIVO.WMS.Receipt
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Core.Common.Service;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Packages;
    using CYVIVO.Warehouses;
    using CYVIVO.WMS.Common;
    using CYVIVO.WMS.Labels;
    using CYVIVO.WMS.Receipt.Interfaces;
    using CYVIVO.WMS.Warehouses;
    using CYVIVO.Inventory.Piles;
    using CYVIVO.Services;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using System.Data;
    using CYVIVO.WMS.Common.Interfaces;

    /// <summary>
    /// 采集
    /// </summary>
    public class ByOrderCollectService : DomainService
    {
        private readonly AsnService _asnService;
        private readonly CommonCollectServcie _commonService;
        private readonly PackingLabelExService _labelExService;
        private readonly PackingLabelSnService _labelSnService;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="asnService"></param>
        /// <param name="commonService"></param>
        /// <param name="labelExService"></param>
        /// <param name="labelSnService"></param>
        public ByOrderCollectService(AsnService asnService,
            CommonCollectServcie commonService, PackingLabelExService labelExService, PackingLabelSnService labelSnService)
        {
            this._asnService = asnService;
            this._commonService = commonService;
            _labelExService = labelExService;
            _labelSnService = labelSnService;
        }

        /// <summary>
        /// 按单收货
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual string ByOrderCollectAsn(SubmitBillCollectData data)
        {
            var itemService = AppRuntime.Service.Resolve<ItemExtController>();
            var warehouseService = AppRuntime.Service.Resolve<WarehouseController>();
            var pileService = AppRuntime.Service.Resolve<PileController>();

            Dictionary<string, double> asnDetDic = new Dictionary<string, double>();
            List<AsnDetail> asnDetailList = new List<AsnDetail>();
            Asn asn = null;
            AsnCollectedMessage message = null;

            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // The no-op update on the ASN row inside the transaction takes a row lock first,
                // so concurrent receipts against the same ASN number run one after another instead
                // of interleaving their quantity checks and postings.
                DB.Update<Asn>().Where(l => l.No == data.AsnNo).Execute();

                //校验托盘状态
                pileService.ValidatePileData(data.Lpn);

                var snDatas = data.SubmitBillCollectSnDatas;
                //获取所有条码
                Dictionary<string, string> topSnDic = snDatas.Select(f => f.ScanSn).Distinct().ToDictionary(p => p);
                // ToDictionary after Distinct means the same inner serial scanned under two outer
                // labels is accepted once rather than throwing on a duplicate key.
                Dictionary<string, string> lowSnDic = snDatas.SelectMany(f => f.SnList.Select(a => a.Sn)).Distinct().ToDictionary(p => p);
                //获取条码的tree结构
                Dictionary<string, LabelCollectData> labelTreeDic = _labelExService.GetPackingLabelDatasTree(topSnDic.Keys.ToList())
                    .ToDictionary(p => p.No);
                // Any label that another label in the tree points to as its package is a parent; a
                // label is top level only if nothing here names it as a parent.
                var parNoDic = labelTreeDic.Values.Where(f => f.PackageNo.IsNotEmpty()).Select(f => f.PackageNo).Distinct().ToDictionary(p => p);
                var topLabels = labelTreeDic.Values.Where(p => !parNoDic.ContainsKey(p.No)).ToList();
                // Low labels are those some label names as a parent, or those with no parent at
                // all, so a single unpacked label counts as both top and low.
                var lowlabels = labelTreeDic.Values.Where(p => parNoDic.ContainsKey(p.No) || p.PackageNo.IsNullOrEmpty()).ToList();

                //获取料号基本信息
                List<double> itemIds = topLabels.Where(p => p.ItemId > 0).Select(p => p.ItemId.Value).Distinct().ToList();
                Dictionary<double, Common.ItemStockData> itemStockData = itemService.GetItemStockData(itemIds).ToDictionary(p => p.ItemId, p => p);
                //获取标签上的条码是否已经收货到系统
                List<LabelSnLocationData> collectLabelSns = null;
                // Serial state is looked up only when at least one item on the top labels is
                // serial-managed; otherwise collectLabelSns stays null and the serial-state check
                // in ValidateLabels is skipped.
                if (itemStockData.Any(p => p.Value.IsSerialNumber.GetValueOrDefault()))
                {
                    collectLabelSns = _labelSnService.GetLabelSnLocationDatas(lowSnDic.Keys.ToList());
                }

                ValidateLabels(topSnDic, lowSnDic, labelTreeDic, collectLabelSns);
                // Source ids are copied onto the label objects before detail and serial creation,
                // which read them from these same instances.
                SetLabelsSourceId(data, topLabels);

                var receiveLoc = warehouseService.GetEffectiveStorageLocationData(data.WarehouseId, data.LocCode);
                // The location must be effective in the given warehouse; it is resolved before the
                // ASN so an unknown location fails fast.
                if (receiveLoc == null) throw new ValidationException("目前的仓库没有[{0}]库位".L10nFormat(data.LocCode));

                //获取ASN数据
                asn = _asnService.GetAsnData(data.WarehouseId, data.AsnNo, new EagerLoadOptions().LoadWithViewProperty());

                //数据校验
                ValidatAsn(asn, topLabels, data.AsnNo);
                // Priority and shipping order numbers are set on the loaded ASN before details are
                // built, so the posting below sees them.
                SetAsnValue(asn, data.ShippingOrderNos);
                if (asn.IsDelivery)
                {
                    //送货校验未临时库位是否存入ERP子库
                    if (!receiveLoc.IsTemporary)
                    {
                        // Only a non-temporary location must map to an enabled ERP sub-warehouse
                        // that matches what earlier partial receipts used.
                        ValidateAsnWithUnTemporaryLoc(asn, receiveLoc, data.SubmitBillCollectSnDatas);
                    }
                    //创建ASN明细
                    asnDetailList = _commonService.DeliveryCollectCreateAsnDtl(asn, topLabels, lowlabels, asnDetDic,
                        receiveLoc.Id, data.Lpn, itemStockData);
                }
                else
                {
                    //设置ASN明细属性
                    _commonService.SetAsnDetailValue(asn, asnDetailList, receiveLoc, data.Lpn, topLabels, asnDetDic);
                }
                //创建条码
                EntityList<AsnSn> asnSns = _commonService.CreateAsnDetailSns(asn, asnDetailList, topLabels, asnDetDic, itemStockData);

                //过账
                var asnDetIds = asnDetailList.Select(p => p.Id).Distinct().ToList();
                CollectHandle handle = new CollectHandle()
                {
                    LabelTreeDic = labelTreeDic,
                    CollectLabelSnDic = collectLabelSns?.ToDictionary(p => p.Sn),
                    ItemStockDataDic = itemStockData,
                    CollectAsnSnDic = asnSns.ToDictionary(p => p.SN),
                    ReceiveLocDic = new Dictionary<double, StorageLocationData>()
                };
                // Posting looks locations up by id, so the single receiving location is the only
                // entry.
                handle.ReceiveLocDic.Add(receiveLoc.Id, receiveLoc);
                message = handle.Execute(asn, asnDetIds);
                //完成送货单明细
                if (asn.IsDelivery && asn.OrderType == OrderType.DNDC)
                {
                    FinishAsnDeliveryDetail(asn, topLabels);
                }
                // Posting, detail completion and the ASN lock all commit together; any validation
                // exception above rolls everything back.
                scope.Complete();
            }
            // The message is published only after the transaction commits, so consumers never see
            // a receipt that was rolled back.
            AppRuntime.Service.Resolve<CommonCollectServcie>().PublishCollectedMQ(message);

            // Cross-docking runs outside the transaction on the details just created or updated;
            // its result string is the method's return value.
            var cross = AppRuntime.Service.Resolve<CommonCollectServcie>().AsnCross(new EntityList<Asn>() { asn }, asnDetailList.Select(p => p.Id).Distinct().ToList());
            return cross;
        }

        /// <summary>
        /// 校验标签
        /// </summary>
        /// <param name="topSnDic"></param>
        /// <param name="lowSnDic"></param>
        /// <param name="labelTreeDic"></param>
        /// <param name="collectLabelSns"></param>
        private void ValidateLabels(Dictionary<string, string> topSnDic, Dictionary<string, string> lowSnDic, Dictionary<string, LabelCollectData> labelTreeDic,
            List<LabelSnLocationData> collectLabelSns)
        {
            var topLabels = labelTreeDic.Values.Where(p => topSnDic.ContainsKey(p.No)).ToList();
            // A scanned label absent from the tree lowers the matched count; the message lists
            // every missing number, e.g. scanning A, B, C with only A found reports "B,C".
            if (topLabels.Count != topSnDic.Count)
            {
                List<string> noFoundSns = topSnDic.Keys.Where(a => !topLabels.Select(b => b.No).ToList().Contains(a)).ToList();
                throw new ValidationException("条码不存在[{0}]".L10nFormat(string.Join(",", noFoundSns)));
            }

            //校验不是最上级
            if (topLabels.Any(f => f.PackageNo.IsNotEmpty()))
            {
                var packageNos = topLabels.Where(f => f.PackageNo.IsNotEmpty()).Select(a => a.No).ToList();
                throw new ValidationException("扫描的标签[{0}]有上级标签".L10nFormat(string.Join(",", packageNos)));
            }

            //获取父ID集合
            var parNoDic = labelTreeDic.Values.Where(f => f.PackageNo.IsNotEmpty()).Select(f => f.PackageNo).Distinct().ToDictionary(p => p);

            topLabels.ForEach(f =>
            {
                // Sums only leaf labels under this root that were actually scanned; e.g. a carton
                // of 10 with two scanned leaves of 4 and 5 gives 9 and is rejected.
                decimal qty = labelTreeDic.Values.Where(p => p.RootId == f.Id && !parNoDic.ContainsKey(p.No) && lowSnDic.ContainsKey(p.No)).Sum(a => a.Qty);
                if (qty != f.Qty)
                {
                    throw new ValidationException("{0}扫描条码的数量与最下级汇总的数量不一致".L10nFormat(f.No));
                }
            });

            //校验最下级条码在序列号的状态
            if (collectLabelSns != null && collectLabelSns.Any(p => p.SNState != SNState.AHasBeenExported))
            {
                throw new ValidationException("扫描标签最下级包装在序列号状态表存在并且不是出库".L10N());
            }
        }

        private void SetLabelsSourceId(SubmitBillCollectData data, List<LabelCollectData> lowlabels)
        {
            data.SubmitBillCollectSnDatas.ForEach(f =>
            {
                var snDic = f.SnList.Select(p => p.Sn).Distinct().ToDictionary(p => p);
                // Only labels whose number appears in this scan entry's serial list receive a
                // source id; unmatched serials are left untouched.
                var dbSnDics = lowlabels.Where(p => snDic.ContainsKey(p.No)).ToDictionary(p => p.No);
                f.SnList.ForEach(a =>
                {
                    if (dbSnDics.TryGetValue(a.Sn, out var label) && label != null)
                        label.SourceId = a.SourceId;
                });
            });
        }

        /// <summary>
        /// 数据校验
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="labels"></param>
        /// <param name="asnNo"></param>
        private void ValidatAsn(Asn asn, List<LabelCollectData> labels, string asnNo)
        {
            //判断asn状态
            if (asn == null)
            {
                throw new ValidationException("ASN单:[{0}]不存在或者未释放".L10nFormat(asnNo));
            }
            if (asn.AsnState == AsnState.Cancel)
            {
                throw new ValidationException("ASN单:[{0}]状态为取消状态,提交失败".L10nFormat(asnNo));
            }

            //校验红牌码
            var skus = labels.Select(p => p.No).ToList();
            AppRuntime.Service.Resolve<AsnKitExtService>().GetIsRedCard(new EntityList<Asn>() { asn }, PermFilterUsage.None, skus);

            if (asn.IsDelivery)
            {
                //校验送货单明细条码合计不大于送货单明细
                var groupLabel = labels.GroupBy(p => new { ItemId = p.ItemId }).ToList();
                groupLabel.ForEach(p =>
                {
                    // Remaining delivery quantity per item is expected minus received minus
                    // cancelled, e.g. 100 - 60 - 10 leaves 30 that labels may still cover.
                    decimal purchaseQty = asn.AsnDeliveryDetailList.Where(q => q.ItemId == p.Key.ItemId).Sum(q => q.ExpectQty - q.ReceiveQty - q.CancelQty);
                    //累计条码数量
                    if (p.Sum(q => q.Qty) > purchaseQty)
                    {
                        throw new ValidationException("标签汇总数量:[{0}]大于送货明细汇总数量:[{1}]".L10nFormat(p.Sum(q => q.Qty), purchaseQty));
                    }
                });
            }
            else
            {
                //校验ASN明细条码合计数量不大于ASN明细
                var groupLabel = labels.GroupBy(p => new { ItemId = p.ItemId, p.ItemExtPropName, p.Lot }).ToList();

                // Only audited, non-encoding-disk lines of this ASN count towards the allowed
                // quantity; labels are grouped by item, extended property and lot to match them.
                List<AsnDetail> asnDtlList = asn.AsnDetailList.Where(p => p.AsnId == asn.Id && p.AsnState == AsnState.Audit && p.IsEncodingDisk == false).ToList();
                groupLabel.ForEach(p =>
                {
                    // This compares against the full expected quantity, not the remainder after
                    // earlier receipts.
                    decimal qty = asnDtlList.Where(q => p.Key.ItemId == q.ItemId && q.ItemExtPropName == p.Key.ItemExtPropName && q.Lot == p.Key.Lot).Sum(q => q.ExpectQty);
                    //累计条码数量
                    if (p.Sum(q => q.Qty) > qty)
                    {
                        throw new ValidationException("标签汇总数量:[{0}]大于ASN明细汇总数量:[{1}]".L10nFormat(p.Sum(q => q.Qty), qty));
                    }
                });
            }
        }

        /// <summary>
        /// 送货采集未临时库位时校验
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="locationData"></param>
        /// <param name="snDatas"></param>
        /// <exception cref="ValidationException"></exception>
        private void ValidateAsnWithUnTemporaryLoc(Asn asn, StorageLocationData locationData, List<Interfaces.SubmitBillCollectSnData> snDatas)
        {
            //判断库位是否维护子库
            var erpWarehouse = DB.Query<StorageLocation>().Join<ErpWarehouse>((x, y) => x.ErpWarehouseId == y.Id && x.Code == locationData.Code)?.FirstOrDefault();
            if (erpWarehouse == null) throw new ValidationException("扫描库位未维护相应的ERP子库".L10N());
            if (erpWarehouse.State == CYVIVO.Domain.State.Forbidden) throw new ValidationException("扫描库位未开启【启用】状态".L10N());

            //根据条码查询包装条码
            var sns = snDatas.SelectMany(p => p.SnList).Select(p => p.Sn).ToList();
            var packingLabels = sns.SplitContains(snList => DB.Query<PackingLabelEx>().Where(p => snList.Contains(p.No)).Select(p => p.DeliveryLineNo).ToList());
            var deliveryLineNos = packingLabels.Select(p => p.DeliveryLineNo).ToList();
            if (deliveryLineNos.IsNotEmpty())
            {
                var dtls = asn.AsnDetailList.Where(p => deliveryLineNos.Contains(p.DeliveryLineNo)).ToList();
                dtls.ForEach(dtl =>
                {
                    // Lines that need incoming inspection are exempt; others must keep the ERP
                    // sub-warehouse set by their first partial receipt.
                    if (!dtl.IsNeedIqc && dtl.ToErpWarehouseId != erpWarehouse.ErpWarehouseId)
                        throw new ValidationException("物料[{0}]已部分收货至[ERP子库-{1}]，不允许收货至其他仓库！".L10nFormat(dtl.ItemCode, dtl.ToErpWarehouse.Name));
                });
            }
        }

        /// <summary>
        /// 设置Asn属性
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="ShippingOrderNos"></param>
        private void SetAsnValue(Asn asn, string ShippingOrderNos)
        {
            // 送货单号不为空则设置,采集优先级为关联单号
            if (ShippingOrderNos.IsNotEmpty())
            {
                asn.PriorityType = PriorityType.SO;
            }
            else
            {
                asn.PriorityType = PriorityType.None;
            }
            asn.ShippingOrderNos = ShippingOrderNos;
        }

        /// <summary>
        /// 完成asn送货单明细
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="labels"></param>
        private void FinishAsnDeliveryDetail(Asn asn, List<LabelCollectData> labels)
        {
            var models = new List<AsnDeliveryDetailViewModel>();

            var deliLineNos = labels.Select(p => p.DeliveryLineNo);

            //完成送货单明细
            var deliveryDetials = asn.AsnDeliveryDetailList.Where(p => deliLineNos.Contains(p.LineNo)  && p.ExpectQty > (p.CancelQty + p.ReceiveQty));
            deliveryDetials.ForEach(p =>
            {
                AsnDeliveryDetailViewModel model = new AsnDeliveryDetailViewModel();
                // Lines without a purchase order detail pass an empty id string.
                model.PoDetailIds = p.PurchaseOrderDetailId.HasValue ? p.PurchaseOrderDetailId.ToString() : "";
                model.DeliveryIds = p.Id.ToString();
                models.Add(model);
            });

            // The finishing service is called only when at least one line qualifies.
            if (models.Count > 0) AppRuntime.Service.Resolve<AsnService>().FinishDeliveryDetail(asn.Id, models);
        }
    }
}
