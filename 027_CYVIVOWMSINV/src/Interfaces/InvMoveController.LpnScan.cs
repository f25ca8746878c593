/*
 * Handles moving stock by LPN: scanning an LPN to list its movable on-hand rows, and submitting
 * LPN moves. MoveScanLpn narrows an LPN's on-hand rows to unfrozen, enabled, unallocated stock,
 * then runs MoveScanLpnCheck and a serial-number count check before returning display data.
 * CreateInvMoveAndTask turns one on-hand row into a one-line move bill and saves it. It then
 * validates quantities and LPNs, creates and finishes a task, and posts the inventory transaction,
 * in that order. SubmitLpnMoves loads the on-hand rows of every source LPN, checks them with
 * ValidateOnhands, and inside one WMS transaction scope builds the bill and updates pile records.
 */
using Newtonsoft.Json;
using CYVIVO.WMS.Labels;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.Receipt;
using CYVIVO.Warehouses;
using CYVIVO.Services;
using Invent = CYVIVO.Inventory;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using System;
using CYVIVO.Items;
using CYVIVO.WorkFlow.Base;
using CYVIVO.WMS.Shipment;
using System.Runtime.ExceptionServices;
using CYVIVO.CSM;
using CYVIVO.Inventory.Commom;
using static System.StringExtension;

namespace CYVIVO.WMS.INV.Interfaces
{
    #region 按LPN移动

