/*
 * Receives goods against an ASN in one "WMS" transaction, either by quantity alone or by scanned
 * labels carrying serial numbers. StandardCollectAsn resolves the item, receive location and stock
 * settings, locks and validates the ASN, then branches on whether any labels were submitted. Each
 * branch fills a shared CollectHandle with lookup dictionaries and returns the ids of the ASN
 * details it touched. handle.Execute turns these into a collected message inside the transaction.
 * Only after the transaction completes is that message published and AsnCross called with the same
 * ids.
 */
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Piles;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;
using Item = CYVIVO.Items.Item;

namespace CYVIVO.WMS.Receipt
{
    public class StandardCollectService: DomainService
    {

        /// <summary>
        /// Injected by the constructor: _asnService loads ASNs and inserts lots, _commonServcie
        /// holds the collect steps shared with other receipt flows, and the two label services read
        /// label trees and serial-number locations.
        /// </summary>
        private readonly AsnService _asnService;
        private readonly CommonCollectServcie _commonServcie;
        private readonly PackingLabelExService _labelExService;
        private readonly PackingLabelSnService _labelSnService;

        public StandardCollectService(AsnService asnService, CommonCollectServcie commonServcie, PackingLabelExService labelExService, PackingLabelSnService labelSnService)
        {
            _asnService = asnService;
            _commonServcie = commonServcie;
            _labelExService = labelExService;
            _labelSnService = labelSnService;
        }


        #region 标准收货
        /// <summary>
        /// The item and location checks run before the transaction is opened; every check and write
        /// after that runs inside it, so a ValidationException thrown there leaves nothing
        /// committed.
        /// </summary>
        public virtual void StandardCollectAsn(StandardCollectSubmmitData submmitData)
        {
            var pileController = AppRuntime.Service.Resolve<PileController>();
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();

            var item = AppRuntime.Service.Resolve<ItemController>().GetItem(submmitData.ItemId);
            if (item == null) throw new ValidationException("物料不存在于系统".L10N());

            // This is the submitted location, checked as effective for the warehouse. Only the
            // labelled branch uses it; the quantity-only branch asks the warehouse for its stage
            // location instead.
            var recevieLoc = AppRuntime.Service.Resolve<WarehouseController>().GetEffectiveStorageLocationData(submmitData.WarehouseId, submmitData.LocCode);
            if (recevieLoc == null) throw new ValidationException("库位[{0}]不存在或不可用".L10nFormat(submmitData.LocCode));
            ItemStockData itemStockData = itemExtController.GetItemStockData(submmitData.ItemId);
            AsnDetail asnDetail = null;


            // These are declared outside the using block because AsnCross and the publish call
            // need them after the transaction ends.
            List<double> changedAsnDetailIds = null;
            CollectHandle handle = new CollectHandle();
            AsnCollectedMessage mq = null;
            Asn asn = null;
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                //1.先锁Asn
                DB.Update<Asn>().Where(p => p.Id == submmitData.AsnId).Execute();

                // The ASN is read only after the locking update, so the state ValidateAsn checks
                // is read within the same transaction.
                asn = _asnService.GetAsn(submmitData.AsnId);
                ValidateAsn(asn);
                // With a detail id, the detail must belong to this ASN and be in Audit state.
                // Without one, the item's delivery lines must still have room for the quantity.
                // This check filters by item only, while CollectDeliveryDetail also matches
                // ItemExtPropName.
                if (submmitData.AsnDetailId != null && submmitData.AsnDetailId > 0)
                {
                    asnDetail = asn.AsnDetailList.FirstOrDefault(p => p.Id == submmitData.AsnDetailId.Value);
                    ValidateAsnDetail(asnDetail);

                }
                else
                {
                    var deliveryDetails = asn.AsnDeliveryDetailList.Where(p => p.ItemId == submmitData.ItemId).ToList();
                    this.ValidateAsnDeliveryDetails(deliveryDetails, submmitData.Qty);
                }



                //4.校验当前栈板信息，条码等,如果是新栈板则不需校验
                pileController.ValidatePileData(submmitData.Lpn);
                // Lot data is validated only for batch-managed items.
                if (itemExtController.CheckIsBatch(itemStockData))
                {
                    this._commonServcie.ValidateLotData(submmitData.LotData, submmitData.ItemId);
                }

                // The branch depends on whether labels were scanned, not on the item's serial
                // setting. A serial-managed item submitted with no labels goes through
                // NoSnCollect, which then requires existing AsnSn records on the chosen detail.
                if (submmitData.SnList.Count == 0)
                {
                    changedAsnDetailIds = NoSnCollect(asn, item, itemStockData, submmitData, handle);
                }
                else
                {
                    changedAsnDetailIds = this.HasSnCollect(asn, asnDetail, recevieLoc, itemStockData, submmitData, handle);
                }


                // Execute consumes the dictionaries the chosen branch put on the handle. It runs
                // before Complete, so its writes commit together with the receipt.
                mq = handle.Execute(asn, changedAsnDetailIds);

                tran.Complete();
            }
            
