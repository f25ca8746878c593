/*
 * Moves inventory in reel-ID mode, where each submitted row names a scanned label, its barcodes,
 * the source on-hand record and a target location. SubmitReelIdMoveDatas checks the input and the
 * target pile numbers, then hands off to SubmitRidMove. Inside one WMS transaction, SubmitRidMove
 * checks the scanned labels and serial numbers and can unbind labels from their parent packages.
 * It then builds a single move bill with one detail per source on-hand, saves, audits and executes
 * it, and relocates the labels. SubmitSparePartsReedIdData reshapes spare-part models into the
 * same rows and sends them through that path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Api;
using CYVIVO.Core;
using CYVIVO.Core.Labels;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Serialization;
using CYVIVO.Services;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Rbac;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Move;
using CYVIVO.Warehouses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.EventMessages.WMS.Data;
using CYVIVO.EventMessages.WMS.Labels;
using SNState = CYVIVO.WMS.Common.SNState;
using OnhandState = CYVIVO.Inventory.Onhands.OnhandState;
namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvMoveController : DomainController, IInvMove
    {
        /// <summary>
        /// Builds an on-hand query from the arguments and asks InvFrozenController for matching
        /// lot/LPN on-hand records. It then returns that controller's ReturnOnhandData result,
        /// called with 0 and the records.
        /// </summary>
        private List<PackOnhandData> SetGroupData(string itemCode, string lot, string itemExtPropName, double warehouseId, decimal qty, string locCode, string projectNo = "", string taskno = "", string storerCode = "", string lpn = "")
        {
            var onhandQueryData = new OnhandQueryData
            {
                ItemCode = itemCode,
                LotCode = lot,
                ItemExtPropName = itemExtPropName,
                WarehouseId = warehouseId,
                Qty = qty,
                Lpn = lpn,
                ProjectNo = projectNo,
                TaskNo = taskno,
                StorerCode = storerCode,
                StorageLocationCode = locCode,
            };

            var lotLpnOnhands = this.Service.Resolve<InvFrozenController>().GetLotLpnOnhands(onhandQueryData, false);

            // If nothing matches, it throws with the requested quantity in the message rather than
            // returning an empty list.
            if (lotLpnOnhands.Count == 0)
                throw new ValidationException(@"当前没有可用数大于{0}而且不是未质检的库存".L10nFormat(qty));

            return this.Service.Resolve<InvFrozenController>().ReturnOnhandData(0, lotLpnOnhands);
        }

        /// <summary>
        /// 按ReelId模式库存移动
        /// </summary>
        [ApiService("按ReelId移动：提交数据")]
        public virtual void SubmitReelIdMoveDatas([ApiParameter("确认移动信息")]List<SubmitInvMoveDataRid> datas, [ApiParameter("自动解绑")]bool isAutoUnBind)
        {
            // Each of these checks covers the whole batch, so a single bad row rejects every row
            // before any data is read or written.
            if (datas.Count == 0)
                throw new ValidationException(@"提交信息为空".L10N());
            if (datas.Any(p => string.IsNullOrEmpty(p.TargetLocCode)))
                throw new ValidationException(@"目标库位不能为空".L10N());
            if (datas.Any(f => f.BarcodeList.Count==0))
                throw new ValidationException(@"条码不能为空".L10N());

             var pileController= Service.Resolve<PileController>();
            // Blank target LPNs and the literal "*" are left out, and repeats are removed, so each
            // pile number is validated once.
            var targetLpnList = datas.Where(p => p.TargetLpn.IsNotEmpty() && p.TargetLpn != "*").Select(p => p.TargetLpn).Distinct().ToList();
            pileController.ValidateBatchPileData(targetLpnList);
            SubmitRidMove(datas, isAutoUnBind);

        }


        /// <summary>
        /// Everything below runs in one transaction scope. The bill, audit, execution, serial state
        /// changes and label moves are committed only when ts.Complete() is reached at the end.
        /// </summary>
        public virtual void SubmitRidMove(List<SubmitInvMoveDataRid> datas, bool isAutoUnBind)
        {
            var whCtl = Service.Resolve<WarehouseController>();
            var psls = this.Service.Resolve<PackingLabelSnService>();
            var invonhand = this.Service.Resolve<InvOnhandController>();
            var accUserIdList = new List<double>();
            accUserIdList.Add(AppRuntime.IdentityId);
            using (var ts = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // Labels are looked up by distinct scan number, so several rows that share a scan
                // number count once.
                var labels = Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(datas.Select(f => f.ScanNo).Distinct().ToList(), false);
                // Without auto-unbind, any scanned label that still has a parent package number
                // rejects the batch.
                if (labels.Any(f => f.PackageNo.IsNotEmpty() && !isAutoUnBind))
                    throw new ValidationException(@"扫描条码不能有上级条码".L10N());
                // Example: rows scanning A, A and B give 2 distinct numbers. If only one label
                // comes back, one of them is missing and the batch is rejected.
                if (labels.Count != datas.Select(f => f.ScanNo).Distinct().Count())
                    throw new ValidationException(@"扫描条码不存在或已作废".L10N());
                // Collects the serial data for every barcode in every row and validates it as in
                // storage before anything is moved.
                var snDatas = psls.GetLabelSnBaseDatas(datas.SelectMany(f => f.BarcodeList).ToList());
                psls.ValidateLabelSnInStorage(snDatas);

                if (isAutoUnBind)
                {
                    // Only scanned labels that still have a parent package are candidates for
                    // unbinding.
                    var snNos = labels.Where(p => p.PackageNo.IsNotEmpty()).Select(p => p.No).ToList();

                    var plExs = this.Query<PackingLabelEx>().Where(w => snNos.Contains(w.No) && w.PackageNo != string.Empty && w.PackageNo != null && w.PackingTypeId > 0).ToList();
                    Dictionary<double, List<double>> labelExDic = new Dictionary<double, List<double>>();
                    plExs.ForEach(pl =>
                    {
                        if (!labelExDic.ContainsKey(pl.PackingId))
                        {
                            labelExDic[pl.PackingId] = new List<double> { pl.PackageId };
                        }
                        else
                        {
                            if (!labelExDic[pl.PackingId].Contains(pl.PackageId))
                            {
                                labelExDic[pl.PackingId].Add(pl.PackageId);
                            }
                        }
                        //可能又包箱，箱里面有包需要处理多个
                        var pEntx = plExs.Where(w => w.No == pl.PackageNo && w.PackingTypeId > 0).ToList();
                        pEntx.ForEach(pl1 =>
                        {
                            if (!labelExDic.ContainsKey(pl1.PackingId))
                            {
                                labelExDic[pl1.PackingId] = new List<double> { pl1.PackageId };
                            }
                            else
                            {

                                if (!labelExDic[pl1.PackingId].Contains(pl1.PackageId))
                                {
                                    labelExDic[pl1.PackingId].Add(pl1.PackageId);
                                }
                            }
                        }
                        );
                    });
                    foreach (var pid in labelExDic.Keys)
                    {
                        Service.Resolve<ILabel>().LabelUnBinding(labelExDic[pid], false);
                    }
                }
                // Resolves the scanned labels down to their lowest-level labels so their
                // quantities can be compared.
                var lowestLabels = Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(labels.Select(f => f.No).ToList());
                //移动的时候 如果外箱扫码了
                if (isAutoUnBind && labels.All(p => !string.IsNullOrEmpty(p.PackageNo)))
                {
                    var cancelLowLables = lowestLabels.Where(p => labels.Select(k => k.No).Contains(p.No)).ToList();
                    if (labels.Sum(p => p.Qty) != cancelLowLables.Sum(p => p.Qty))
                    {
                        throw new ValidationException(@"扫描标签跟最下级标签数量不一致".L10N());
                    }
                }
                else
                {
                    // Otherwise all lowest labels are summed, so a scanned total of 100 must equal
                    // a lowest-level total of 100.
                    if (labels.Sum(p => p.Qty) != lowestLabels.Sum(p => p.Qty))
                    {
                        throw new ValidationException(@"扫描标签跟最下级标签数量不一致".L10N());
                    }
                }
                // The bill's warehouse comes from the first row, and target locations are looked
                // up in that warehouse.
                var ou = datas.FirstOrDefault().WarehouseId;
                var invmove = CreateBill(ou);
                // targetLocId and targetLpn are shared across the group loop and overwritten by
                // each group before use.
                double targetLocId = 0;
                var locBarcodes = new Dictionary<double, List<string>>();
                string targetLpn = string.Empty;
                int lineNo = 1;
                var targetLocCodeList = datas.Select(p => p.TargetLocCode).ToList();
                var targetLocs = whCtl.GetStorageLocationByCodes(targetLocCodeList, ou);
                var targetLocDic = targetLocs.ToDictionary(p => p.Code);
                var targetLocIdDic = targetLocs.ToDictionary(p => p.Id);
                var onhandIds = datas.Select(p => p.LotLpnOnhandId).Distinct().ToList();
                var onhandDic = invonhand.GetLotLpnOnhands(onhandIds, new EagerLoadOptions().LoadWith(BaseOnhand.StorageLocationProperty)).ToDictionary(p => p.Id);
                var isSameErp = Service.Resolve<IInvMove>().GetInvMoveIsSameErp();
                //按库存分组生成移动单
                datas.GroupBy(f => f.LotLpnOnhandId).ForEach(g =>
                {
                    onhandDic.TryGetValue(g.Key, out var onhand);
                    //生成移动单
                    var moveQty = g.Sum(p => p.Qty);
                    if (moveQty > onhand.AvailableQty)
                        throw new ValidationException(@"移动数量大于库存可用数".L10N());

                    // If rows in a group name different targets, only the first row's target
                    // location and LPN are used for the detail.
                    var data = g.First();
                    // Each group sets its own target location and lpn from its first row.
                    {
                        targetLocDic.TryGetValue(data.TargetLocCode, out var targetLoc);
                        whCtl.ValidateTargetLocationNotNull(targetLoc, data.TargetLocCode);
                        targetLpn = data.TargetLpn;
                        targetLocId = targetLoc.Id;

                    }
                    // When the same-ERP rule is on, the source location's ERP warehouse must equal
                    // the target location's ERP warehouse.
                    if (isSameErp)
                    {
                        targetLocIdDic.TryGetValue(targetLocId, out var targetLoc);
                        if (onhand.StorageLocation?.ErpWarehouseId != targetLoc?.ErpWarehouseId)
                            throw new ValidationException(@"库存移动必须是相同ERP子库【标签的ERP子库-{0}】间不同库位移动".L10nFormat(onhand.StorageLocation?.ErpWarehouse?.Name));
                    }
                    var barCodes = g.SelectMany(p => p.BarcodeList).ToList();
                    // Barcodes are collected per target location so that, after execution, each
                    // label can be moved to the location its group went to.
                    if (!locBarcodes.ContainsKey(targetLocId))
                        locBarcodes[targetLocId] = new List<string>();
                    locBarcodes[targetLocId].AddRange(barCodes);
                    var moveDetail = CreateMoveDetail(invmove, onhand, moveQty, targetLocId, data.TargetLpn, lineNo);
                    var itemInfo = Service.Resolve<ItemExtController>().GetItemStockData(moveDetail.ItemId);
                    // The item is looked up by the detail's ItemId. Serial records are created
                    // only for serialized items whose serial model is CTM.
                    if (itemInfo.IsSerialNumber.GetValueOrDefault() && itemInfo.SerialModel == SerialModel.CTM)  //唯一码，先创建SerialNumber再更新标签
                        CreateSn(barCodes, invmove, moveDetail);
                    lineNo++;
                });
                // The steps run in this order: save the bill in Create state, audit it, mark the
                // scanned serials as Moving, then execute it with the auto-unbind flag.
                invmove.InvState = InvState.Create;
                RepositoryFactory.Save(invmove);
                //审核移动单
                Service.Resolve<InventoryMoveController>().AuditInventoryMove(invmove);
                var scanSns = snDatas.Select(p => p.Sn).ToList();
                psls.UpdatePackingLabelSnState(scanSns, SNState.Moving);
                Service.Resolve<InventoryMoveController>().ExecuteInventoryMove(invmove, null, isAutoUnBind);
                //更新位置
                foreach (var locId in locBarcodes.Keys)
                    UpdateItemLabelLocation(scanSns.Where(s => locBarcodes[locId].Contains(s)).ToList(), locId);
                ts.Complete();
            }
        }

        /// <summary>
        /// 库存移动查询可分配量
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhandsForMoveAndAllocate(double? fromLocationId, double itemId, string fromlpn, string itemExtProp, string lotcode, string storerCode = "", string projectNo = "", string taskNo = "", OnhandState? onhandState = default)
        {
            // Positional call: the unused filters are passed as null, the boolean as false and the
            // last argument as an empty string. Each remaining argument is forwarded from this
            // method.
            return this.Service.Resolve<InvOnhandController>().GetLotLpnOnhands(null, null, fromLocationId, itemId, null, storerCode, fromlpn, projectNo, taskNo, false, onhandState, itemExtProp, lotcode, "");
        }







        /// <summary>
        /// Copies item, lot, source location, LPN, owner, project, task, state and extension
        /// properties from the on-hand record. It records the current AvailableQty, sets the move
        /// quantity and target, and links the detail to the bill by id and through the bill's
        /// detail list.
        /// </summary>
        private InventoryMoveDetail CreateMoveDetail(InventoryMove invmove, LotLpnOnhand lotLpnOnhand, decimal qty, double targetLocationId, string targetLpn, int lineNo)
        {
            //生成移动单详情
            var moveDetail = new InventoryMoveDetail();
            moveDetail.GenerateId();
            // The sequence number is stored as text. The caller increments it per group, starting
            // at 1.
            moveDetail.LineNo = lineNo.ToString();
            moveDetail.InvState = InvState.Create;
            moveDetail.ItemId = lotLpnOnhand.ItemId;
            moveDetail.Lot = lotLpnOnhand.Lot;
            moveDetail.SourceLocationId = lotLpnOnhand.StorageLocationId;
            moveDetail.SourceLpn = lotLpnOnhand.Lpn;
            moveDetail.AvailableQty = lotLpnOnhand.AvailableQty;
            moveDetail.StorerCode = lotLpnOnhand.StorerCode;
            moveDetail.ProjectNo = lotLpnOnhand.ProjectNo;
            moveDetail.TaskNo = lotLpnOnhand.TaskNo;
            moveDetail.OnhandState = lotLpnOnhand.State;
            moveDetail.ItemExtProp = lotLpnOnhand.ItemExtProp;
            moveDetail.ItemExtPropName = lotLpnOnhand.ItemExtPropName;
            moveDetail.LotLpnOnhandId = lotLpnOnhand.Id;
            moveDetail.Qty = qty;
            moveDetail.TargetLocationId = targetLocationId;
            moveDetail.TargetLpn = targetLpn;
            moveDetail.InventoryMoveId = invmove.Id;
            invmove.InventoryMoveDetailList.Add(moveDetail);
            return moveDetail;
        }
        /// <summary>
        /// 备件拆装移动专用
        /// </summary>
        public virtual void SubmitSparePartsReedIdData(List<SparePartRIDMoveModelBase> models, bool isAutoUnBind)
        {
            // Copies the listed fields one by one. Anything else on SubmitInvMoveDataRid keeps its
            // default value. The result then goes through the same entry validation as a normal
            // reel-ID submit.
            List<SubmitInvMoveDataRid> datas = new List<SubmitInvMoveDataRid>();
            models.ForEach(w =>
            {
                SubmitInvMoveDataRid data = new SubmitInvMoveDataRid();
                data.ScanNo = w.ScanNo;
                data.WarehouseId = w.WarehouseId;
                data.LotLpnOnhandId = w.LotLpnOnhandId;
                data.Qty = w.Qty;
                data.Lpn = w.Lpn;
                data.LocCode = w.LocCode;
                data.TargetLocCode = w.TargetLocCode;
                data.TargetLocId = w.TargetLocId;
                data.TargetLpn = w.TargetLpn;
                data.BarcodeList = w.BarcodeList;
                datas.Add(data);
            });
            SubmitReelIdMoveDatas(datas, isAutoUnBind);
        }

    }
}