    public partial class InvMoveController
    {
        /// <summary>
        /// Builds a move bill whose single detail line copies lotLpnOnhand, with quantity and
        /// target taken from data. The target location comes from locDic by TargetLocCode, so a
        /// code missing from locDic throws KeyNotFoundException. stockTransDic belongs to the
        /// caller and gains one entry per call, keyed by the new detail Id.
        /// </summary>
        private void CreateInvMoveAndTask(Invent.Onhands.LotLpnOnhand lotLpnOnhand, SubmitInvMoveData data, Dictionary<string, StorageLocation> locDic, Dictionary<double, StockTrans> stockTransDic, List<double> employeeIdList)
        {
            var service = AppRuntime.Service;
            var invMoveService = service.Resolve<InventoryMoveController>();
            var taskService = service.Resolve<TaskController>();
            var service2 = service.Resolve<InvTransactionController>();
            var packingLabelSnService = service.Resolve<PackingLabelSnService>();

            var invMove = this.CreateBill(data.WarehouseId);
            var invMoveDtl = new InventoryMoveDetail();
            invMoveDtl.GenerateId();
            invMoveDtl.LineNo = "1";
            // The line is marked finished at once because the task for it is created and finished
            // later in this same method.
            invMoveDtl.InvState = CYVIVO.WMS.INV.Move.InvState.Finish;
            invMoveDtl.ItemId = lotLpnOnhand.ItemId;
            invMoveDtl.Lot = lotLpnOnhand.Lot;
            invMoveDtl.SourceLocationId = lotLpnOnhand.StorageLocationId;
            invMoveDtl.SourceLpn = lotLpnOnhand.Lpn;
            invMoveDtl.AvailableQty = lotLpnOnhand.AvailableQty;
            invMoveDtl.StorerCode = lotLpnOnhand.StorerCode;
            invMoveDtl.ProjectNo = lotLpnOnhand.ProjectNo;
            invMoveDtl.TaskNo = lotLpnOnhand.TaskNo;
            invMoveDtl.OnhandState = lotLpnOnhand.State;
            invMoveDtl.ItemExtProp = lotLpnOnhand.ItemExtProp;
            invMoveDtl.ItemExtPropName = lotLpnOnhand.ItemExtPropName;
            invMoveDtl.LotLpnOnhandId = lotLpnOnhand.Id;
            invMoveDtl.Qty = data.Qty;
            invMoveDtl.TargetLocationId = locDic[data.TargetLocCode].Id;
            invMoveDtl.TargetLpn = data.TargetLpn;
            invMoveDtl.InventoryMoveId = invMove.Id;
            invMove.InventoryMoveDetailList.Add(invMoveDtl);


            var itemStockData = service.Resolve<ItemExtController>().GetItemStockData(invMoveDtl.ItemId);
            // Serial numbers are created and moved only for items flagged as serial-numbered with
            // the OutBound serial model, and only when barcodes were scanned; a null itemStockData
            // skips this.
            if (itemStockData != null && itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value && itemStockData.SerialModel == SerialModel.OutBound && data.BarcodeList.Count > 0)
            {
                var packingLabelSns = CreateSn(data.BarcodeList, invMove, invMoveDtl);
                // The new serial labels are set to OnShelves at the target location and target
                // LPN, so they follow the stock to its new place.
                packingLabelSnService.UpdatePackingLabelSns(packingLabelSns.Select(p => p.Id).ToList(), SNState.OnShelves, null, locDic[data.TargetLocCode].Id, data.TargetLpn, true);
            }

            RepositoryFactory.Save(invMove);
            ValitationSn(invMoveDtl, itemStockData, data);

            // Example: AvailableQty 10 and Qty 12 gives -2, so the move is rejected; Qty 10 gives
            // 0 and is allowed.
            if (lotLpnOnhand.AvailableQty - data.Qty < 0)
                throw new ValidationException(System.StringExtension.L10nFormat("产品编码{0}没有足够的库存进行库存移动操作,请修改移动数量!", lotLpnOnhand.Item.Code));

            // When source and target LPN are the same, the whole LPN must move. Example: Lpn "A",
            // TargetLpn "A", Qty 5 against an on-hand Qty of 8 throws. A source LPN of "*" skips
            // this check.
            if (!data.Lpn.IsNullOrEmpty() && data.Lpn != "*" && !data.TargetLpn.IsNullOrEmpty() && data.Lpn.Equals(data.TargetLpn) && data.Qty != lotLpnOnhand.Qty)
            {
                throw new ValidationException(System.StringExtension.L10nFormat("目标LPN{0}和来源LPN一致时，需要整LPN都移动", data.TargetLpn));
            }

            // Rejects a move whose target location and LPN both equal the source, since nothing
            // would change. A target code of "*" or an empty LPN skips the check.
            if (!string.IsNullOrEmpty(data.TargetLocCode) &&
                   data.TargetLocCode != "*" &&
                   data.TargetLocCode == data.LocCode &&
                   !string.IsNullOrEmpty(data.Lpn) &&
                   !string.IsNullOrEmpty(data.TargetLpn) &&
                   data.Lpn == data.TargetLpn)
            {
                throw new ValidationException(L10N("来源库位与目标库位不能完全一致"));
            }

            // Source and target on-hand state are the same, so the move changes only location and
            // LPN, never stock state.
            var stockTrans = new StockTrans()
            {
                FromLpn = invMoveDtl.SourceLpn,
                FromLocationId = invMoveDtl.SourceLocationId,
                FromOnhandState = invMoveDtl.OnhandState,
                ToLpn = data.TargetLpn,
                ToLocationId = locDic[data.TargetLocCode].Id,
                ToOnhandState = invMoveDtl.OnhandState,
                Qty = data.Qty
            };
            // Dictionary.Add throws if this detail Id is already a key in the caller's dictionary.
            stockTransDic.Add(invMoveDtl.Id, stockTrans);

            // The task data carries the whole shared stockTransDic, not just this line's entry.
            var taskCollectData = invMoveService.CreateTransactionData(invMove, invMoveDtl);
            taskCollectData.operationType = Invent.Task.OperationType.TaskSourceType2;
            taskCollectData.StockTransList = stockTransDic;
            taskCollectData.Item = invMoveDtl.Item;
            taskCollectData.Lot = invMoveDtl.Lot;

            taskCollectData.ItemExtProp = invMoveDtl.ItemExtProp;
            taskCollectData.ItemExtPropName = invMoveDtl.ItemExtPropName;

            taskService.CreateTask(taskCollectData);
            var baseTransactionData = invMoveService.GetTransData(invMove, invMoveDtl);
            var finishDatas = new List<TaskFinishData>();
            finishDatas.Add(new TaskFinishData()
            {
                OrderType = invMove.OrderType,
                EmployeeIdList = employeeIdList,
                BillDtlId = invMoveDtl.Id,
                TaskSourceId = invMoveDtl.Id,
                LotId = invMoveDtl.LotId,
                StockTrans = stockTrans
            });
            // The task is finished straight away, using the detail Id as both bill line and task
            // source, which is the same detail the task was created from above.
            taskService.FinishTask(finishDatas);

            // 执行库存交易并生成事务
            var commandDatas = new List<InvCollectData>();
            // State validation is turned off for this transaction (isValidateState is false).
            var commandData = new InvCollectData()
            {
                item = invMoveDtl.Item,
                lot = invMoveDtl.Lot,
                stockTrans = stockTrans,
                baseTransactionData = baseTransactionData,
                isValidateState = false,
                ItemExtProp = invMoveDtl.ItemExtProp,
                ItemExtPropName = invMoveDtl.ItemExtPropName
            };
            commandDatas.Add(commandData);
            // The stock quantities are posted last, after the bill is saved and its task is
            // finished.
            service2.InvTransaction(commandDatas);
        }