            // This runs after the using block, so a submission that throws before Complete is
            // never published.
            AppRuntime.Service.Resolve<CommonCollectServcie>().PublishCollectedMQ(mq);

            // The single ASN is wrapped in a list together with the changed detail ids. Because
            // this runs outside the transaction, a failure here does not undo the committed
            // receipt.
            AppRuntime.Service.Resolve<CommonCollectServcie>().AsnCross(new EntityList<Asn>() { asn }, changedAsnDetailIds);
        }



        #region 收货校验
        /// <summary>
        /// Rejects a missing ASN, one that is not released, and one that is cancelled.
        /// </summary>
        private void ValidateAsn(Asn asn)
        {

            if (asn == null)
            {
                throw new ValidationException("ASN单不存在".L10N());
            }
            if (!asn.IsRelease)
            {
                throw new ValidationException("ASN单未释放".L10N());

            }
            if (asn.AsnState == AsnState.Cancel) {

                throw new ValidationException("ASN单状态为取消状态,提交失败".L10N());
            }
            // A repeat receipt is refused only when the ASN is already in Collect state, is not
            // blind, and did not come from APP. Blind and APP ASNs can be received again.
            if (asn.AsnSource != AsnSource.APP && !asn.IsBlind && asn.AsnState == AsnState.Collect)
            {
                throw new ValidationException("ASN[{0}]已经有收货,不能再次收货!".L10nFormat(asn.No));

            }
        }

        /// <summary>
        /// Only an existing detail in Audit state can be received against.
        /// </summary>
        private void ValidateAsnDetail(AsnDetail asnDetail)
        {
            if (asnDetail == null)
            {
                throw new ValidationException("当前收货明细不存在".L10N());

            }
            if (asnDetail.AsnState != AsnState.Audit)
            {
                throw new ValidationException("当前收货明细[{0}]不是审核状态".L10nFormat(asnDetail.LineNo));

            }
        }



        private void ValidateAsnDeliveryDetails(List<AsnDeliveryDetail> deliveryDetails, decimal submitQty)
        {
            if (deliveryDetails.Count == 0)
            {

                throw new ValidationException("送货明细不存在".L10N());
            }
            // Remaining quantity is the total expected minus the total cancelled minus the total
            // received. For example, expected 100, cancelled 10 and received 30 leave 60: a
            // quantity of 60 passes and 61 throws. A zero or negative quantity is not rejected
            // here.
            var sum = deliveryDetails.Sum(f => f.ExpectQty) - deliveryDetails.Sum(f => f.CancelQty) - deliveryDetails.Sum(f => f.ReceiveQty);
            if (submitQty > sum)
            {
                throw new ValidationException("收货数量[{0}]大于送货明细可收数量[{1}]".L10nFormat(submitQty, sum));

            }

        } 
        #endregion



        #region 无序列号收货

