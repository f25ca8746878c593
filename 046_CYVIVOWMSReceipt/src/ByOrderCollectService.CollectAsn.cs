/*
 * Receives goods against one ASN from submitted scanned barcodes. Inside a single WMS transaction
 * it checks the pallet, builds a label tree from the scanned codes, loads item stock data,
 * validates labels, location and ASN quantities, then either creates ASN details from delivery
 * lines or fills existing ones, creates ASN serial records and posts them through CollectHandle.
 * The empty asnDetailList and asnDetDic created at the start are handed from one common-service
 * call to the next. After the transaction completes, the collected message is published and the
 * ASN with its detail ids goes to AsnCross, whose string is returned.
 */
using OrderType = CYVIVO.Core.Enums.OrderType;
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

    /// <summary>
    /// 采集
    /// </summary>
    public partial class ByOrderCollectService : DomainService
    {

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
            // Keeps the four injected services in fields declared elsewhere in this partial class.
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

            // Starts empty and is shared by the detail-building call and CreateAsnDetailSns, so
            // both see the same running values.
            Dictionary<string, double> asnDetDic = new Dictionary<string, double>();
            List<AsnDetail> asnDetailList = new List<AsnDetail>();
            // Declared outside the transaction block because the code after the block still uses
            // the ASN and the collected message.
            Asn asn = null;
            AsnCollectedMessage message = null;

            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Runs an update on the ASN rows with this number as the first step in the
                // transaction, before anything is read.
                DB.Update<Asn>().Where(l => l.No == data.AsnNo).Execute();

                //校验托盘状态
                pileService.ValidatePileData(data.Lpn);

                var snDatas = data.SubmitBillCollectSnDatas;
                //获取所有条码
                Dictionary<string, string> topSnDic = snDatas.Select(f => f.ScanSn).Distinct().ToDictionary(p => p);
                // Distinct before ToDictionary matters here, because ToDictionary throws on a
                // repeated key and the same child code can appear under several scans.
                Dictionary<string, string> lowSnDic = snDatas.SelectMany(f => f.SnList.Select(a => a.Sn)).Distinct().ToDictionary(p => p);
                //获取条码的tree结构
                Dictionary<string, LabelCollectData> labelTreeDic = _labelExService.GetPackingLabelDatasTree(topSnDic.Keys.ToList())
                    .ToDictionary(p => p.No);
                var parNoDic = labelTreeDic.Values.Where(f => f.PackageNo.IsNotEmpty()).Select(f => f.PackageNo).Distinct().ToDictionary(p => p);
                // Takes labels whose number no other label names as its PackageNo. Example: A has
                // no package, B.PackageNo = A, and C stands alone. parNoDic is {A}, topLabels is
                // [B, C] and lowlabels is [A, C].
                var topLabels = labelTreeDic.Values.Where(p => !parNoDic.ContainsKey(p.No)).ToList();
                var lowlabels = labelTreeDic.Values.Where(p => parNoDic.ContainsKey(p.No) || p.PackageNo.IsNullOrEmpty()).ToList();

                //获取料号基本信息
                List<double> itemIds = topLabels.Where(p => p.ItemId > 0).Select(p => p.ItemId.Value).Distinct().ToList();
                // Only labels with ItemId above zero are looked up. ToDictionary throws if the
                // service returns two rows for one item.
                Dictionary<double, Common.ItemStockData> itemStockData = itemService.GetItemStockData(itemIds).ToDictionary(p => p.ItemId, p => p);
                //获取标签上的条码是否已经收货到系统
                List<LabelSnLocationData> collectLabelSns = null;
                // Serial locations are fetched only when at least one item is serial-numbered;
                // otherwise collectLabelSns stays null and CollectLabelSnDic below becomes null.
                if (itemStockData.Any(p => p.Value.IsSerialNumber.GetValueOrDefault()))
                {
                    collectLabelSns = _labelSnService.GetLabelSnLocationDatas(lowSnDic.Keys.ToList());
                }

                ValidateLabels(topSnDic, lowSnDic, labelTreeDic, collectLabelSns);
                // Passes topLabels, which the method receives under the name lowlabels.
                SetLabelsSourceId(data, topLabels);

                var receiveLoc = warehouseService.GetEffectiveStorageLocationData(data.WarehouseId, data.LocCode);
                if (receiveLoc == null) throw new ValidationException("目前的仓库没有[{0}]库位".L10nFormat(data.LocCode));

                //获取ASN数据
                asn = _asnService.GetAsnData(data.WarehouseId, data.AsnNo, new EagerLoadOptions().LoadWithViewProperty());

                //数据校验
                ValidatAsn(asn, topLabels, data.AsnNo);
                SetAsnValue(asn, data.ShippingOrderNos);
                // Delivery ASNs get new details built from their delivery lines. Other ASNs pass
                // the still-empty asnDetailList to SetAsnDetailValue.
                if (asn.IsDelivery)
                {
                    //送货校验未临时库位是否存入ERP子库
                    if (!receiveLoc.IsTemporary)
                    {
                        // Runs only when the receiving location is not temporary.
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
                // Bundles every lookup built above so posting does not query them again. Building
                // CollectAsnSnDic throws if two created records share an SN.
                CollectHandle handle = new CollectHandle()
                {
                    LabelTreeDic = labelTreeDic,
                    CollectLabelSnDic = collectLabelSns?.ToDictionary(p => p.Sn),
                    ItemStockDataDic = itemStockData,
                    CollectAsnSnDic = asnSns.ToDictionary(p => p.SN),
                    ReceiveLocDic = new Dictionary<double, StorageLocationData>()
                };
                // The chosen receiving location is the only entry in this map.
                handle.ReceiveLocDic.Add(receiveLoc.Id, receiveLoc);
                message = handle.Execute(asn, asnDetIds);
                //完成送货单明细
                if (asn.IsDelivery && asn.OrderType == OrderType.DNDC)
                {
                    // Runs only for delivery ASNs of order type DNDC, after posting.
                    FinishAsnDeliveryDetail(asn, topLabels);
                }
                // Any exception thrown above skips this line, so the scope is never marked
                // complete.
                scope.Complete();
            }
            // Publishing sits outside the using block, so it runs only after the scope has
            // completed.
            AppRuntime.Service.Resolve<CommonCollectServcie>().PublishCollectedMQ(message);

            var cross = AppRuntime.Service.Resolve<CommonCollectServcie>().AsnCross(new EntityList<Asn>() { asn }, asnDetailList.Select(p => p.Id).Distinct().ToList());
            return cross;
        }

        private void SetLabelsSourceId(SubmitBillCollectData data, List<LabelCollectData> lowlabels)
        {
            data.SubmitBillCollectSnDatas.ForEach(f =>
            {
                // For each scanned entry, indexes its child codes so they can be matched against
                // label numbers.
                var snDic = f.SnList.Select(p => p.Sn).Distinct().ToDictionary(p => p);
                // Label numbers come from a dictionary key upstream, so this ToDictionary cannot
                // hit a duplicate.
                var dbSnDics = lowlabels.Where(p => snDic.ContainsKey(p.No)).ToDictionary(p => p.No);
                f.SnList.ForEach(a =>
                {
                    // Codes with no matching label are skipped. If a code repeats in SnList, the
                    // last SourceId wins.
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
                // A null result from GetAsnData is reported as an ASN that is missing or not yet
                // released.
                throw new ValidationException("ASN单:[{0}]不存在或者未释放".L10nFormat(asnNo));
            }
            if (asn.AsnState == AsnState.Cancel)
            {
                throw new ValidationException("ASN单:[{0}]状态为取消状态,提交失败".L10nFormat(asnNo));
            }

            //校验红牌码
            var skus = labels.Select(p => p.No).ToList();
            // Sends the label numbers to the red-card check for this single ASN.
            AppRuntime.Service.Resolve<AsnKitExtService>().GetIsRedCard(new EntityList<Asn>() { asn }, 0, skus);

            if (asn.IsDelivery)
            {
                //校验送货单明细条码合计不大于送货单明细
                var groupLabel = labels.GroupBy(p => new { ItemId = p.ItemId }).ToList();
                groupLabel.ForEach(p =>
                {
                    // Open quantity per item is the sum of ExpectQty minus ReceiveQty minus
                    // CancelQty. Example: 100 expected, 30 received and 10 cancelled leave 60, so
                    // labels totalling 70 throw.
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

                // Only audited lines of this ASN with IsEncodingDisk false count. They are
                // compared by their full ExpectQty, with nothing subtracted for received
                // quantities.
                List<AsnDetail> asnDtlList = asn.AsnDetailList.Where(p => p.AsnId == asn.Id && p.AsnState == AsnState.Audit && p.IsEncodingDisk == false).ToList();
                groupLabel.ForEach(p =>
                {
                    // Matches on item, extended property name and lot. A group with no matching
                    // line gets 0, so any positive label quantity throws.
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
        /// 完成asn送货单明细
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="labels"></param>
        private void FinishAsnDeliveryDetail(Asn asn, List<LabelCollectData> labels)
        {
            var models = new List<AsnDeliveryDetailViewModel>();

            // Lazy sequence, evaluated again for each delivery line tested below.
            var deliLineNos = labels.Select(p => p.DeliveryLineNo);

            //完成送货单明细
            var deliveryDetials = asn.AsnDeliveryDetailList.Where(p => deliLineNos.Contains(p.LineNo)  && p.ExpectQty > (p.CancelQty + p.ReceiveQty));
            deliveryDetials.ForEach(p =>
            {
                AsnDeliveryDetailViewModel model = new AsnDeliveryDetailViewModel();
                // Sends an empty string when the delivery line has no purchase order detail.
                model.PoDetailIds = p.PurchaseOrderDetailId.HasValue ? p.PurchaseOrderDetailId.ToString() : "";
                model.DeliveryIds = p.Id.ToString();
                models.Add(model);
            });

            // Calls the service only when at least one line qualified, resolving AsnService from
            // the runtime.
            if (models.Count > 0) AppRuntime.Service.Resolve<AsnService>().FinishDeliveryDetail(asn.Id, models);
        }
    }
}