        [ApiService("按LPN移动：扫描LPN")]
        [return: ApiReturn("返回库存数据：List<PackOnhandData>")]
        public virtual List<PackOnhandData> MoveScanLpn(
            [ApiParameter("仓库")] double warehouseId,
            [ApiParameter("LPN")] string lpn)
        {
            //不能冻结和暂停
            var onhands = Query<Invent.Onhands.LotLpnOnhand>().Join<StorageLocation>((x, y) => x.StorageLocationId == y.Id && y.IsFrozen == false && y.State == State.Enable && 
                x.WarehouseId == warehouseId && x.Lpn == lpn && x.AvailableQty > 0 && x.FreezingQty == 0 && x.AllottedQty == 0).ToList(new EagerLoadOptions().LoadWithViewProperty());
            if (onhands.Count == 0)
                throw new ValidationException(L10N("没有库存[库存需没有被分配或冻结]"));
            // A single row in a zone that forbids manual shelving blocks the whole LPN.
            if (onhands.Any(f => !f.IsAllowManualGrounding))
                throw new ValidationException(L10N("LPN所在库区禁止人工上架"));
            // Throws if any LPN holding stock awaiting quality inspection breaks the inspection
            // rules.
            MoveScanLpnCheck(onhands);
            var itemStockDatas = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(onhands.Select(f => f.ItemId).ToList());

            // A null IsSerialNumber counts as false here.
            var seriItems = itemStockDatas.Where(p => p.IsSerialNumber.GetValueOrDefault() && p.SerialModel == SerialModel.OutBound).Select(f => f.ItemId).ToList();

            onhands.Where(f => SerialNumberCollecter.SerialNumberScanned(f.ItemId, f.Lot, seriItems)).ForEach(p =>
            {
                var snList = AppRuntime.Service.Resolve<PackingLabelExController>().GetLpnPackingLabelSns((p.Id));
                // Example: two OnShelves serial labels of Qty 1 each sum to 2; if the row's
                // AvailableQty is 3, the scan fails for that row's Id.
                if (snList.Where(f => f.SNState == SNState.OnShelves).Sum(f => f.Qty) != p.AvailableQty)
                    throw new ValidationException(L10nFormat("入库状态的序列号汇总数量≠库存可用数[库存Id{0}]", (object)p.Id));
            });
            return AppRuntime.Service.Resolve<InvFrozenController>().ReturnOnhandData(ViewType.OtherType, onhands);
        }
        /// <summary>
        /// Groups rows by LPN and checks only groups that contain a row in QualityInspection state.
        /// Each such LPN maps to its latest pallet record. Group keys are distinct, so the
        /// dictionary never gets a duplicate key.
        /// </summary>
        private Dictionary<string, AsnDisk> MoveScanLpnCheck(EntityList<Invent.Onhands.LotLpnOnhand> onhandsAll)
        {
            var dic = new Dictionary<string, AsnDisk>();
            onhandsAll.GroupBy(p => p.Lpn).ForEach(onhands =>
            {
                if (onhands.Any(f => f.State == Invent.Onhands.OnhandState.QualityInspection))
                {
                    // An LPN with uninspected stock must hold exactly one on-hand row.
                    if (onhands.Count() > 1)
                    {
                        throw new ValidationException(L10N("LPN下含有未质检的库存，该LPN下不能有多于一条库存数据"));
                    }

                    // Only the most recent pallet record for the LPN, ordered by CreateDate, is
                    // used.
                    var asnDisk = Query<AsnDisk>().Where(p => p.Lpn == onhands.Key).OrderByDescending(p => p.CreateDate).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                    if (asnDisk == null)
                    {
                        throw new ValidationException(L10N("该LPN在码盘明细中找不到数据"));
                    }
                    // Passes if the receipt detail is finished or its inspection state is
                    // Reported; otherwise the ASN number is reported in the error.
                    if (asnDisk.AsnDetailState != AsnState.Finish && asnDisk.AsnDetail.QuaInspectionState != CYVIVO.WMS.Inspections.QuaInspectionState.Reported)
                    {
                        throw new ValidationException(L10nFormat("最新一笔LPN关联的收货明细状态不是已报检、未报检之一[ASN单{0}]", asnDisk.AsnDetailAsnNo));
                    }

                    dic.Add(onhands.Key, asnDisk);
                }
            });
            return dic;
        }
    }