        /// <summary>
        /// Returns exactly one changed detail id, either for the chosen detail or for a newly
        /// created one.
        /// </summary>
        private List<double> NoSnCollect(Asn asn, Item item, ItemStockData itemStockData, StandardCollectSubmmitData submmitData, CollectHandle handle)
        {
            
            var itemCtr = AppRuntime.Service.Resolve<ItemExtController>();
            Dictionary<string, Lot> lotDic = null;
            EntityList<AsnSn> snDatas = new EntityList<AsnSn>();
             
            //无序列号 1 . 如果有收货明细，使用收货明细更新收货明细和送货明细，收集数量<=明细数量
            //         2. 如果没有收货明细,则直接使用送货明细收货，需要拆分送货明细，新增收货明细，
            //收货批号需要生成
            AsnDetail asnDetail = null;
            if (submmitData.AsnDetailId != null && submmitData.AsnDetailId > 0)
            {
                asnDetail = asn.AsnDetailList.FirstOrDefault(p => p.Id == submmitData.AsnDetailId.Value);
                // For serial-managed items the detail must already carry AsnSn records, and their
                // quantities must add up to the submitted quantity. For example, three serials of
                // quantity 1 need a quantity of 3.
                if (itemCtr.CheckIsSerialNumber(itemStockData))
                {

                    var asnService = AppRuntime.Service.Resolve<AsnService>();
                    snDatas = asnService.GetAsnSn(submmitData.AsnDetailId.Value);
                    if (snDatas.Count == 0)
                    {
                        throw new ValidationException("物料是序列号管理模式，没有序列号不能进行收货".L10N());
                    }
                    if (snDatas.Sum(f => f.Qty) != submmitData.Qty)
                    {

                        throw new ValidationException("收货数量与收货明细[{0}]的序列号数量不一致".L10nFormat(asnDetail.LineNo));
                    }
                }


                // ActualQty is written only when empty, so a value recorded earlier is kept even
                // if the submitted quantity differs.
                if (!asnDetail.ActualQty.HasValue)
                {
                    asnDetail.ActualQty = submmitData.Qty;
                }
            }
            else
            {
                // The lot dictionary exists only on the delivery path; on the detail path
                // handle.lotDic stays null.
                lotDic = new Dictionary<string, Lot>();
                asnDetail = CollectDeliveryDetail(asn, item, itemStockData, lotDic, submmitData);
               
            }

           
            var changedAsnDetailIds = new List<double>() { asnDetail.Id };
            // The mix-pack check runs on this one detail, and a failure aborts the whole
            // transaction.
            AppRuntime.Service.Resolve<AsnService>().ValidIsMixPackAsnSn(changedAsnDetailIds, "存在混包，请整单收货".L10N());

            //6添加序列号记录
            handle.CollectAsnSnDic = snDatas.ToDictionary(p => p.SN);
            handle.ItemDic = new Dictionary<double, Item>();
            handle.ItemDic.Add(item.Id, item);
            handle.lotDic = lotDic;
            handle.ItemStockDataDic = new Dictionary<double, ItemStockData>();
            handle.ItemStockDataDic.Add(itemStockData.ItemId, itemStockData);
            return changedAsnDetailIds;
        }

        
        //无序列号收货，收集，创建明细
        public virtual AsnDetail CollectDeliveryDetail(Asn asn, Item item, ItemStockData itemStockData, Dictionary<string, Lot> lotDic, StandardCollectSubmmitData submmitData)
        {
            var sdtds = asn.AsnDetailList;
            // Only Audit-state details of the item count here, whatever their ItemExtPropName.
            // Delivery lines, by contrast, must match both the item and the ext prop name.
            var dtlEQty = sdtds.Where(p => p.ItemId == submmitData.ItemId && p.AsnState == AsnState.Audit).Sum(f => f.ExpectQty);
            
            var deliveryDetails = asn.AsnDeliveryDetailList.Where(p => p.ItemId == submmitData.ItemId&&p.ItemExtPropName==submmitData.ItemExtPropName).ToList();
            // The first matching delivery line only supplies IsNeedIqc. With no matching line,
            // eQty is at most zero, so any quantity fails the next check.
            var deliveryDetail = deliveryDetails.FirstOrDefault();
            // The audited detail total is subtracted once overall, not once per delivery line.
            // With two lines each expecting 50 and audited details totalling 20, the result is
            // 50+50-20 = 80.
            var eQty = deliveryDetails.Sum(p => p.ExpectQty - p.CancelQty - p.ReceiveQty) - dtlEQty;

            // A quantity of zero or less is rejected, as is one above the remainder.
            if (submmitData.Qty <= 0M || submmitData.Qty > eQty)
            {
                throw new ValidationException("收货数量[{0}]必须少于等于送货明细剩余收货数[{1}]".L10nFormat(submmitData.Qty, eQty));

            }
            var packController = AppRuntime.Service.Resolve<PackageController>();
            //包装;
            var itemPackageRule = packController.GetDefaultItemPackageRuleByItemId(submmitData.ItemId);
            if (itemPackageRule == null) throw new ValidationException("物料[{0}]需要配置包装规则".L10nFormat(item.Code));

          

            // The master detail of the item's default package rule gives the pack quantity stored
            // on the new detail.
            var itemPackageRuleDetail = packController.GetMasterItemPackageRuleDetail(itemPackageRule.Id);
            if (itemPackageRuleDetail == null) throw new ValidationException("物料[{0}]需要配置包装规则".L10nFormat(item.Code));

            //查询收货库位
            var receviceLoc = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocation(asn.WarehouseId);
            // LineNo is one more than the highest existing numeric line number, or "1" when there
            // are none; lines "1", "2" and "5" give "6". Volume and Weight come out as 0 when the
            // item value is null, because ?? applies to the whole product. For example, quantity 4
            // with volume 0.5 gives 2. An empty Lpn is stored as "*".
            AsnDetail targetDetial = new AsnDetail()
            {
                LineNo = (Convert.ToInt32(sdtds.Select(p => int.Parse(p.LineNo)).DefaultIfEmpty(0).Max()) + 1).ToString(),
                ExpectQty = submmitData.Qty,
                ActualQty = submmitData.Qty,
                CollectDate = DateTime.Now,
                CollectById = AppRuntime.IdentityId,
                GroundingQty = 0M,
                UnGroundingQty = 0M,
                Volume= submmitData.Qty * item.Volume?? 0M,
                Weight= submmitData.Qty * item.Weight ?? 0M,
                IsFrozen = false,
                IsEncodingDisk = false, 
                Lpn = submmitData.Lpn.IsNotEmpty() ? submmitData.Lpn : "*",
                AsnState = AsnState.Audit,
                ReceiveStorageLocationId = receviceLoc.Id,
                ItemPackageRuleId = itemPackageRule.Id,
                ItemPackageRule = itemPackageRule,
                ItemPackQty = itemPackageRuleDetail.Qty,
                ItemPackageRuleDetailId = itemPackageRuleDetail.Id,
                ItemPackageRuleDetail = itemPackageRuleDetail,
                IsNeedIqc= deliveryDetail?.IsNeedIqc??false,
                ItemId = item.Id,
                Item = item
            };
            // The id is assigned before saving; NoSnCollect reads it to build its changed-id list.
            targetDetial.GenerateId();
          
            // Batch items copy LotAtt01, 02 and 04 to 12 from the submitted lot data. Other items
            // start with the "LotDefault" marker.
            if (itemStockData.IsBatch.GetValueOrDefault())
            {
                targetDetial.LotAtt01 = submmitData.LotData?.LotAtt01;
                targetDetial.LotAtt02 = submmitData.LotData?.LotAtt02;
                targetDetial.LotAtt04 = submmitData.LotData?.LotAtt04;
                targetDetial.LotAtt05 = submmitData.LotData?.LotAtt05;
                targetDetial.LotAtt06 = submmitData.LotData?.LotAtt06;
                targetDetial.LotAtt07 = submmitData.LotData?.LotAtt07;
                targetDetial.LotAtt08 = submmitData.LotData?.LotAtt08;
                targetDetial.LotAtt09 = submmitData.LotData?.LotAtt09;
                targetDetial.LotAtt10 = submmitData.LotData?.LotAtt10;
                targetDetial.LotAtt11 = submmitData.LotData?.LotAtt11;
                targetDetial.LotAtt12 = submmitData.LotData?.LotAtt12;
            }
            else targetDetial.Lot = "LotDefault";
            var asnService = AppRuntime.Service.Resolve<AsnService>();

            //供应商兜底处理
            string suppCode  = asn.Supplier is null ? string.Empty : asn.Supplier.Code;
            // Lot is overwritten for both kind of item, using the supplier code or an empty string
            // when the ASN has no supplier.
            targetDetial.Lot= asnService.GetBatchProgramCode(targetDetial, suppCode, asn.Id, itemStockData);
            RepositoryFactory.Save(targetDetial);

            //创建批次
            if (targetDetial.Lot != "LotDefault")
            {
                
                // A lot record is inserted only when the generated code is not "LotDefault", and
                // it is handed to the handle through lotDic.
                var lot = this._asnService.InsertLot(targetDetial, false);

                lotDic.Add(lot.Code, lot);
            }

            // The new detail is added to the in-memory ASN, so later line numbers and steps on
            // this ASN take it into account.
            asn.AsnDetailList.Add(targetDetial);

            return targetDetial;
        }
        #endregion

