/*
 * Moves inventory by LPN (license plate) or by storage location through API calls. SubmitLpnMove
 * checks the request fields and runs pile validation on the target LPNs before calling
 * SubmitLpnMoves. SubmitLocMove checks the warehouse, source code and target location before
 * calling SubmitLocMoves. HandleSubmitLpnMoves turns each on-hand record into a bill detail and a
 * move task. It then finishes all tasks in one batch, posts the inventory transactions, saves the
 * bill and points the receipt SN and receipt records at the new LPN and location.
 * CreateBillByOnhands only builds a bill in the Create state inside a database transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Api;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Core; 
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.INV.Move;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.Resources;
using CYVIVO.Inventory;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.INV.Move;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvMoveController : DomainController, IInvMove
    {
        void HandleSubmitLpnMoves(InventoryMove bill, EntityList<LotLpnOnhand> onhands, List<SubmitLpnMoveData> datas)
        {
            var warehouseController = AppRuntime.Service.Resolve<CYVIVO.Warehouses.WarehouseController>();
            var invMoveController = AppRuntime.Service.Resolve<InventoryMoveController>();
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            var transController = AppRuntime.Service.Resolve<InvTransactionController>();
            var itemStockController = AppRuntime.Service.Resolve<ItemExtController>();
             //根据LPN获取到收货单
            var dic = MoveScanLpnCheck(onhands);
            //库位缓存
            var locDic = new Dictionary<string, StorageLocation>();
            // A single list holding the current identity is shared by every TaskFinishData built
            // below.
            var employeeIds = new List<double>() { AppRuntime.IdentityId };
            //移动明细行号
            int lineNo = 1;
            var invCollectDataList = new List<InvCollectData>();
            var taskRfs = new List<TaskFinishData>();
            // Stock settings are loaded once for the distinct item ids; ToDictionary requires each
            // returned ItemId to be unique.
            var itemStockData = itemStockController.GetItemStockData(onhands.Select(p => p.ItemId).Distinct().ToList());
            var itemStockDic = itemStockData.ToDictionary(p => p.ItemId);
            foreach (var onhand in onhands)
            {
                // This dictionary is created fresh for each on-hand record, so each task carries
                // only its own detail's stock transaction, keyed by the detail id.
                var stockTranDic = new Dictionary<double, StockTrans>();//任务库存事务数据字典
                // The first entry whose SourceLpn equals the on-hand LPN supplies the target, so
                // repeated source LPNs in the request all use the first entry's target.
                var data = datas.FirstOrDefault(p => p.SourceLpn == onhand.Lpn);
                if (!locDic.ContainsKey(data.TargetLocCode))
                {
                    // On a cache miss the location is fetched for this entry's warehouse and code,
                    // then validated before it is cached.
                    var location = warehouseController.GetEffectiveLocation(data.WarehouseId, data.TargetLocCode, true);
                    warehouseController.ValidateTargetLocationNotNull(location, data.TargetLocCode);
                    locDic.Add(data.TargetLocCode, location);
                }
                var billDtl = CreateBillDtl(onhand, locDic[data.TargetLocCode].Id, data.TargetLpn);
                //明细行号为数字，在多个任务产生时需要依据其进行排序
                billDtl.LineNo = lineNo.ToString();
                // Numbers start at 1 and rise by one per record, so three records get "1", "2" and
                // "3".
                lineNo++;
                bill.InventoryMoveDetailList.Add(billDtl);
                //如果SN按lpn扫描，则需要设置sn参照信息
                if (onhand.Lpn != "*" && itemStockDic.ContainsKey(onhand.ItemId))
                {
                     ValitationSnByLpn(itemStockDic[onhand.ItemId], onhand.Lpn, bill, billDtl, onhand);
                }
                var baseTransData = invMoveController.GetTransData(bill, billDtl);
                // The whole on-hand quantity moves from its current location and LPN to the target
                // ones, with the on-hand state kept the same on both sides.
                var stockTran = new StockTrans
                {
                    FromLpn = onhand.Lpn,
                    FromLocationId = onhand.StorageLocationId,
                    FromOnhandState = onhand.State,
                    ToLpn = data.TargetLpn,
                    ToLocationId = locDic[data.TargetLocCode].Id,
                    ToOnhandState = onhand.State,
                    Qty = onhand.Qty
                };
                // Collected data is not posted here; all lines are posted together by
                // InvTransaction after the tasks are finished.
                var invCollectData = new InvCollectData
                {
                    item = billDtl.Item,
                    lot = billDtl.Lot,
                    stockTrans = stockTran,
                    baseTransactionData = baseTransData,
                    isValidateState = false,  //此位置不检查异常警示状态
                    ItemExtProp = billDtl.ItemExtProp,
                    ItemExtPropName = billDtl.ItemExtPropName,
                    isNotCheckNone = true
                };
                invCollectDataList.Add(invCollectData);
                stockTranDic.Add(billDtl.Id, stockTran);
                //任务处理：创建任务及完成
                var taskMoveCollectData = invMoveController.CreateTransactionData(bill, billDtl);
                taskMoveCollectData.operationType = OperationType.物料移动作业;
                taskMoveCollectData.StockTransList = stockTranDic;
                taskMoveCollectData.Item = billDtl.Item;
                taskMoveCollectData.Lot = billDtl.Lot;
                taskMoveCollectData.ItemExtProp = billDtl.ItemExtProp;
                taskMoveCollectData.ItemExtPropName = billDtl.ItemExtPropName;
                taskController.CreateTask(taskMoveCollectData);
                // BillDtlId and TaskSourceId both take the detail id, and the same stock
                // transaction object as the task is reused.
                taskRfs.Add(new TaskFinishData
                {
                    OrderType = bill.OrderType,
                    EmployeeIdList = employeeIds,
                    BillDtlId = billDtl.Id,
                    TaskSourceId = billDtl.Id,
                    LotId = billDtl.LotId,
                    StockTrans = stockTran
                });
            }
            // Finishing is skipped only when onhands is empty; in that case an empty collection is
            // still posted and the bill is saved.
            if (taskRfs.Count > 0)
            {
                taskController.FinishTask(taskRfs);
            }
            // Postings run after all tasks are finished and before the bill is saved.
            transController.InvTransaction(invCollectDataList);

            RepositoryFactory.Save(bill);
            // Receipt records are updated last, using the target locations cached during the loop.
            OnhandsHandle(dic, datas, locDic);
        }

        public virtual InventoryMove CreateBillByOnhands(List<SubmitLpnMoveData> datas, EntityList<LotLpnOnhand> onhands, bool isAuto = false)
        {
            var warehouseController = AppRuntime.Service.Resolve<CYVIVO.Warehouses.WarehouseController>();
            // The bill's warehouse comes from the first request entry, while each location lookup
            // uses its own entry's WarehouseId.
            var warehouseId = datas.FirstOrDefault().WarehouseId;
            var locDic = new Dictionary<string, StorageLocation>();
            // Complete is called only after the save, so an exception from a lookup or validation
            // leaves the block without completing the scope.
            using (var tran = CYVIVO.Data.DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                var bill = CreateBill(warehouseId);
                // The bill and each detail start in the Create state, and isAuto is stored as
                // IsAutomated; no task or inventory transaction is created here.
                bill.InvState = InvState.Create;
                bill.IsAutomated = isAuto;
                int lineNo = 1;
                foreach (var onhand in onhands)
                {
                    var data = datas.FirstOrDefault(p => p.SourceLpn == onhand.Lpn);
                    if (!locDic.ContainsKey(data.TargetLocCode))
                    {
                        var location = warehouseController.GetEffectiveLocation(data.WarehouseId, data.TargetLocCode, true);
                        warehouseController.ValidateTargetLocationNotNull(location, data.TargetLocCode);
                        locDic.Add(data.TargetLocCode, location);
                    }
                    var billDtl = CreateBillDtl(onhand, locDic[data.TargetLocCode].Id, data.TargetLpn);
                    billDtl.InvState = InvState.Create;
                    billDtl.LineNo = lineNo.ToString();
                    lineNo++;
                    bill.InventoryMoveDetailList.Add(billDtl);
                }
                RepositoryFactory.Save(bill);
                tran.Complete();
                return bill;
            }
        }

        void OnhandsHandle(Dictionary<string, AsnDisk> dic, List<SubmitLpnMoveData> datas, Dictionary<string, StorageLocation> locDic)
        {
            // Nothing is done when no scanned LPN was mapped to a receipt record.
            if (dic.Count > 0)
            {
                var lpns = dic.Select(p => p.Key).ToList();
                var asnDtlIds = dic.Select(p => p.Value.AsnDetailId).Distinct().ToList();
                // SN rows are loaded in one query for all mapped LPNs, narrowed to the receipt
                // detail ids of those records.
                var asnsns = this.Query<AsnSn>().Where(p => lpns.Contains(p.Lpn) && asnDtlIds.Contains(p.AsnDetailId)).ToList();
                lpns.ForEach(p =>
                {
                    var data = datas.FirstOrDefault(f => f.SourceLpn == p);
                    var newLpn = data.TargetLpn;
                    // For each source LPN, its SN row ids are rewritten to the target LPN in a
                    // single bulk update.
                    var sns = asnsns.Where(f => f.Lpn == p).Select(f => f.Id).Distinct().ToList();
                    var expression = CYVIVO.Core.Common.ExpressionEx.CreateContainsExpression<AsnSn>(sns, "x", "Id");
                    CYVIVO.Domain.DB.Update<AsnSn>().Set(f => f.Lpn, newLpn).Where(expression).Execute();
                    var asnDisk = dic.GetValue(p);
                    if (asnDisk != null)
                    {
                        asnDisk.Lpn = newLpn;
                        // An existing grounding LPN follows the new LPN, and an empty one stays
                        // empty unless a location branch below sets it.
                        if (asnDisk.GroudingLpn.IsNotEmpty())
                            asnDisk.GroudingLpn = newLpn;
                        var location = locDic.GetValue(data.TargetLocCode);
                        // Example: with L1 moved to L2 at non-temporary location 500, the record
                        // gets Lpn L2, advised and grounding location 500 and grounding LPN L2; at
                        // a temporary location the grounding flag, location and LPN are cleared
                        // instead.
                        if (location != null)
                        {
                            asnDisk.AdviseStorageLocationId = location.Id;
                            if (!location.IsTemporary)
                            {
                                asnDisk.IsGrounding = true;
                                asnDisk.GroundingStorageLocationId = location.Id;
                                asnDisk.GroudingLpn = newLpn;
                            }
                            else
                            {
                                asnDisk.IsGrounding = false;
                                asnDisk.GroundingStorageLocationId = null;
                                asnDisk.GroudingLpn = string.Empty;
                            }
                        }
                        RepositoryFactory.Save(asnDisk);
                    }
                });
            }
        }

        /// <summary>
        /// 按LPN库存信息移动
        /// </summary>
        [ApiService("按LPN移动：提交LPN库存移动")]
        public virtual void SubmitLpnMove([ApiParameter("LPN库存移动提交信息")]List<CYVIVO.WMS.INV.Interfaces.Datas.SubmitLpnMoveData> datas)
        {
            // Field checks run before the empty-list check; on an empty list every Any returns
            // false, so the empty-submission error is still raised.
            if (datas.Any(f => f.WarehouseId <= 0))
                throw new ValidationException("仓库不能为空".L10N());
            if (datas.Any(f => f.SourceLpn.IsNullOrEmpty()))
                throw new ValidationException("源LPN不能为空".L10N());
            if (datas.Any(f => f.TargetLocCode.IsNullOrEmpty()))
                throw new ValidationException("目标库位不能为空".L10N());
            if (datas.Count == 0)
                throw new ValidationException("提交信息为空".L10N());
            var pileController = AppRuntime.Service.Resolve<PileController>();
            //检查LPN不能重复
            var lpns = datas.Where(p => p.TargetLpn.IsNotEmpty() && p.TargetLpn != "*").Select(p => p.TargetLpn).Distinct().ToList();
            pileController.ValidateBatchPileData(lpns);
            SubmitLpnMoves(datas);
        }


        /// <summary>
        /// 库位库存移动
        /// </summary>
        [ApiService("按库位移动：提交库位库存移动")]
        public virtual void SubmitLocMove([ApiParameter("LPN库存移动提交信息")]CYVIVO.WMS.INV.Interfaces.Datas.SubmitLocMoveData data)
        {
            if (data.WarehouseId <= 0)
                throw new ValidationException("仓库不能为空".L10N());
            if (data.SourceLocCode.IsNullOrEmpty())
                throw new ValidationException("源库位不能为空".L10N());
            var warehouseController = AppRuntime.Service.Resolve<CYVIVO.Warehouses.WarehouseController>();
            //校验目标库位
            warehouseController.ValidateTargetLocationNotNull(data.TargetLocCode);
            SubmitLocMoves(data);
        }
    }
}
