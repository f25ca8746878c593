/*
 * Receives scanned lowest-level serial labels onto an LPN (pile) against an ASN, all inside one
 * WMS transaction. SubmmitDiskCollect checks the location, the label SN state and scrapped labels,
 * locks the ASN, and creates or checks the pile. It then sends the ASN down the delivery path or
 * the detail path, and either path fills the shared dicDtlSn, dtlIds and dicQty collections. For
 * each touched detail it creates a disk; CreateAsnDiskCollectSn writes AsnSn rows and flags labels
 * IsSequence, and ExecuteDiskCollectHandle applies the collect. Flagged labels then get a new SN
 * state, piles are updated and the transaction completes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

using CYVIVO.Core;
using CYVIVO.Packages.Boxs;
using CYVIVO.WMS.Receipt.Receipt;
using CYVIVO.Inventory.Piles;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Receipt.Handles;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Piles.Configs;
using CYVIVO.WMS.Warehouses;
using CYVIVO.Warehouses;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.DataSync;
using CYVIVO.EventMessages;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Core.Common.Controllers;
using SourceType = CYVIVO.Inventory.Task.SourceType;


namespace CYVIVO.WMS.Receipt.Interfaces {
    public partial class ReceiptController : DomainController {
        /// <summary>
        /// Returns one DiskAsnDetailData per ASN detail that received stock. The checks before the
        /// transaction throw ValidationException before anything is written.
        /// </summary>
        private System.Collections.Generic.List<DiskAsnDetailData> SubmmitDiskCollect(DiskSubmmitData submitData)
        {
            // Filled only in the second detail loop, one entry per touched detail.
            List<DiskAsnDetailData> rst = new List<DiskAsnDetailData>();

            // 非变量的取值
            CommonCollectServcie CommonCollectSvc = AppRuntime.Service.Resolve<CommonCollectServcie>(); // 通用收货服务
            PackingLabelSnService snSvc = AppRuntime.Service.Resolve<PackingLabelSnService>(); // 序列号相关的内容
            PileController pileController = AppRuntime.Service.Resolve<PileController>();
            WarehouseController wareHouseSvc = AppRuntime.Service.Resolve<WarehouseController>(); // 仓库管理

            //校验收货库位合法性
            StorageLocationData receiveLocation = wareHouseSvc.GetEffectiveStorageLocationData(submitData.WarehouseId, submitData.LocCode);
            // The location is looked up for submitData.WarehouseId, so a code from another
            // warehouse is rejected here, before any label lookup.
            if (receiveLocation == null)
            {
                throw new ValidationException("库位[{0}]不是当前仓库的有效库位".L10nFormat(submitData.LocCode));
            }

            //取出扫描的ScanSn
            Dictionary<string, string> lowerSnDic = submitData.ScanSns.SelectMany(f => f.SnList.Select(a => a.Sn)).ToDictionary(p => p);
            // lowerSnDic above is built with ToDictionary, so the same SN scanned twice throws
            // ArgumentException rather than ValidationException; labelSnDic has the same rule on
            // Sn.
            var labelSnDic = snSvc.GetLabelSnLocationDatas(lowerSnDic.Keys.ToList()).ToDictionary(p => p.Sn);
           
            // Only SNs that already have a state row are checked; an SN with no row passes, and a
            // known SN must be Outed to be received again.
            if (labelSnDic.Values.Any(p => p.SNState != SNState.Outed)) throw new ValidationException("扫描标签最下级包装在序列号状态表存在并且不是出库".L10N());
            //将扫描的箱码 整理成本地变量

            var scanNoDic = submitData.ScanSns.Select(f => f.ScanSn).Distinct().ToDictionary(p => p);
            // allLabels holds the labels resolved from both the scanned numbers and the
            // lowest-level SNs; the split below relies on it holding both.
            List<LabelCollectData> allLabels = CommonCollectSvc.CompareScanNoAndLowestLabelQty(scanNoDic, lowerSnDic); //最小抽象的条码
            // The message lists every scrapped No, not just the first.
            if (allLabels.Any(f => f.IsScrapped)) throw new ValidationException("存在作废的条码{0}".L10nFormat(string.Join(",", allLabels.Where(f => f.IsScrapped).Select(f => f.No).ToList())));
            // A label counts as lowest level when its No is one of the scanned SNs; all others are
            // package labels, which only the delivery path uses.
            var lowLabels = allLabels.Where(f => lowerSnDic.ContainsKey(f.No)).ToList(); //是ScanSn集合
            var packageNoLabels = allLabels.Where(f => !lowerSnDic.ContainsKey(f.No)).ToList(); //不是ScanSn集合
            // This list is read again after the collect steps below run, so labels flagged
            // IsSequence later in CreateAsnDiskCollectSn are added to it.
            var noStrs = lowLabels.Where(f => f.IsSequence).Select(f => f.No).ToList();

            // Shared outputs of the collect paths: dicDtlSn maps SN to ASN detail id, dtlIds lists
            // the touched details, and dicQty holds per-detail quantities and is filled only by
            // the detail path.
            Dictionary<string, double> dicDtlSn = new Dictionary<string, double>();
            List<double> dtlIds = new List<double>();
            Dictionary<double, decimal> dicQty = new Dictionary<double, decimal>();

            // Read before the transaction, and this same instance is later handed to UpdatePiles,
            // so when it is null here it stays null after CreatePile.
            Pile pile = pileController.GetPile(submitData.Lpn);

            // Labels with a null or non-positive ItemId are skipped, so itemStockDataDict may lack
            // an entry for some item.
            List<double> itemIds = allLabels.Where(p => p.ItemId != null && p.ItemId > 0).Select(p => p.ItemId.Value).Distinct().ToList();
            var itemStockDataDict = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(p => p.ItemId, p => p);

            // Work inside commits only when scope.Complete is reached; an exception rolls back the
            // pile, details, disks and SN rows together.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified)) {
                // 锁定当前单据
                DB.Update<Asn>().Where(l => l.No == submitData.AsnNo).Execute();

                // The empty update above locks the ASN row before it is read here, so concurrent
                // submits on the same ASN queue up and see fresh details.
                Asn asn = AppRuntime.Service.Resolve<AsnService>().GetAsn(submitData.AsnNo);
                var asnDtls = asn.AsnDetailList;
                var asnDisks = asn.AsnDiskList.Where(p => asnDtls.Select(f => f.Id).ToList().Contains(p.AsnDetailId)).ToList(); //走到这一步 已有差异码 箱码对应的单据行已经重新生成了 不会再次拆分单据行

                if (pile == null)
                { // 提交用托号尚不存在
                    // A new LPN must first pass the configured LPN rule.
                    LpnRuleConfigValue lpnRuleConfig = ConfigService.GetConfig<LpnRuleConfigValue>(new LpnRuleConfig(), typeof(Pile));

                    string msg;

                    // The rule's own message becomes the validation error.
                    if (!lpnRuleConfig.lpnCheck(submitData.Lpn, out msg))
                    {
                        throw new ValidationException(msg);
                    }

                    pileController.CreatePile(
                        submitData.Lpn,
                        submitData.LpnModel,
                        submitData.AsnNo,
                        BoxState.NotMove,
                        ItemState.UnComplete, BusinessType.FromAsn
                        );
                }
                else if (!submitData.IsScanDisk)
                { // 用托已经存在,这个情况下 说明是不是扫描托来收货的
                    // An existing pile is reused only after CheckPileData; when IsScanDisk is set
                    // the check is skipped.
                    CheckPileData(pile);
                }

                //收货 and 记录收货数量
                if (asn.IsDelivery) DiskCollectSubmmitByDelivery(asn, lowLabels, packageNoLabels, dicDtlSn, receiveLocation.Id, dtlIds);
                else DiskCollectSubmmitByDetail(asn, lowLabels, allLabels, dicQty, dtlIds, dicDtlSn, itemStockDataDict);

                // Lots are loaded for every detail of the ASN, not only the touched ones.
                var lotCodes = asnDtls.Select(p => p.Lot).Distinct().ToList();
                var lotDic = AppRuntime.Service.Resolve<LotController>().GetLots(lotCodes).ToDictionary(p => p.Code);

                // Keyed by disk id; Add throws if two details ever produced the same disk id.
                Dictionary<double, AsnDisk> newDiskDic = new Dictionary<double, AsnDisk>();
                //新建收货用托 
                foreach (var asnDtl in asnDtls.Where(p => dtlIds.Contains(p.Id)).OrderBy(f => f.ItemId))
                {
                    var asnDisk = asnDisks.Where(f => f.AsnDetailId == asnDtl.Id).AsEntityList();
                    // dicQty is empty in the delivery path, so there each new detail's ExpectQty
                    // is the quantity passed as the fallback.
                    var curCollectQty = dicQty.GetValue(asnDtl.Id, asnDtl.ExpectQty);
                    var disk = CreateDisk(asn, asnDtl, asnDisk, receiveLocation.Id, submitData.Lpn, curCollectQty, false);
                    newDiskDic.Add(disk.Id, disk);//将Asn单据行对应的用托展现出来
                }

                // Starts Available, becomes IqcComplete once any touched detail needs no IQC and
                // is never set back; for example, one detail needing IQC plus one not gives
                // IqcComplete. IsReceiveNg then overrides both.
                OnhandState onhandState = OnhandState.Available;
                //圈出某次 Asnc单据行 对应的所有收货用托
                foreach (AsnDetail asnDtl in asnDtls.Where(p => dtlIds.Contains(p.Id)).OrderBy(f => f.ItemId))
                {
                    // Same quantity as the first loop, so the disk and the handler see one figure.
                    var curCollectQty = dicQty.GetValue(asnDtl.Id, asnDtl.ExpectQty);

                    //该用托下的单据行的 单据头
                    var disk = asn.AsnDiskList.FirstOrDefault(d => d.AsnDetailId == asnDtl.Id && newDiskDic.ContainsKey(d.Id));

                    //由单据行的数量 生成单据行的序列号
                    //其实只要是序列号管理的物料 单据行的数量 必然等于序列号的数量
                    var newAsnSns = CreateAsnDiskCollectSn(asn, asnDtl, disk, lowLabels, itemStockDataDict, dicDtlSn);
                    // Reset before the handler runs, so delivery details and audited ASN details
                    // are collected from zero.
                    if (asn.IsDelivery || asnDtl.AsnState == AsnState.Audit)
                    {
                        // 送货单/ASN单据行在已审核的状态 可以认为没有收货 实际数量回退到0
                        asnDtl.ActualQty = 0;
                    }

                    #region 收货处理
                    // 采用策略模式 各种类型的行为
                    ExecuteDiskCollectHandle(
                        asn,
                        asnDtl,
                        disk,
                        receiveLocation,
                        curCollectQty,
                        lotDic,
                        itemStockDataDict,
                        labelSnDic,
                        newAsnSns,
                        allLabels
                        );
                    // Set inside the loop, so a later detail that needs IQC does not undo it.
                    if (!asnDtl.IsNeedIqc)
                    {
                        onhandState = OnhandState.IqcComplete;
                    }

                    // The suggested location is the disk's TargetAddress.
                    rst.Add(new DiskAsnDetailData
                        {
                            AsnDetailId = asnDtl.Id,
                            ItemId = asnDtl.ItemId,
                            LineNo = asnDtl.LineNo,
                            SuggestLocCode = disk.TargetAddress
                        }
                    );
                    #endregion
                }
                // NG takes priority over the IQC-based state for every updated label.
                if (asn.IsReceiveNg)
                {
                    onhandState = OnhandState.NG;
                }
                // Only labels flagged IsSequence get OwnerTransfered with the chosen onhandState;
                // labels of items without serial management are left unchanged.
                noStrs = lowLabels.Where(f => f.IsSequence).Select(f => f.No).ToList();
                if (noStrs.Count > 0)
                {
                   AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(noStrs, SNState.OwnerTransfered, onhandState);
                }

                // Receives the pile read before the transaction, not the one created above.
                UpdatePiles(pile, submitData.AsnNo, BusinessType.FromAsn, submitData.IsScanDisk);
                // Without this the whole collect rolls back on dispose.
                scope.Complete();
            }

            return rst;
        }
        /// <summary>
        /// Builds a fresh DiskCollectHandle per detail from the shared lookups, then runs it for
        /// one detail, one disk and one quantity.
        /// </summary>
        private void ExecuteDiskCollectHandle(
            Asn asn,
            AsnDetail asnDtl,
            AsnDisk disk,
            StorageLocationData receiveLocation,
            decimal curCollectQty,
            Dictionary<string, Lot> lotDic,
            Dictionary<double, ItemStockData> itemStockDataDict,
            Dictionary<string, LabelSnLocationData> labelSnDic,
            EntityList<AsnSn> newAsnSns,
            List<LabelCollectData> allLabels
            )
        {
            // 采用策略模式 各种类型的行为
            DiskCollectHandle diskCollectHandle = new DiskCollectHandle();
            // ToDictionary throws if two labels share a No.
            diskCollectHandle.LabelTreeDic = allLabels.ToDictionary(l => l.No);
            diskCollectHandle.CollectLabelSnDic = labelSnDic;
            // Keyed by SN; empty when the item is not serial-managed.
            diskCollectHandle.CollectAsnSnDic = newAsnSns.ToDictionary(s => s.SN);
            diskCollectHandle.LotDic = lotDic;
            diskCollectHandle.ItemStockDataDic = itemStockDataDict;
            diskCollectHandle.IsIqc = asnDtl.IsNeedIqc;

            diskCollectHandle.ReceiveLocDic = new Dictionary<double, StorageLocationData>();
            // The handler only ever sees the single receive location.
            diskCollectHandle.ReceiveLocDic.Add(receiveLocation.Id, receiveLocation);

            diskCollectHandle.Execute(asn, asnDtl.Id, disk.Id, curCollectQty);
        }
        /// <summary>
        /// Writes AsnSn rows only for serial-managed items, one per SN that dicDtlSn maps to this
        /// detail; for other items it returns an empty list and inserts nothing.
        /// </summary>
        private EntityList<AsnSn> CreateAsnDiskCollectSn(Asn asn, AsnDetail asnDtl, AsnDisk disk, List<LabelCollectData> lowLabels, Dictionary<double, ItemStockData> itemStockDataDict, Dictionary<string, double> dicDtlSn)
        {
            var itemExtCtl = AppRuntime.Service.Resolve<ItemExtController>();

            EntityList<AsnSn> asnSns = new EntityList<AsnSn> { };
            ItemStockData itemStockData;
            // An item missing from the dictionary leaves itemStockData null, and that null is what
            // CheckIsSerialNumber receives.
            itemStockDataDict.TryGetValue(asnDtl.ItemId, out itemStockData);

            if (itemExtCtl.CheckIsSerialNumber(itemStockData))
            {

                // Picks the SNs mapped to this detail; with dicDtlSn {SN1→10, SN2→10, SN3→11},
                // detail 10 gets SN1 and SN2.
                dicDtlSn.Where(f => f.Value == asnDtl.Id).ForEach(f =>
                {
                    var format = lowLabels.FirstOrDefault(a => a.No == f.Key);
                    // An SN in dicDtlSn with no matching lowest-level label is skipped without
                    // error.
                    if (format != null)
                    {
                        AsnSn asnSn = new AsnSn()
                        {
                            AsnId          = asn.Id,
                            AsnDetailId    = asnDtl.Id,
                            ItemId         = format.ItemId.Value,
                            Qty            = format.Qty,
                            SN             = format.No,
                            PackageNo      = format.PackageNo,
                            Lpn            = disk.Lpn,
                            SourceType     = SourceType.Receipt,
                            LineNo         = asnDtl.LineNo,
                            ItemExtPropName = format.ItemExtPropName
                        };
                        asnSns.Add(asnSn);
                        // The caller reads this flag after the loop to pick which labels change SN
                        // state.
                        format.IsSequence = true;
                    }
                });

                // All rows for the detail go in one batch insert.
                AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(asnSns, true);
            }
            return asnSns;
        }

        /// <summary>
        /// 送货单收货
        /// </summary>
        private void DiskCollectSubmmitByDelivery(
            Asn asn,
            List<LabelCollectData> lowLabels,
            List<LabelCollectData> packageNoLabels,
            Dictionary<string, double> dicDtlSn,
            double locId,
            List<double> dtlIds
            )
        {
            // Only Audit or PartCollect ASNs can be received by delivery.
            if (asn.AsnState != AsnState.Audit && asn.AsnState != AsnState.PartCollect) throw new ValidationException("ASN单据不是审核或部分收货".L10N());

            //校验收货数量是否大于送货明细数量
            EntityList<AsnDeliveryDetail> deliverys = asn.AsnDeliveryDetailList;
            // Grouped by ItemId, so a scan can't exceed the remaining quantity summed over every
            // delivery line of that item.
            lowLabels.GroupBy(p => new { p.ItemId }).ForEach(p => {
                // Remaining is ExpectQty minus CancelQty minus ReceiveQty; a line with 100, 10 and
                // 50 leaves 40, so scanning 45 of that item throws.
                decimal maxQty = deliverys.Where(f => f.ItemId == p.Key.ItemId).Sum(a => a.ExpectQty - a.CancelQty - a.ReceiveQty);
                decimal curQty = p.Sum(f => f.Qty);
                if (curQty > maxQty) throw new ValidationException("本次收货数量{0}大于送货明细可收货数量{1}".L10nFormat(curQty, maxQty));
            });

            // New ASN details are created from the labels, and dicDtlSn is filled with the
            // SN-to-detail mapping the later SN step needs.
            var newAsnDtls = AppRuntime.Service.Resolve<CommonCollectServcie>().DeliveryCollectCreateAsnDtl(asn, lowLabels, packageNoLabels, dicDtlSn, locId, "*");
            // Appended so the caller's loops run over exactly the details created here.
            dtlIds.AddRange(newAsnDtls.Select(p => p.Id).ToList());

        }
    }
}