        #region 有序列号收货

        private List<double> HasSnCollect(Asn asn, AsnDetail asnDetail, StorageLocationData receviceLoc, ItemStockData itemStockData, StandardCollectSubmmitData submmitData, CollectHandle handle)
        {
            var itemCtr = AppRuntime.Service.Resolve<ItemExtController>();
            //标签
            var labels = submmitData.SnList.Select(f => f.ScanSn).Distinct().ToList();

            var descSns = submmitData.SnList.SelectMany(f => f.SnList);


            var labelSnStrs = descSns.Select(f => f.Sn).ToList();

            //标签树
            var labelTreeDic = this._labelExService.GetPackingLabelDatasTree(labels).ToDictionary(p => p.No);

            List<LabelSnLocationData> collectLabelSns = null;
            // Serial locations are fetched only for serial-managed items. Otherwise the list stays
            // null and ValidateLabels skips the state check.
            if (itemCtr.CheckIsSerialNumber(itemStockData))
            {
                collectLabelSns = this._labelSnService.GetLabelSnLocationDatas(labelSnStrs, null);
            }


            ValidateLabels(collectLabelSns, submmitData);

            //创建标签和标签树,创建明细
            this.CreateLabels(asn, asnDetail, labelTreeDic, submmitData);

            //父标签
            var parNoDic = labelTreeDic.Values.Where(f => f.PackageNo.IsNotEmpty()).Select(f => f.PackageNo).Distinct().ToDictionary(p => p);

            // parentLabels holds labels that no other label names as its package. childLabels
            // holds labels that are named as a package or have no PackageNo. For example, if B has
            // PackageNo A, then parentLabels is [B] and childLabels is [A]. A standalone label C
            // falls into both lists.
            var parentLabels = labelTreeDic.Values.Where(f => !parNoDic.ContainsKey(f.No)).ToList();

            var childLabels = labelTreeDic.Values.Where(f => parNoDic.ContainsKey(f.No) || f.PackageNo.IsNullOrEmpty()).ToList();

            //标签和明细关系


            List<AsnDetail> changedAsnDetails = new List<AsnDetail>();

            // The same vlocationTo instance goes to the detail step and then to
            // CreateAsnDetailSns, so whatever the first step puts in it reaches the second.
            Dictionary<string, double> vlocationTo = new Dictionary<string, double>();
            Dictionary<double, ItemStockData> itemstockDataDic = new Dictionary<double, ItemStockData>();
            itemstockDataDic.Add(itemStockData.ItemId, itemStockData);
            //送货收货，创建明细
            if (asn.IsDelivery)
            {

                changedAsnDetails = this._commonServcie.DeliveryCollectCreateAsnDtl(asn, parentLabels, childLabels, vlocationTo, receviceLoc.Id, submmitData.Lpn, itemstockDataDic);

            }
            else
            {
                _commonServcie.SetAsnDetailValue(asn, changedAsnDetails, receviceLoc, submmitData.Lpn, parentLabels, vlocationTo);

            }

            //创建序列号
            var snDatas = this._commonServcie.CreateAsnDetailSns(asn, changedAsnDetails, parentLabels, vlocationTo, itemstockDataDic);
            var changedAsnDetailIds = changedAsnDetails.Select(p => p.Id).Distinct().ToList();
            handle.LabelTreeDic = labelTreeDic;

            if (collectLabelSns != null)
                handle.CollectLabelSnDic = collectLabelSns.ToDictionary(p => p.Sn);
            handle.ItemStockDataDic = itemstockDataDic;
            handle.CollectAsnSnDic = snDatas.ToDictionary(p => p.SN);
            handle.ReceiveLocDic = new Dictionary<double, StorageLocationData>();
            handle.ReceiveLocDic.Add(receviceLoc.Id, receviceLoc);

            return changedAsnDetailIds;
        }

