/*
 * Implements the pick-then-sort wave picking endpoints: validating a scanned packing label against
 * its lowest-level labels and the chosen pick stock, checking whether serial numbers were already
 * imported for a task, and submitting a picked task. ScanLabel and CheckWaveShippingOrderSnData
 * only read and validate. SubmitWavePickingTask passes to SubmitPickingTask. That method checks
 * the task, target location, pick stock and serial numbers inside one "WMS" transaction, then
 * writes the picking result onto the task's WavePlanAssign. The allotment action that
 * PickingWavePlanAssignData returns runs only after the transaction scope has closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.Warehouses;
using CYVIVO.Data.Transaction;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Task;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class WaveController : DomainController
    {
        /// <summary>
        /// Validates a scanned label and returns one entry per lowest-level label under the scanned
        /// label's root. It throws a ValidationException on the first failed check: missing label,
        /// mixed packing, a parent package (unless autoUnBind), no lowest labels, or no usable pick
        /// stock.
        /// </summary>
        [ApiService("波次拣货-先拣后分:扫描标签")]
        [return: ApiReturn("返回识别数据：ScanLabelReturnData")]
        public virtual List<ScanLabelReturnData> ScanLabel([ApiParameter("标签数据")] WaveLabelData waveLabelData, bool autoUnBind = false)
        {
            List<ScanLabelReturnData> rst = new List<ScanLabelReturnData>();
            var packingLabel = AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>().GetPackingLabel(waveLabelData.LabelNo);

            if (packingLabel == null)
            {
                throw new ValidationException("标签不存在!".L10N());
            }

            if (packingLabel.IsMixPacking)
            {
                throw new ValidationException("标签不能是混包".L10N());
            }

            // Without autoUnBind the scanned label must be top-level, so any label with a
            // PackageNo is rejected here.
            if (!autoUnBind)
            {
                if (!packingLabel.PackageNo.IsNullOrEmpty())
                {
                    throw new ValidationException("扫描的标签不能有上级条码".L10N());
                }
            }

            // Lowest labels are looked up by RootId, so scanning a child label still returns every
            // lowest label of the whole tree; the autoUnBind filter at the end narrows this.
            var lowestLabels = AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>().GetLowestLabelBaseDataExts(packingLabel.RootId);

            if (lowestLabels.Count == 0)
            {
                throw new ValidationException("最下级条码已作废".L10N());
            }

            // For serial-numbered items every lowest label needs its own serial record in the
            // Stored state. Comparing the two counts catches labels with no serial record.
            if (waveLabelData.IsSerialNumber)
            {
                var labelNos = lowestLabels.Select(a => a.No).ToList();
                var packingLabelSns = AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelSnService>().GetPackingLabelSns(labelNos, new EagerLoadOptions().LoadWithViewProperty());

                if (packingLabelSns.Count != labelNos.Count ||
                    packingLabelSns.Any(f => f.SNState != Common.SNState.Stored))
                    throw new ValidationException("最下级条码在序列号状态表不是入库".L10N());

                // The first serial record supplies the storer, LPN, project and task number for
                // the stock lookup.
                var packingLabelSn = packingLabelSns.First();

                var storageLocationId = packingLabelSns.First().StorageLocationId;

                // In location mode every serial record must sit at the pick location, the label
                // must not appear in the packing assignment table, and the stock lookup is
                // narrowed to that location and LPN.
                if (waveLabelData.IsLocation)
                {
                    if (packingLabelSns.Any(f => f.StorageLocationCode != waveLabelData.PickLocationCode))
                        throw new ValidationException("最下级条码的库位跟拣货库位不一致".L10N());

                    var assignCount = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingAssignCount(waveLabelData.LabelNo);
                    if (assignCount > 0)
                        throw new ValidationException("扫描的条码不能在包装分配表存在".L10N());

                    var onHandData = AppRuntime.Service.Resolve<CYVIVO.Inventory.Onhands.InvOnhandController>().GetLotLpnOnhands(
                        waveLabelData.WarehouseId, null, storageLocationId, packingLabel.ItemId.Value, null, packingLabelSn.StorerCode, packingLabelSn.Lpn, packingLabelSn.ProjectNo, packingLabelSn.TaskNo,
                        waveFilterOccupied: false, lotCode: packingLabel.Lot,
                        itemExtPropName: packingLabel.ItemExtPropName);

                    // The chosen PickOnhandId must be among the returned rows, not Disabled, with
                    // AvailableQty + AllottedQty above zero. For example, available 0 and allotted
                    // 5 still passes.
                    if (!onHandData.Any(f => f.State != Inventory.Onhands.OnhandState.Disabled
                                           && f.AvailableQty + f.AllottedQty > 0
                                           && f.Id == waveLabelData.PickOnhandId))
                        throw new ValidationException("找不到有效的拣货库存".L10N());

                }
                else
                {
                    // Without location mode the lookup passes no location and an empty LPN, but
                    // still uses the serial record's storer, project and task number.
                    var onHandData = AppRuntime.Service.Resolve<CYVIVO.Inventory.Onhands.InvOnhandController>().GetLotLpnOnhands(
                        waveLabelData.WarehouseId, null, null, packingLabel.ItemId.Value, null, packingLabelSn.StorerCode, "", packingLabelSn.ProjectNo, packingLabelSn.TaskNo,
                        waveFilterOccupied: false, lotCode: packingLabel.Lot,
                        itemExtPropName: packingLabel.ItemExtPropName);

                    if (!onHandData.Any(f => f.State != Inventory.Onhands.OnhandState.Disabled
                                           && f.AvailableQty + f.AllottedQty > 0
                                           && f.Id == waveLabelData.PickOnhandId))
                        throw new ValidationException("找不到有效的拣货库存".L10N());
                }
            }
            else
            {
                // Non-serial items are looked up by item, lot and extended property only, with
                // empty storer, LPN, project and task arguments.
                var onHandData = AppRuntime.Service.Resolve<CYVIVO.Inventory.Onhands.InvOnhandController>().GetLotLpnOnhands(
                        waveLabelData.WarehouseId, null, null, packingLabel.ItemId.Value, null, "", "", "", "",
                        waveFilterOccupied: false, lotCode: packingLabel.Lot,
                        itemExtPropName: packingLabel.ItemExtPropName);

                if (!onHandData.Any(f => f.State != Inventory.Onhands.OnhandState.Disabled
                                           && f.AvailableQty + f.AllottedQty > 0
                                           && f.Id == waveLabelData.PickOnhandId))
                    throw new ValidationException("找不到有效的拣货库存".L10N());
            }

            // Maps each lowest label into return data. ItemId.Value throws if a label has no item
            // id.
            lowestLabels.ForEach(f =>
            {
                var data = new ScanLabelReturnData()
                {
                    ItemId = f.ItemId.Value,
                    ItemExtPropName = f.ItemExtPropName,
                    LotCode = f.Lot,
                    No = f.No,
                    Qty = f.Qty,
                    ItemPackageRuleId = f.ItemPackageRuleId,
                    PackingTypeId = f.PackingTypeId,
                    PackageNo = f.PackageNo
                };

                rst.Add(data);
            });

            // With autoUnBind, scanning a child label L1 whose PackageNo is P returns siblings
            // that also point to P. No entry has PackageNo equal to L1, so the list is cut down to
            // the entry whose No is L1.
            if (autoUnBind && rst.Any(p => p.PackageNo != waveLabelData.LabelNo))
            {
                rst = rst.Where(p => p.No == waveLabelData.LabelNo).ToList();
            }
            return rst;
        }

        /// <summary>
        /// Public entry point; all the work and the transaction are in SubmitPickingTask.
        /// </summary>
        [ApiService("波次拣货-先拣后分:提交任务")]
        public virtual void SubmitWavePickingTask([ApiParameter("任务数据")] SubmitWavePickingData taskData)
        {
            SubmitPickingTask(taskData);
        }


        /// <summary>
        /// Throws if serial numbers have already been imported for the task's wave line; it returns
        /// quietly when the task, wave detail or stock data is missing or the item is not
        /// serial-numbered.
        /// </summary>
        [ApiService("波次拣货：检查序列号是否有导入数据")]
        public virtual void CheckWaveShippingOrderSnData([ApiParameter("任务Id")] double taskId)
        {
            TaskManagement task = RF.GetById<TaskManagement>(taskId);

            if (task != null)
            {
                var waveData = RF.GetById<WavePlanDetail>(task.BillDtlId);

                if (waveData != null)
                {
                    var itemData = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>().GetItemStockData(waveData.ItemId);

                    if (itemData?.IsSerialNumber == true)
                    {
                        // Globally serialised items are looked up by the wave plan detail id.
                        // Otherwise the lookup uses the wave plan id plus the AssignId of the
                        // task's source WavePlanAssign.
                        if (itemData.SerialModel == Common.SerialModel.Global)
                        {
                            var snDatas = AppRuntime.Service.Resolve<WavePlanController>().GetWavePlanSns(new List<double> { waveData.Id });

                            if (snDatas.Count > 0) throw new ValidationException("已导入数据，不需要扫描!".L10N());

                        }
                        else
                        {
                            var wave = RF.GetById<WavePlanAssign>(task.TaskSourceId);

                            if (wave != null)
                            {
                                var snDatas = AppRuntime.Service.Resolve<WavePlanController>().GetWavePlanSnByWavePlanAssignData(waveData.WavePlanId, wave.AssignId);

                                if (snDatas.Count > 0) throw new ValidationException("已导入数据，不需要扫描!".L10N());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The checks, the serial-record writes and the assign update all share one transaction.
        /// runAllotRule is captured inside it and invoked only after the scope is disposed. If any
        /// check throws, Complete is never reached and the action is never run.
        /// </summary>
        private void SubmitPickingTask(SubmitWavePickingData taskData)
        {
            Action runAllotRule = null;
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<TaskManagement>().Where(p => p.Id == taskData.TaskId).Execute();

                var taskManagement = RF.GetById<TaskManagement>(taskData.TaskId);

                if (taskManagement == null)
                    throw new ValidationException("任务数据不存在!".L10N());

                if (taskManagement.State != TaskState.Executeing)
                    throw new ValidationException("任务:{0}状态不是执行中!".L10nFormat(taskManagement.No));

                // Only the user recorded in the task's GetById may submit it.
                if (taskManagement.GetById != AppRuntime.IdentityId)
                    throw new ValidationException("任务领取人不是当前操作用户");

                // An empty ToLpn or "*" skips pile validation; any other value must pass
                // ValidatePileData.
                if (taskData.ToLpn.IsNotEmpty() && taskData.ToLpn != "*")
                {
                    AppRuntime.Service.Resolve<CYVIVO.Inventory.Piles.PileController>().ValidatePileData(taskData.ToLpn);
                }

                var toStorageLocation = ValidatePickStorageLocation(taskData);

                var waveAssign = RF.GetById<WavePlanAssign>(taskManagement.TaskSourceId, new EagerLoadOptions().LoadWithViewProperty());

                if (waveAssign == null) throw new ValidationException("任务:{0}的来源不是波次分配数据".L10nFormat(taskManagement.No));

                var pickOnhand = RF.GetById<CYVIVO.Inventory.Onhands.LotLpnOnhand>(taskData.PickOnhandId, new EagerLoadOptions().LoadWithViewProperty());

                if (pickOnhand == null)
                    throw new ValidationException("拣货库存不存在,请检查提交的任务:{0}数据!".L10nFormat(taskManagement.No));

                // When the pick comes from the stock the assignment already points to, only the
                // extra quantity is checked. For example, task Qty 10 and pick Qty 12 need
                // AvailableQty ≥ 2. Picking from other stock needs AvailableQty ≥ the full 12.
                if (taskData.PickOnhandId == waveAssign.LotLpnOnhandId)
                {
                    if (pickOnhand.AvailableQty < taskData.Qty - taskManagement.Qty) throw new ValidationException("拣货库存的可用数:{0}需要大于等于拣货数-任务数{1}".L10nFormat(pickOnhand.AvailableQty, taskData.Qty - taskManagement.Qty));
                }
                else
                {
                    if (pickOnhand.AvailableQty < taskData.Qty) throw new ValidationException("拣货库存的可用数:{0}需要大于等于拣货数:{1}".L10nFormat(pickOnhand.AvailableQty, taskData.Qty));
                }

                // Each SnList entry holds a scanned label (ScanSn) and its inner serial numbers.
                // These are flattened into one list of lowest-level numbers, which must all be
                // Stored and whose quantities must add up to the pick quantity.
                if (taskData.IsSerialNumber && taskData.SnList.Count > 0)
                {
                    var lowestNos = taskData.SnList.SelectMany(f => f.SnList.Select(a => a.Sn)).ToList();
                    var packingLabelSns = AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelSnService>().GetPackingLabelSns(lowestNos, new EagerLoadOptions().LoadWithViewProperty());

                    if (packingLabelSns.Count != lowestNos.Count ||
                        packingLabelSns.Any(f => f.SNState != Common.SNState.Stored))
                    {
                        throw new ValidationException("最下级条码在序列号状态表不是入库".L10N());
                    }
                    if (packingLabelSns.Sum(a => a.Qty) != taskData.Qty)
                    {
                        throw new ValidationException("最下级条码的数量不等于拣货数量".L10N());
                    }

                    var scanNos = taskData.SnList.Select(f => f.ScanSn).ToList();
                    var dbLowests = AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>().GetLowestLabelBaseDataExts(scanNos);

                    // The scanned labels' current lowest labels must be exactly the submitted
                    // serial numbers, in both directions. This rejects a label tree that changed
                    // after ScanLabel ran.
                    if (dbLowests.Count != packingLabelSns.Count ||
                       dbLowests.Any(f => !lowestNos.Contains(f.No)) ||
                       lowestNos.Any(f => !dbLowests.Select(a => a.No).Contains(f)))
                    {
                        throw new ValidationException("扫描的标签最下级条码已发生变化".L10N());
                    }

                    if (taskData.IsLocation)
                    {
                        var assignCount = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingAssignCount(scanNos);
                        if (assignCount > 0)
                            throw new ValidationException("扫描的条码不能在包装分配表存在".L10N());
                    }


                    // Lowest labels still bound to a package are unbound before the wave serial
                    // records are created and saved.
                    var bindNos = dbLowests.Where(p => !string.IsNullOrEmpty(p.PackageNo)).Select(p => p.No).ToList();
                    if (bindNos.Count > 0)
                    {
                        AppRuntime.Service.Resolve<PackingLabelExService>().UnBindingPackingLabels(bindNos, null, true);
                    }

                    var snDbDatas = CreateWaveSn(packingLabelSns, waveAssign);

                    RepositoryFactory.Save(snDbDatas);
                }

                // Location mode with no scanned serials falls back to imported serial numbers for
                // the task's bill and second detail number. Their total must equal the pick
                // quantity.
                if (taskData.IsLocation && taskData.SnList.Count == 0)
                {
                    var snDatas = AppRuntime.Service.Resolve<WavePlanController>().GetWavePlanSnByWavePlanAssignData(taskManagement.BillId, taskManagement.SecondBillDtlNo);

                    if (snDatas.Sum(f => f.Qty) != taskData.Qty)
                        throw new ValidationException("导入的序列号数量不等于拣货数量");

                    var lowestLabels = AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>().GetLabelBaseDatas(snDatas.Select(a => a.SN).ToList());
                    var rootEntities = AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>().GetPackingLabelRoots(snDatas.Select(a => a.SN).ToList());
                    rootEntities.ForEach(a =>
                    {
                        // Each root label must be fully covered by the imported serials. For
                        // example, root quantity 10 with imported lowest labels under it adding up
                        // to 6 is rejected.
                        if (lowestLabels.Where(b => b.RootId == a.Id).Sum(f => f.Qty) != a.Qty)
                        {
                            throw new ValidationException("导入序列号汇总数量跟最上级条码{0}数量不一致".L10nFormat(a.No));
                        }
                    });

                    var snDbDatas = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(snDatas.Select(a => a.SN).ToList());

                    if (snDbDatas.Count == 0) throw new ValidationException("导入的条码在序列号状态表不存在".L10N());
                    // Every imported serial's lot, warehouse, project, state, task number and
                    // storer must match the pick stock row.
                    if (snDbDatas.Any(f =>
                        f.Lot != pickOnhand.LotCode || f.WarehouseId != pickOnhand.WarehouseId
                        || f.ProjectNo != pickOnhand.ProjectNo || f.OnhandState != pickOnhand.State || f.TaskNo != pickOnhand.TaskNo || f.StorerCode != pickOnhand.StorerCode))
                        throw new ValidationException("导入的序列号库存属性跟拣货库存的不一致".L10N());

                }

                // Records where the pick came from, where it went and who picked it. PickingQty is
                // then set to the submitted quantity, replacing any earlier value.
                waveAssign.PickingStorageLocationId = pickOnhand.StorageLocationId;
                waveAssign.PickingLpn = pickOnhand.Lpn;
                waveAssign.PickingLotId = pickOnhand.LotId;

                waveAssign.TargetStorageLocationId = toStorageLocation.Id;
                waveAssign.PickingLotLpnOnhandId = pickOnhand.Id;

                waveAssign.TargetLpn = taskData.ToLpn;
                waveAssign.PickerId = AppRuntime.IdentityId;
                waveAssign.PickingDate = DateTime.Now;


                if (!waveAssign.PickingQty.HasValue) waveAssign.PickingQty = 0M;

                waveAssign.PickingQty = taskData.Qty;

                RepositoryFactory.Save(waveAssign);

                // PickingWavePlanAssignData receives the assign id, and the returned action is
                // kept so that it runs after commit.
                runAllotRule = AppRuntime.Service.Resolve<WavePlanController>().PickingWavePlanAssignData(taskManagement.BillId, new List<double>() { waveAssign.Id });

                ts.Complete();
            }
            runAllotRule?.Invoke();
        }

        /// <summary>
        /// Resolves the target location and rejects it if the lookup returns null or it does not
        /// allow manual grounding. ValidateIsFocusLocation then checks it before the location is
        /// returned.
        /// </summary>
        private CYVIVO.Warehouses.StorageLocation ValidatePickStorageLocation(SubmitWavePickingData submitData)
        {
            var warehouseContr = AppRuntime.Service.Resolve<WarehouseController>();
            var tooLoc = warehouseContr.GetEffectiveLocation(submitData.WarehouseId, submitData.ToLocCode, true);

            if (tooLoc == null)
                throw new ValidationException("目标库位:{0}不存在或已禁用或已冻结".L10nFormat(submitData.ToLocCode));

            if (!tooLoc.IsAllowManualGrounding)
                throw new ValidationException("目标库位:{0}不允许人工上架".L10nFormat(submitData.ToLocCode));


            warehouseContr.ValidateIsFocusLocation(submitData.WarehouseId, submitData.ToLocCode);

            return tooLoc;
        }

    }
}
