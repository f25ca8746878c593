/*
 * Supports mixed-package put-away. Scanning a top-level label yields a row for each non-scrapped
 * lowest-level label under it, after checking its serial, stock and ASN state, while a second
 * query lists a task's ASN serial numbers in the same row shape for the client. Alongside these
 * are a submit entry point, a timestamp lot flag, conversion of on-hand stock into shipping-order
 * assignment rows, and saving of shipping-order and ASN serial records with their label updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.WMS.Common;
using CYVIVO.PO;
using CYVIVO.WMS.Labels;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Shipment;
using CYVIVO.Warehouses;
using CYVIVO.Core;
using CYVIVO.Common;
using CYVIVO.Core.Labels;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Receipt.ImportHandles;
using CYVIVO.WMS.Shipment.ViewModels;
using CYVIVO.Data;
using System.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.ShipPlan;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Packages;
using SNState = CYVIVO.WMS.Common.SNState;
using OnhandState = CYVIVO.Inventory.Onhands.OnhandState;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController : DomainController
    {
        /// <summary>
        /// Resolves the scanned label, expands it to its lowest-level labels, validates the serial
        /// labels among them, then builds one GroundingSnData per non-scrapped label. Any failed
        /// check throws a ValidationException before any row is built.
        /// </summary>
        [ApiService("混包上架：扫描标签")]
        [return: ApiReturn("返回：List<GroundingSnData>")]
        public virtual List<GroundingSnData> GetMixPackGroundingSnDatas([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("标签")] string no, [ApiParameter("任务ID")] double taskId)
        {
            List<GroundingSnData> snDatas = new List<GroundingSnData>();

            //验证混包标签是否存在上级
            LabelBaseData labelData = this.Resolve<PackingLabelExService>().GetLabelBaseData(no, containScarped: false);
            // Scrapped labels are excluded by containScarped: false, so a scrapped label fails
            // here the same way as one that does not exist.
            if (labelData == null) throw new ValidationException("标签:[{0}]不存在或已作废".L10nFormat(no));
            // Only a label whose PackageNo equals string.Empty passes, so the scanned label must
            // be the top of its hierarchy.
            if (labelData.PackageNo != string.Empty) throw new ValidationException("混包上架标签:[{0}]不允许存在上级".L10nFormat(no));

            // All checks and output below work on these lowest-level labels, not on the scanned
            // label itself.
            var labels = this.Resolve<PackingLabelExService>().GetLowestLabelEagerDatas(no);
            //验证商品类型

            List<double> itemIds = labels.Where(p => p.ItemId != null).Select(p => p.ItemId.Value).Distinct().ToList();
            // Keyed by ItemId so the loop below can read each label's serial settings without
            // another query.
            var itemStocDataDic = this.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(p => p.ItemId);

            // Only non-scrapped labels flagged IsSequence are checked as serials, and the label's
            // No is used as the serial value.
            List<string> snLabels = labels.Where(p => p.IsScrapped == false && p.IsSequence == true).Select(p => p.No).Distinct().ToList(); ;

            //验证每个序列号序列号状态、库存状态、序列号是否存在in_asn_sn
            var labelSns = this.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(snLabels);
            // Every offending serial goes into one comma-joined message; for example, two serials
            // A1 and A2 not in the 入库 state produce "A1,A2".
            if (labelSns.Any(p => p.SNState != SNState.入库))
                throw new ValidationException("序列号:[{0}]序列号状态不是入库状态".L10nFormat(string.Join(",", labelSns.Where(p => p.SNState != SNState.入库).Select(p => p.Sn).ToList())));
            if (labelSns.Any(p => p.OnhandState != OnhandState.Ok))
                throw new ValidationException("序列号:[{0}]库存状态不是合格状态".L10nFormat(string.Join(",", labelSns.Where(p => p.OnhandState != OnhandState.Ok).Select(p => p.Sn).ToList())));


            // A single serial that already has GroudingConfirm set blocks the whole scan.
            var asnSns = this.Resolve<AsnService>().GetAsnSnGroudingDatas(snLabels);
            if (asnSns.Any(p => p.GroudingConfirm == true))
                throw new ValidationException("序列号:[{0}]已存在上架确认数据".L10nFormat(string.Join(",", asnSns.Where(p => p.GroudingConfirm == true).Select(p => p.Sn).ToList())));


            //单据行建议库位
            var locIds = labelSns.Where(p => p.StorageLocationId > 0).Select(p => p.StorageLocationId.Value).Distinct().ToList();
            // Starts empty so the lookup in the loop simply misses when no serial has a storage
            // location.
            Dictionary<double, EntityBaseData> locDic = new Dictionary<double, EntityBaseData>();
            if (locIds.Any())
            {
                locDic = this.Resolve<WarehouseController>().GetLocationBaseDataDic(locIds);
            }

            // Non-sequence labels also produce rows, and every row carries the scanned label as No
            // with the lowest label as Sn.
            labels.Where(p => p.IsScrapped == false).ForEach(p =>
             {
                 bool isLocation = false;
                 bool isSequence = false;
                 itemStocDataDic.TryGetValue(p.ItemId.Value, out ItemStockData item);
                 // IsSequence follows the item's serial flag; IsLocation is set only when the item
                 // is also SerialModel.Manatory.
                 if (item.IsSerialNumber.HasValue && item.IsSerialNumber.Value == true)
                 {
                     //记录包含序列号的标签
                     isSequence = true;
                     //序列号商品类型为有独立序列号（有强制）
                     if (item.SerialModel == SerialModel.Manatory)
                     {
                         isLocation = true;
                     }
                 }

                 // Matched by Sn against the label No; labels with no serial match leave
                 // WarehouseId, LocationId and Lpn null.
                 var labelSn = labelSns.FirstOrDefault(q => q.Sn == p.No);

                 // LocCode stays null unless the serial has a storage location that was found in
                 // locDic.
                 EntityBaseData loc = null;
                 if (labelSn?.StorageLocationId != null)
                     locDic.TryGetValue(labelSn.StorageLocationId.Value, out loc);

                 snDatas.Add(new GroundingSnData()
                 {
                     No = no,
                     Sn = p.No,
                     ItemCode = p.ItemCode,
                     ItemName = p.ItemName,
                     ItemExtProp = p.ItemExtPropName,
                     LotCode = p.Lot,
                     AsnNo = p.AsnNo,
                     AsnDtlLineNo = p.SourceData,
                     Qty = p.Qty,
                     Unit = p.ItemUnitName,
                     IsSequence = isSequence,
                     IsLocation = isLocation,
                     WarehouseId = labelSn?.WarehouseId,
                     LocationId = labelSn?.StorageLocationId,
                     LocCode = loc?.Code,
                     Lpn = labelSn?.Lpn

                 });
             });

            return snDatas;
        }

        /// <summary>
        /// Looks up the task, fetches the ASN serials for the task's detail line, and maps each to
        /// a GroundingSnData with the same IsSequence/IsLocation rule used by the scan.
        /// </summary>
        [ApiService("混包上架：获取待扫描序列号")]
        [return: ApiReturn("返回：List<GroundingSnData>")]
        public virtual List<GroundingSnData> GetMixPackNotGroundingSnDatas([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("任务ID")] double taskId)
        {
            List<GroundingSnData> snDatas = new List<GroundingSnData>();

            // BillDtlId is used both to filter ASN serials and as the AsnDetail id, so the task is
            // expected to point at an ASN detail line.
            var taskMgr = this.GetById<TaskManagement>(taskId);
            //获取任务下没有待扫描的序列号
            var asnSns = this.Resolve<AsnService>().GetAsnSn(taskMgr.BillDtlId, false, new EagerLoadOptions().LoadWithViewProperty());

            // Loaded once; its receive location code and name are copied into every row.
            var asnDtl = this.GetById<AsnDetail>(taskMgr.BillDtlId, options: new EagerLoadOptions().LoadWithViewProperty());

            //验证商品类型
            List<double> itemIds = asnSns.Select(p => p.ItemId).Distinct().ToList();
            var itemStocDataDic = this.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(p => p.ItemId);

            asnSns.ForEach(p =>
            {
                bool isLocation = false;
                bool isSequence = false;
                itemStocDataDic.TryGetValue(p.ItemId, out ItemStockData item);
                if (item.IsSerialNumber.HasValue && item.IsSerialNumber.Value == true)
                {
                    //记录包含序列号的标签
                    isSequence = true;
                    //序列号商品类型为有独立序列号（有强制）
                    if (item.SerialModel == SerialModel.Manatory)
                    {
                        isLocation = true;
                    }
                }


                // Unlike the scan, No comes from the serial's PackageNo, WarehouseId is the
                // caller's value and LocationId is always null.
                snDatas.Add(new GroundingSnData()
                {
                    No = p.PackageNo,
                    Sn = p.SN,
                    ItemCode = p.ItemCode,
                    ItemName = p.ItemName,
                    ItemExtProp = p.ItemExtPropName,
                    ItemSpecificationModel = p.ItemSpecificationModel,
                    ItemManagerName = p.ItemManagerName,
                    LotCode = p.LotCode,
                    AsnNo = p.AsnNo,
                    AsnDtlLineNo = p.AsnDetailLineNo,
                    Qty = p.Qty,
                    Unit = p.ItemUnitName,
                    IsSequence = isSequence,
                    IsLocation = isLocation,
                    WarehouseId = warehouseId,
                    LocationId = null,
                    Lpn = p.Lpn,
                    RecLocCode = asnDtl?.ReceiveStorageLocation?.Code,
                    RecLocName = asnDtl?.ReceiveStorageLocation?.Name
                });
            });

            return snDatas;
        }



        /// <summary>
        /// Passes the submitted list straight to MixPackSubmitTasks.
        /// </summary>
        [ApiService("混包上架：确认提交")]
        public virtual void MixPackSubmitGroundingTask([ApiParameter("上架信息")]List<ScanSubmitTaskData> datas)
        {
            MixPackSubmitTasks(datas);
        }

        /// <summary>
        /// 生成批次标识
        /// lotCode:在垛盘之前使用的IB批次
        /// lot：盘点之后，混包上架的时候使用的批次（库存维度）
        /// 时间戳：yyMMddHHmmss
        /// </summary>
        /// <returns></returns>
        public virtual string GenerateLotFlag()
        {
            // Local clock time, so two calls in the same second return the same flag.
            var now = DateTime.Now;

            // Takes the third and fourth digits of the year string, e.g. the last two digits of a
            // four-digit year.
            string year = now.Year.ToString().Substring(2, 2);
            // PadLeft keeps each part at two characters, e.g. month 7 becomes "07", so the flag
            // has a fixed 12-character layout.
            string month = now.Month.ToString().PadLeft(2, '0');
            string day = now.Day.ToString().PadLeft(2, '0');
            string hour = now.Hour.ToString().PadLeft(2, '0');
            string minute = now.Minute.ToString().PadLeft(2, '0');
            string seconds = now.Second.ToString().PadLeft(2, '0');

            // Parts concatenate as yyMMddHHmmss; hour 9, minute 5 and second 30 end the flag with
            // "090530".
            var lotCodeFlag = year + month + day + hour + minute + seconds;

            return lotCodeFlag;
        }

        /// <summary>
        /// Copies one on-hand record into an assignment row, keeping its Id as OnhandId and tying
        /// it to the shipping order detail given by dtlId.
        /// </summary>
        public virtual BatchAddSoAssignViewModel GenerateAssignVm(LotLpnOnhand onhand, double dtlId)
        {
            var onhandVm = new BatchAddSoAssignViewModel()
            {
                AvailableQty = onhand.AvailableQty,
                ItemId = onhand.ItemId,
                ItemCode = onhand.ItemCode,
                ItemName = onhand.ItemName,
                ItemExtProp = onhand.ItemExtProp,
                ItemExtPropName = onhand.ItemExtPropName,
                ItemUnitName = onhand.ItemUnit,
                StorageLocationId = onhand.StorageLocationId,
                LocCode = onhand.StorageLocationCode,
                Lpn = onhand.Lpn,
                LotId = onhand.LotId,
                LotCode = onhand.LotCode,
                OnhandState = onhand.State,
                StorerCode = onhand.StorerCode,
                ProjectNo = onhand.ProjectNo,
                TaskNo = onhand.TaskNo,
                LotAtt01 = onhand.LotAtt01,
                LotAtt02 = onhand.LotAtt02,
                LotAtt03 = onhand.LotAtt03,
                LotAtt04 = onhand.LotAtt04,
                LotAtt05 = onhand.LotAtt05,
                Qty = onhand.Qty,
                AllottedQty = onhand.AllottedQty,
                FreezingQty = onhand.FreezingQty,
                CreateBy = onhand.CreateByName,
                CreateDate = onhand.CreateDate,
                UpdateBy = onhand.UpdateByName,
                UpdateDate = onhand.UpdateDate,
                OnhandId = onhand.Id,
                SoDetailId = dtlId
            };
            return onhandVm;
        }





        /// <summary>
        /// Validation is called before saving so the rows are checked before they are written.
        /// </summary>
        public virtual void BatchAddSoAssignDatas(ShippingOrder so, List<BatchAddSoAssignViewModel> models)
        {
            var shippingOrderService = this.Resolve<ShippingOrderService>();

            shippingOrderService.ValidationBatchAddSoAssignData(so, models);
            shippingOrderService.BatchSaveSoAssignData(so, models);
        }


        /// <summary>
        /// Inserts the shipping-order serial rows, marks those serials 已出库, and for
        /// mandatory-serial labels moves the assignment of their top labels to this shipping order,
        /// all inside one WMS transaction.
        /// </summary>
        public virtual void SaveSOSns(EntityList<ShippingOrderSn> soSns, string soNo)
        {
            using (var trans = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                this.Resolve<CommonController>().BatchInsertSave<ShippingOrderSn>(soSns);
                var sns = soSns.Select(w => w.SN).ToList();
                // The join keeps only labels whose item uses SerialModel.Manatory; only these lead
                // to assignment updates.
                var packingLabel = this.Query<PackingLabelEx>()
                    .Join<ItemStockData>((x, y) => x.ItemId == y.ItemId && y.SerialModel == SerialModel.Manatory)
                    .Where(p => sns.Contains(p.No)).ToList(options: new EagerLoadOptions().LoadWithViewProperty());
                // Roots are fetched for every serial, but only those of mandatory-serial labels
                // are used below.
                var roots = this.Resolve<PackingLabelExService>().GetPackingLabelRoots(sns);
                this.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(sns, state: SNState.已出库);
                if (packingLabel.Any())
                {
                    var locationLabels = packingLabel.Select(p => p.No).Distinct().ToList();
                    // A root is kept when its LowestNo is one of the mandatory-serial labels.
                    var locationLabelRoots = roots.Where(p => locationLabels.Contains(p.LowestNo)).Distinct().ToList();
                    this.Resolve<PackingLabelAssignController>().UpdateHigestLabelAssignsByRoots(locationLabelRoots.Select(f => f.No).Distinct().ToList(), soNo, typeof(ShippingOrder).FullName);
                }
                // Reached only when every step above returns without throwing.
                trans.Complete();
            }
        }

        /// <summary>
        /// Builds lookups from line number to ASN detail and from serial to new label, inserts the
        /// ASN serial rows, then hands everything to AsnSnImportHandle.
        /// </summary>
        public virtual void SaveAsnSns(EntityList<AsnSn> asnSns, EntityList<PackingLabelEx> newLabels, Asn asn)
        {
            //新建标签写入sn序列号
            Dictionary<string, AsnDetail> asnDtlDic = new Dictionary<string, AsnDetail>();
            Dictionary<string, PackingLabelEx> labelDic = new Dictionary<string, PackingLabelEx>();
            // The first serial's item is used for all, so asnSns must be non-empty and the stock
            // data and package rule apply to the whole batch.
            var itemId = asnSns[0].ItemId;
            ItemStockData itemStockData = this.Query<ItemStockData>().Where(p => p.ItemId == itemId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // Picks the master-unit detail of a package rule belonging to that item.
            ItemPackageRuleDetail itemPackageRuleDetail = this.Query<ItemPackageRuleDetail>()
                .Join<ItemPackageRule>((dtl, r) => dtl.ItemPackageRuleId == r.Id && r.ItemId == itemId && dtl.IsMasterUnit == true)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            asnSns.ForEach(p =>
            {
                asnDtlDic.Add(p.LineNo, p.AsnDetail);
                // First throws unless each serial has a label in newLabels whose No equals it, and
                // Add throws if an SN repeats.
                labelDic.Add(p.SN, newLabels.First(w => w.No == p.SN));
            });

            // The serial rows are inserted before the import handle processes them with the
            // lookups.
            this.Resolve<CommonController>().BatchInsertSave<AsnSn>(asnSns);

            this.Resolve<AsnSnImportHandle>().ImportAsnSnLabelData(asn, asnSns, asnDtlDic, labelDic, itemStockData, itemPackageRuleDetail);
        }


    }
}