        //校验标签
        private void ValidateLabels(List<LabelSnLocationData> collectLabelSns, StandardCollectSubmmitData submmitData)
        {

            //验证标签在序列号表不能已存在
            var totalQty = submmitData.SnList.SelectMany(f => f.SnList).Sum(f => f.Qty);
            // The quantities of all serial entries across all labels must equal the submitted
            // quantity exactly. For example, entries of 6 and 4 need a quantity of 10.
            if (totalQty != submmitData.Qty)
            {
                throw new ValidationException("提交的标签汇总数量[{0}]≠本次收货数量[{1}]".L10nFormat(totalQty, submmitData.Qty));

            }
            if (collectLabelSns != null)
            {
                // Every serial found must be in Shipped state, and all offending serials are
                // listed in a single error.
                if (collectLabelSns.Any(p => p.SNState != SNState.Shipped)) {
                    var collectSns =collectLabelSns.Where(p => p.SNState != SNState.Shipped).Select(p => p.Sn).ToList();
                    throw new ValidationException("序列号[{0}]不是出库状态".L10nFormat(string.Join(",", collectSns)));
                }
            }
        }

        //有序列号标签树,创建标签,创建明细
        private void CreateLabels(Asn asn, AsnDetail asnDetail, Dictionary<string, CYVIVO.WMS.Labels.LabelCollectData> labelTreeDic, StandardCollectSubmmitData submmitData)
        {
            // The rule id comes from the detail when it has one; a value of 0 means no rule.
            double itemPackRuleId = 0;
            if (asnDetail != null) { itemPackRuleId = asnDetail.ItemPackageRuleId; }
            // Without a detail, or with a detail that has no package rule, the item's default
            // rule is used.
            if (asnDetail == null || asnDetail.ItemPackageRuleId == 0)
            {
                var itemPackageRule = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(submmitData.ItemId);
                if (itemPackageRule == null)
                {
                    throw new ValidationException("物料没有包装规则".L10N());
                }
                itemPackRuleId = itemPackageRule.Id;
            }
            // The master rule detail is only used for PackageUnitId, through a null-conditional
            // access.
            var itemPackageRuleDetail = AppRuntime.Service.Resolve<PackageController>().GetMasterItemPackageRuleDetail(itemPackRuleId);
            //标签
            var labels = submmitData.SnList.Select(f => f.ScanSn).Distinct().ToList();
            // Serial entries are keyed by Sn, so the same serial under two labels throws here.
            var descSns = submmitData.SnList.SelectMany(f => f.SnList).ToDictionary(p => p.Sn);
            EntityList<PackingLabelEx> newLabels = new EntityList<PackingLabelEx>();
            labels.ForEach(f =>
            {
                // A scanned code not found in the tree becomes a new PackingLabelEx, filled from
                // the serial entry that has the same code.
                if (!labelTreeDic.TryGetValue(f, out var lableData))
                {
                    descSns.TryGetValue(f, out var selectedSn);
                    var tMLLabel = new PackingLabelEx();
                    var labeldata = new LabelCollectData();
                    labeldata.No = tMLLabel.No = selectedSn.Sn;
                    labeldata.Qty = tMLLabel.Qty = selectedSn.Qty;
                    labeldata.AsnNo = tMLLabel.AsnNo = asn.No;
                    labeldata.SourceData = tMLLabel.SourceData = asnDetail?.LineNo;
                    labeldata.SourceId = tMLLabel.SourceId = asnDetail?.Id;
                    labeldata.ItemId = tMLLabel.ItemId = submmitData.ItemId;
                    labeldata.ItemExtPropName = tMLLabel.ItemExtPropName = submmitData.ItemExtPropName;
                    labeldata.ItemExtProp = tMLLabel.ItemExtProp = submmitData.ItemExtProp;
                    // Lot attributes 01 to 04 go to production date, invalid date, collect time
                    // and product batch; the rest keep their LotAtt names.
                    labeldata.ProductionDate = tMLLabel.ProductionDate = submmitData.LotData.LotAtt01;
                    labeldata.InvalidDate = tMLLabel.InvalidDate = submmitData.LotData.LotAtt02;
                    labeldata.CollectTime = tMLLabel.CollectTime = submmitData.LotData.LotAtt03;
                    labeldata.ProductBatch = tMLLabel.ProductBatch = submmitData.LotData.LotAtt04;
                    tMLLabel.LotAtt05 = labeldata.LotAtt05 = submmitData.LotData.LotAtt05;
                    labeldata.LotAtt06 = tMLLabel.LotAtt06 = submmitData.LotData.LotAtt06;
                    labeldata.LotAtt07 = tMLLabel.LotAtt07 = submmitData.LotData.LotAtt07;
                    labeldata.LotAtt08 = tMLLabel.LotAtt08 = submmitData.LotData.LotAtt08;
                    labeldata.LotAtt09 = tMLLabel.LotAtt09 = submmitData.LotData.LotAtt09;
                    labeldata.LotAtt10 = tMLLabel.LotAtt10 = submmitData.LotData.LotAtt10;
                    labeldata.LotAtt11 = tMLLabel.LotAtt11 = submmitData.LotData.LotAtt11;
                    labeldata.LotAtt12 = tMLLabel.LotAtt12 = submmitData.LotData.LotAtt12;
                    labeldata.ItemPackageRuleId = tMLLabel.ItemPackageRuleId = itemPackRuleId;
                    labeldata.PackingTypeId = tMLLabel.PackingTypeId = itemPackageRuleDetail?.PackageUnitId;
                    // Lot comes from the detail when there is one, otherwise from the submitted
                    // LotCode.
                    labeldata.Lot = tMLLabel.Lot = asnDetail == null ? submmitData.LotData.LotCode : asnDetail.Lot;
                    tMLLabel.GenerateId();
                    labeldata.Id = tMLLabel.Id;
                    // A new label is its own root, and the tree entry shares its id.
                    tMLLabel.RootId = labeldata.RootId = tMLLabel.Id;
                    newLabels.Add(tMLLabel);

                    // Adding the entry to the tree lets HasSnCollect classify and use the new
                    // label.
                    labelTreeDic.Add(tMLLabel.No, labeldata);
                }
                else
                {
                    // Labels already in the tree only get their source fields and ASN number set
                    // in memory. They are not passed to the insert below.
                    lableData.SourceData = asnDetail?.LineNo;
                    lableData.SourceId = asnDetail?.Id;
                    lableData.AsnNo = asn.No;
                }
            });
            // Only the labels created in this call are inserted.
            AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(newLabels);
        } 
        #endregion
        #endregion
    }
}