    #endregion


    #region 按LPN移动提交

    public partial class InvMoveController
    {
        /// <summary>
        /// Rejects the loaded rows for a submit: none found, any allotted or frozen quantity, or an
        /// uninspected LPN moved to a different LPN.
        /// </summary>
        private void ValidateOnhands(EntityList<Invent.Onhands.LotLpnOnhand> onhands, List<SubmitLpnMoveData> datas)
        {
            if (onhands.Count == 0)
            {
                throw new ValidationException(L10N("LPN库存不存在或不可用"));
            }

            if (onhands.Any(p => p.AllottedQty + p.FreezingQty > 0))
            {
                // The message always names the first submitted source LPN, whichever row was
                // allotted or frozen.
                throw new ValidationException(L10nFormat("LPN[{0}]库存已分配或冻结", datas.FirstOrDefault().SourceLpn));
            }

            if (onhands.Any(p => p.State == OnhandState.QualityInspection))
            {
                var lpns = onhands.Where(p => p.State == OnhandState.QualityInspection).Select(p => p.Lpn).Distinct().ToList();
                // Only lines whose source LPN holds uninspected stock must keep the same target
                // LPN; other lines may change LPN.
                if (datas.Where(p => lpns.Contains(p.SourceLpn)).Any(p => p.SourceLpn != p.TargetLpn))
                {
                    throw new ValidationException(L10N("未质检库存按LPN移动源LPN必须等于目标LPN"));
                }
            }
        }

        /// <summary>
        /// The warehouse is taken from the first line, so every line is treated as belonging to
        /// that warehouse.
        /// </summary>
        private void SubmitLpnMoves(List<SubmitLpnMoveData> datas)
        {
            var invOnhandService = AppRuntime.Service.Resolve<InvOnhandController>();
            var warehouseId = datas.FirstOrDefault().WarehouseId;
            var srcLpns = datas.Select(p => p.SourceLpn).Distinct().ToList();
            var eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWith(Invent.Onhands.LotLpnOnhand.LotProperty);
            eagerLoadOptions.LoadWithViewProperty();
            // 查询条件：
            // 1 根据明细的逻辑仓找库存 
            // 2 按LPN移动一次性会移动同一个LPN上的所有且禁止冻结和暂停会移动数据
            var onhands = invOnhandService.GetLotLpnOnHands(warehouseId, srcLpns, eagerLoadOptions);
            ValidateOnhands(onhands, datas);//检验源头数据

            // Bill creation, line handling and pile updates share one WMS transaction scope;
            // Complete is reached only if every step before it returned without throwing.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                var invMove = this.CreateBill(warehouseId);
                HandleSubmitLpnMoves(invMove, onhands, datas);

                var pileLpns = new List<string>();
                var pileService = AppRuntime.Service.Resolve<PileController>();
                var dstLpns = datas.Where(p => p.TargetLpn.IsNotEmpty()).Select(p => p.TargetLpn).Distinct().ToList();
                // With no uninspected stock, both source and target LPN piles are stamped with
                // this move bill's number as an inventory move.
                if (!onhands.Any(p => p.State == OnhandState.QualityInspection))
                {
                    pileLpns.AddRange(srcLpns);
                    pileLpns.AddRange(dstLpns);
                    pileService.UpdatePiles(pileLpns, invMove.No, BusinessType.InventoryMove);
                }
                else
                {
                    // With uninspected stock, the target piles keep the receiving bill number of
                    // the first source pile; if no pile is found, the bill number passed is null.
                    Pile pile = pileService.GetPiles(srcLpns).FirstOrDefault();
                    var billNo = pile?.BillNo;
                    pileService.UpdatePiles(dstLpns, billNo, BusinessType.Receive);
                }

                tran.Complete();
            }
        }
    }
    #endregion

}
