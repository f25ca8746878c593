/*
 * Helpers for receiving goods against an ASN. DiskCollectSubmmitByDetail groups lowest-level
 * labels by item, extended property and lot, binds each group to one ASN detail line, fills the
 * caller's id list and dictionaries, and writes the line's reference onto the labels in memory and
 * in storage. CreateDisk saves AsnDisk rows per Lpn and keeps a "*" row holding a detail's
 * not-yet-assigned quantity. DiskScanCheckSn validates a scanned label through CheckLowerSns and
 * serial-number checks, then builds its result with SetReturnData. UpdatePiles and
 * GetDetailDataByDelivery handle pile updates and delivery-based collect rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Interfaces;
using CYVIVO.Inventory.Piles;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.MES.TaskManagement;
using CYVIVO.Packages;
using CYVIVO.Packages.Packages;
using CYVIVO.PO;
using CYVIVO.RBAC;
using CYVIVO.Resources;
using CYVIVO.ShipPlan;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.WMS.Shipment;
using CYVIVO.Warehouses;
using Item = CYVIVO.Items.Item;


namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController : DomainController
    {
        /// <summary>
        /// 下级全部收货处理
        /// </summary>
        /// <param name="lowLabels">库存标签</param>
        /// <param name="allLabels">全部标签</param>
        private void DiskCollectSubmmitByDetail(Asn asn, List<LabelCollectData> lowLabels, List<LabelCollectData> allLabels, Dictionary<double, decimal> dicQty, List<double> dtlIds, Dictionary<string, double> dicDtlSn, Dictionary<double, ItemStockData> itemStockDataDict)
        {
            // Loaded once for the whole ASN; each group below filters it first by its chosen
            // detail id and then by serial number.
            var asnLabelsns = SC<AsnService>().GetLabelSnBaseDatasByAsnId(asn.Id);
            // Each group stands for one item/extended-property/lot key, e.g. labels (A, P1, L1,
            // qty 10), (A, P1, L1, qty 5) and (A, P1, L2, qty 3) give two groups.
            lowLabels.GroupBy(p => new
            {
                p.ItemId,
                ItemExtPropName = p.ItemExtPropName,
                p.Lot
            }).ForEach(p =>
            {
                #region 物料明细分组检查
                var recQty = p.Sum(f => f.Qty);
                // Takes the lowest LineNo line with the same key that can absorb the whole group:
                // for recQty 35, a PartCollect line with ExpectQty 100 and ActualQty 70 has 30
                // left and is skipped, while an Audit line with ExpectQty 50 is taken. A null
                // ActualQty counts as 0.
                var asnDtl = asn.AsnDetailList.Where(f => f.ItemId == p.Key.ItemId &&
                                                    f.ItemExtPropName == p.Key.ItemExtPropName &&
                                                    f.Lot == p.Key.Lot &&
                                                    ((f.AsnState == AsnState.PartCollect && (f.ExpectQty - (f.ActualQty ?? 0)) >= recQty) ||
                                                    (f.AsnState == AsnState.Audit && f.ExpectQty >= recQty)))
                                            .OrderBy(f => f.LineNo).FirstOrDefault();

                // No line fits, so the whole call stops here; groups handled earlier have already
                // changed the caller's collections and the stored labels.
                if (asnDtl == null)
                {
                    var item = RF.GetById<Item>(p.FirstOrDefault().ItemId);
                    throw new ValidationException("收货明细不是审核、部分收货状态或可收数量小于{0}[物料:{1},批次{2},属性:{3}]".L10nFormat(recQty, item.Code, p.Key.Lot, p.Key.ItemExtPropName));
                }
                // The state check covers every ASN record that shares a serial number with the
                // chosen line, not only that line's own records; a line with no imported serials
                // passes.
                var dtlSnNos = asnLabelsns.Where(f => f.AsnDetailId == asnDtl.Id).Select(f => f.Sn).ToList();
                if (asnLabelsns.Where(f => dtlSnNos.Contains(f.Sn)).Any(f =>
                       f.SNState != SNState.出库 &&
                       f.SNState != SNState.分配 &&
                       f.SNState != SNState.入库))
                    throw new ValidationException("收货明细已导入序列号，而且不是“入库、分配、出库”之一".L10N());
                // A line matches only its own key and keys differ between groups, so within one
                // call each line id is added once; an id the caller already put in dicQty makes
                // Add throw.
                dtlIds.Add(asnDtl.Id);
                dicQty.Add(asnDtl.Id, recQty);
                // If the item has no entry, itemStockData stays null and is passed on as is.
                itemStockDataDict.TryGetValue(asnDtl.ItemId, out var itemStockData);
                var isSer = SC<ItemExtController>().CheckIsSerialNumber(itemStockData);
                // Updates every label in allLabels with the group's key, not just the lowest
                // labels in the group.
                allLabels.Where(f => f.ItemId == p.Key.ItemId && f.ItemExtPropName == p.Key.ItemExtPropName && f.Lot == p.Key.Lot)
                .ForEach(a =>
                {
                    a.AsnNo = asn.No;
                    a.SupplierId = asn.SupplierId;
                    a.SourceData = asnDtl.LineNo;
                    a.SourceId = asnDtl.Id;
                    // The line's lot equals the key's lot by the match above, so the filter
                    // repeated in the next call still selects the same labels.
                    a.Lot = asnDtl.Lot;
                    a.IsSequence = isSer;
                });

                // Writes the same six fields to the stored labels by Id, recorded as a 标签收货
                // operation, so memory and storage stay in step.
                SC<PackingLabelExService>().UpdatePackingLabels(allLabels.Where(f => f.ItemId == p.Key.ItemId && f.ItemExtPropName == p.Key.ItemExtPropName && f.Lot == p.Key.Lot)
                                                                                                                    .Select(a => a.Id).ToList(), e =>
                {
                    e.Set(a => a.AsnNo, asn.No);
                    e.Set(a => a.SupplierId, asn.SupplierId);
                    e.Set(a => a.SourceData, asnDtl.LineNo);
                    e.Set(a => a.SourceId, asnDtl.Id);
                    e.Set(a => a.Lot, asnDtl.Lot);
                    e.Set(a => a.IsSequence, isSer);
                }, WMS.Common.OperateType.标签收货, null);
                // Maps each lowest label No to its line; a No already in dicDtlSn makes Add throw.
                p.ForEach(a => dicDtlSn.Add(a.No, asnDtl.Id));
                #endregion
            });
        }

        /// <summary>
        /// Saves a new AsnDisk for the Lpn and balances the "*" row against the base quantity: with
        /// ExpectQty 100 and no "*" in disks, a 40 disk creates "*" with 60; a later 60 disk
        /// reduces "*" to 0 and removes it.
        /// </summary>
        private AsnDisk CreateDisk(Asn asn, AsnDetail asnDtl, EntityList<AsnDisk> disks, double? locationId, string lpn, decimal diskCollectQty, bool isAfterCollect = false)
        {
            var recExceptQty = asnDtl.ExpectQty;
            // After collection the base is what was actually received; ActualQty must then have a
            // value.
            if (isAfterCollect)
                recExceptQty = asnDtl.ActualQty.Value;
            asnDtl.IsEncodingDisk = true;
            var disk = new AsnDisk
            {
                AsnDetailId = asnDtl.Id,
                ItemId = asnDtl.ItemId,
                Lpn = lpn,
                Qty = diskCollectQty,
                AsnId = asnDtl.AsnId,
                IsReceive = isAfterCollect,
                ReceiveQty = diskCollectQty,
                AdviseStorageLocationId = locationId
            };
            // Saved and added to the ASN's list before the "*" row is touched, so the list holds
            // the new disk whatever happens below.
            RepositoryFactory.Save(disk);
            asn.AsnDiskList.Add(disk);
            //处理“*”的盘号
            if (!disks.Any(f => f.Lpn == "*"))
            {
                // Only a shortfall creates a "*" row; when the disk takes the whole base or more,
                // none is created.
                if (recExceptQty > diskCollectQty)
                {
                    var diskClon = new AsnDisk
                    {
                        AsnDetailId = asnDtl.Id,
                        ItemId = asnDtl.ItemId,
                        Lpn = "*",
                        Qty = recExceptQty - diskCollectQty,
                        AsnId = asnDtl.AsnId,
                        IsReceive = isAfterCollect,
                        ReceiveQty = recExceptQty - diskCollectQty,
                        AdviseStorageLocationId = asnDtl.ReceiveStorageLocationId
                    };
                    RepositoryFactory.Save(diskClon);
                    asn.AsnDiskList.Add(diskClon);
                }
            }
            else
            {
                var diskClon = disks.FirstOrDefault(f => f.Lpn == "*");
                if (diskClon != null)
                {
                    diskClon.Qty = diskClon.Qty - diskCollectQty;
                    diskClon.ReceiveQty = diskClon.ReceiveQty - diskCollectQty;
                    // A "*" row that reaches exactly zero is saved with Deleted status and dropped
                    // from the ASN's list; any other value is saved as is.
                    if (diskClon.Qty == decimal.Zero)
                    {
                        diskClon.PersistenceStatus = PersistenceStatus.Deleted;
                        asn.AsnDiskList.Remove(diskClon);
                    }
                    RepositoryFactory.Save(diskClon);
                }
            }
            // Returns the new Lpn disk, never the "*" row.
            return disk;
        }
        /// <summary>
        /// 扫入库码盘校验序列号标签是否是出库状态
        /// </summary>
        private DiskScanCollectData DiskScanCheckSn(PackingLabelEx label, double warehouseId)
        {
            var controlSn = SC<PackingLabelSnService>();
            var controlLabelEx = SC<PackingLabelExService>();
            // Loads the lowest-level labels under the scanned label, with view properties for the
            // item and package fields used below.
            var allsns = controlLabelEx.GetLowestPackingLabelEx(label.No, new EagerLoadOptions().LoadWithViewProperty());
            // Runs the empty-label and mixing checks first; the warehouse options it returns
            // decide whether a full-disk quantity is looked up.
            var rstCheck = CheckLowerSns(allsns, warehouseId);
            // Scrapped labels are left out of the state check but still appear in the returned
            // data.
            var lsns = allsns.Where(p => !p.IsScrapped).Select(p => p.No).ToList();
            // CheckLowerSns has rejected labels without an item, so this is the first lowest
            // label; its item and package rule stand for the whole set.
            var labelNo = allsns.FirstOrDefault(f => f.ItemId != null);
            decimal? palletQty = 0;
            // A null rule id compares false here, so palletQty stays 0.
            if (rstCheck.IsCheckFullDisk && labelNo.ItemPackageRuleId > 0)
            {
                var pack = SC<PackageController>();
                var details = pack.GetItemPackageRuleDetails(labelNo.ItemPackageRuleId.Value);
                if (details.Count > 0)
                    palletQty = details.FirstOrDefault(f => f.PackageUnitType == PackageUnitType.基础单位)?.Qty;
            }
            var item = SC<ItemExtController>().GetItemStockData(labelNo.ItemId.Value);
            // For serial-numbered items the lowest label's packing type must be the sequence level
            // of its package rule.
            if (item.IsSerialNumber.GetValueOrDefault())
            {
                var ruleDtl = SC<PackageController>().GetItemPackageRuleDetail(labelNo.ItemPackageRuleId.Value, labelNo.PackingTypeId.Value);
                if (ruleDtl == null || !ruleDtl.IsSequence)
                    throw new ValidationException("标签[{0}]最下级标签的包装层级不是序列号层级".L10nFormat(label.No));
            }
            var snStateList = controlSn.GetLabelSnBaseDatas(lsns);
            // Labels with no serial record are not checked; once any record exists, all must be in
            // 出库 state.
            if(snStateList.Count > 0)
            {
                if (snStateList.Any(p=>p.SNState != SNState.出库))
                    throw new ValidationException("标签[{0}]最下级条码状态不是“出库”".L10nFormat(label.No));
            }

            return SetReturnData(label, palletQty ?? 0, allsns);
        }

        /// <summary>
        /// Checks that every lowest label has an item and that the warehouse's mixing options allow
        /// the set; returns those options to the caller.
        /// </summary>
        private WareHouseExt CheckLowerSns(EntityList<PackingLabelEx> sns, double warehouseId)
        {
            if (sns.Any(f => f.ItemId == null))
            {
                throw new ValidationException("最下级条码不能是空标签".L10N());
            }

            var opts = SC<WareHouseExtController>().GetWareHouseExt(warehouseId);
            // More than one distinct item is rejected only when the warehouse disallows mixed
            // items.
            if (!opts.IsAllowMixItemDisk)
            {
                if (sns.Where(f => f.ItemId != null).Select(f => f.ItemId).Distinct().Count() > 1)
                    throw new ValidationException("当前仓库配置不允许混物料码盘".L10N());
            }
            // Lots are checked only when both mixing options are off; allowing mixed items also
            // lets lots mix. A null lot counts as one distinct value.
            if (!opts.IsAllowMixItemDisk && !opts.IsAllowMixBatchDisk)
            {
                if (sns.Select(f => f.Lot).Distinct().Count() > 1)
                    throw new ValidationException("当前仓库配置不允许混批次码盘".L10N());
            }

            return opts;
        }

        private DiskScanCollectData SetReturnData(PackingLabelEx label, decimal palletQty, EntityList<PackingLabelEx> sns)
        {

            // The top-level fields come from the scanned label; LotAtt01 to LotAtt04 take
            // production date, invalid date, collect time and product batch.
            var rst = new DiskScanCollectData
            {
                No = label.No,
                IsInPackingLabel = true,
                AsnNo = label.AsnNo,
                AsnDetailId = label.SourceId,
                LineNo = label.SourceData,
                ItemId = label.ItemId,
                ItemCode = label.ItemCode,
                ItemName = label.ItemName,
                ItemUnitName = label.ItemUnitName,
                ItemExtPropName = label.ItemExtPropName,
                LotCode = label.Lot,
                LotAtt01 = label.ProductionDate,
                LotAtt02 = label.InvalidDate,
                LotAtt03 = label.CollectTime,
                LotAtt04 = label.ProductBatch,
                LotAtt05 = label.LotAtt05,
                LotAtt06 = label.LotAtt06,
                LotAtt07 = label.LotAtt07,
                LotAtt08 = label.LotAtt08,
                LotAtt09 = label.LotAtt09,
                LotAtt10 = label.LotAtt10,
                LotAtt11 = label.LotAtt11,
                LotAtt12 = label.LotAtt12,
                Qty = label.Qty,
                PalletQty = palletQty,
                IsMixPack = label.IsMixPacking
            };
            rst.No = label.No;
            rst.IsInPackingLabel = true;
            // Adds one row per lowest label, scrapped ones included, each tagged with the scanned
            // label's No as TopPackage.
            sns.ForEach(p =>
            {
                rst.SnListData.Add(new CollectDataBase
                {
                    No = p.No,
                    AsnNo = p.AsnNo,
                    AsnDetailId = p.SourceId,
                    LineNo = p.SourceData,
                    ItemId = p.ItemId,
                    ItemCode = p.ItemCode,
                    ItemName = p.ItemName,
                    ItemExtPropName = p.ItemExtPropName,
                    ItemUnitName = p.ItemUnitName,
                    LotCode = p.Lot,
                    LotAtt01 = p.ProductionDate,
                    LotAtt02 = p.InvalidDate,
                    LotAtt03 = p.CollectTime,
                    LotAtt04 = p.ProductBatch,
                    LotAtt05 = p.LotAtt05,
                    LotAtt06 = p.LotAtt06,
                    LotAtt07 = p.LotAtt07,
                    LotAtt08 = p.LotAtt08,
                    LotAtt09 = p.LotAtt09,
                    LotAtt10 = p.LotAtt10,
                    LotAtt11 = p.LotAtt11,
                    LotAtt12 = p.LotAtt12,
                    TopPackage = label.No,
                    Qty = p.Qty
                });

            });
            return rst;
        }

        /// <summary>
        /// 修改、删除现存量
        /// </summary>
        private void UpdatePiles(Pile pile, string asnNo, CYVIVO.Inventory.Commom.BusinessType businessType, bool IsScanDisk)
        {
            var pileService = SC<PileController>();
            // A null pile makes the call a no-op.
            if (pile == null)
                return;
            pileService.UpdatePiles(new EntityList<Pile>() { pile }, asnNo, businessType);
            //扫描入库码盘删除空盘现存量明细数据
            if (IsScanDisk)
            {
                // Only scan-disk receipts also delete the pile's detail rows, after the pile
                // itself is updated.
                pileService.DeletePileDetails(new List<double> { pile.Id });
            }
        }

        /// <summary>
        /// 生成按送货验收明细
        /// </summary>
        /// <param name="asn">要生成的ASN</param>
        private void GetDetailDataByDelivery(Asn asn, List<CollectDetailData> results)
        {
            // Any line still in Audit state blocks this path; those lines must be received
            // elsewhere first.
            if (asn.AsnDetailList.Any(x => x.AsnState == AsnState.Audit))
            {
                throw new ValidationException("ASN单:[{0}]PC端有收货明细请在PC端完成收货操作".L10nFormat(asn.No));
            }
            var deliveryDetailData = SC<AsnService>().GetAsnDeliveryDetails(asn.Id, null, "", new EagerLoadOptions().LoadWithViewProperty());
            // Open quantity is ExpectQty − ReceiveQty − CancelQty; with no line above zero there
            // is nothing to collect.
            if (deliveryDetailData.Where(p => (p.ExpectQty - p.ReceiveQty - p.CancelQty) > decimal.Zero).ToList().Count == 0)
            {
                throw new ValidationException("当前ASN[{0}]按送货明细收货：送货明细预期数已收满".L10nFormat(asn.No));
            }
            List<double> itemIds = deliveryDetailData.Where(p => (p.ExpectQty - p.ReceiveQty - p.CancelQty) > decimal.Zero).Select(f => f.ItemId).ToList();
            // Labels for all open items are fetched in one call and counted per item below.
            var packlabels = SC<PackingLabelExService>().GetPackingLabelsByAsnNo(asn.No, itemIds);
            //以送货明细为基础生成收货明细
            deliveryDetailData.Where(p => (p.ExpectQty - p.ReceiveQty - p.CancelQty) > decimal.Zero).ForEach(p =>
            {
                CollectDetailData collectDetailData = new CollectDetailData();
                collectDetailData.BillId = p.AsnId;
                collectDetailData.ShippingOrderNos = asn.ShippingOrderNos;
                collectDetailData.ProjectCode = asn.ProjectNo;
                collectDetailData.TaskNo = asn.TaskNo;
                collectDetailData.ShipperCode = asn.ShipperCode;
                collectDetailData.BillNo = asn.No;
                collectDetailData.BillDtlId = p.Id;
                collectDetailData.ItemId = p.ItemId;
                collectDetailData.ItemCode = p.ItemCode;
                collectDetailData.ItemName = p.ItemName;
                collectDetailData.ItemSpecificationModel = p.ItemSpecificationModel;
                collectDetailData.ItemUnitName = p.ItemUnitName;
                collectDetailData.ItemManagerName = p.ItemManagerName;
                collectDetailData.SupplierName = asn.SupplierName;
                collectDetailData.EnterpriseName = asn.EnterpriseName;
                collectDetailData.CustomerName = asn.CustomerName;
                collectDetailData.ExpectQty = p.ExpectQty;
                // E.g. ExpectQty 10, ReceiveQty 4, CancelQty 1 gives UnReceiveQty 5.
                collectDetailData.UnReceiveQty = p.ExpectQty - p.ReceiveQty - p.CancelQty;
                collectDetailData.IsDelivery = asn.IsDelivery;
                // Counts by item only, so two open lines for the same item show the same count.
                collectDetailData.TobeRIDCount = packlabels.Count(f => f.ItemId == p.ItemId);
                collectDetailData.ItemExtPropName = p.ItemExtPropName;
                collectDetailData.BillType = asn.OrderType.ToLabel();
                results.Add(collectDetailData);
            });
        }
    }
}
