/*
 * Applies a worker's submission of one allocation task to its detail line. It may split off the
 * unsubmitted remainder, moves the line to the submitted lot and LPN on-hand records, and adds a
 * new line for each extra on-hand. Quantities come either from the submitted quantity or from
 * summing the packing-label rows that match each on-hand's location, warehouse and lot code. Each
 * change to allotted stock is queued as an InvCollectData record. Those records are posted through
 * AllotInvTransaction only after the details and the allocation header are saved.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using Newtonsoft.Json.Linq;
using CYVIVO.WorkFlow.Base;
using Newtonsoft.Json;
using CYVIVO.Rbac;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.INV;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.INV.Trans;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.Packages;
using CYVIVO.Common;
using CYVIVO.WMS.INV.Interfaces.Datas;
using System.Data;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvAllocateController
    {
        /// <summary>
        /// data carries the submitted quantity and target LPN, and task carries the task's planned
        /// quantity. dtl is the detail being worked, lotLpnhands are the on-hands picked from, and
        /// labelSns are the labels whose quantities are summed per on-hand. Returns the lines it
        /// updated or created.
        /// </summary>
        private List<InventoryAllocateDetail> HandleAllotTaskData_New(SubmitAllocateTaskData_New data, TaskManagement task, InventoryAllocate invallocate, InventoryAllocateDetail dtl, EntityList<LotLpnOnhand> lotLpnhands, EntityList<PackingLabelSn> labelSns, ItemStockData itemStockData, double toLocId)
        {
            var invAllocatetrans = AppRuntime.Service.Resolve<AllocateTransactionController>();
            var allocateCtl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            // allocateQty is the quantity this submission answers for. It starts as the line's
            // whole assigned quantity and becomes data.Qty when the line is split below.
            decimal allocateQty = dtl.AssignQty;
            var employeeCtl = AppRuntime.Service.Resolve<CYVIVO.Resources.Employees.EmployeeController>();
            // This code is stamped on every task created and every allotment record queued below.
            var employeeCode = employeeCtl.GetEmployeeCodeById(AppRuntime.IdentityId);
            // On a partial submission, the unsubmitted part moves to a new detail with its own
            // task. Example: AssignQty 10, task.Qty 10 and data.Qty 6 give a new line with
            // AssignQty 4 and set allocateQty to 6. dtl.AssignQty itself is left for a branch
            // below to set.
            if (data.Qty < task.Qty)
            {
                var newDtl = new InventoryAllocateDetail();
                newDtl.Clone(dtl);
                newDtl.GenerateId();
                var maxDId = invallocate.InventoryAllocateDetailList.Count == 0 ? 0 : invallocate.InventoryAllocateDetailList.Max(p => int.Parse(p.LineNo));
                newDtl.LineNo = (maxDId + 1).ToString();
                newDtl.AssignQty = dtl.AssignQty - data.Qty;
                newDtl.InventoryAllocateId = invallocate.Id;
                invallocate.InventoryAllocateDetailList.Add(newDtl);
                RepositoryFactory.Save(newDtl);
                allocateCtl.InvAllocateCreateTask(newDtl, employeeCode);
                allocateQty = data.Qty;
            }

            var invCollectDatas = new List<InvCollectData>();
            var details = new List<InventoryAllocateDetail>();
            // The branches are tested in order and at most one runs. An empty lotLpnhands
            // satisfies All, so it reaches this branch when the submitted quantity exceeds
            // allocateQty, and otherwise the last one.
            if (lotLpnhands.All(p => p.Id == dtl.LotLpnOnhandId) && data.Qty > allocateQty)
            {
                // When more is picked than allotted, the extra is recorded as AllotRemove.
                // Example: allocateQty 10 and data.Qty 12 record 2. After a split allocateQty
                // equals data.Qty, so this branch cannot follow one.
                invCollectDatas.Add(AddAllotInvCollectData(invallocate, dtl, data.Qty - allocateQty, TransactionType.AllotRemove, employeeCode));
                dtl.AssignQty = data.Qty;
                dtl.TargetLocationId = toLocId;
                dtl.TargetLpn = data.ToLpn;
                dtl.SourceErpWarehouseId = RF.GetById<StorageLocation>(dtl.SourceStorageLocationId)?.ErpWarehouseId;
                dtl.ToErpWarehouseId = RF.GetById<StorageLocation>(toLocId)?.ErpWarehouseId;
                // dtl may be a different instance from the matching entry in the allocation's
                // list. The same values are therefore copied onto each list entry with its Id, so
                // the header save carries them.
                invallocate.InventoryAllocateDetailList.Where(p => p.Id == dtl.Id).ForEach(p =>
                {
                    p.AssignQty = dtl.AssignQty;
                    p.TargetLocationId = toLocId;
                    p.TargetLpn = data.ToLpn;
                    p.SourceErpWarehouseId = dtl.SourceErpWarehouseId;
                    p.ToErpWarehouseId = dtl.ToErpWarehouseId;
                });
                details.Add(dtl);
            }
            else if (lotLpnhands.Count > 0 && !lotLpnhands.Any(p => p.Id == dtl.LotLpnOnhandId))
            {
                // The line's old on-hand is released by queuing its allotted quantity, negated,
                // under AllotAdd, before the line is moved to the first submitted on-hand.
                invCollectDatas.Add(AddAllotInvCollectData(invallocate, dtl, -allocateQty, TransactionType.AllotAdd, employeeCode));
                // This branch runs only when lotLpnhands holds at least one on-hand, so First
                // always finds one.
                var onhand = lotLpnhands.First();
                // The line's new quantity is this on-hand's label total, not data.Qty.
                var labelSnsQty = labelSns.Where(p => p.StorageLocationId == onhand.StorageLocationId && p.WarehouseId == onhand.WarehouseId && p.Lot == onhand.LotCode).Sum(p => p.Qty);
                dtl.LotLpnOnhandId = onhand.Id;
                dtl.LotLpnOnhand = onhand;
                dtl.Lpn = onhand.Lpn;
                dtl.SourceStorageLocationId = onhand.StorageLocationId;
                dtl.OnhandState = onhand.State;
                dtl.LotId = onhand.LotId;
                dtl.Lot = onhand.Lot;
                dtl.LotCode = onhand.LotCode;
                dtl.ItemExtProp = onhand.ItemExtProp;
                dtl.ItemExtPropName = onhand.ItemExtPropName;
                dtl.StorerCode = onhand.StorerCode;
                dtl.ProjectNo = onhand.ProjectNo;
                dtl.TaskNo = onhand.TaskNo;
                dtl.AssignQty = labelSnsQty;
                dtl.TargetLocationId = toLocId;
                dtl.TargetLpn = data.ToLpn;
                dtl.SourceErpWarehouseId = RF.GetById<StorageLocation>(dtl.SourceStorageLocationId)?.ErpWarehouseId;
                dtl.ToErpWarehouseId = RF.GetById<StorageLocation>(toLocId)?.ErpWarehouseId;
                invallocate.InventoryAllocateDetailList.Where(t => t.Id == dtl.Id).ForEach(t =>
                {
                    t.LotLpnOnhandId = onhand.Id;
                    t.LotLpnOnhand = onhand;
                    t.Lpn = onhand.Lpn;
                    t.SourceStorageLocationId = onhand.StorageLocationId;
                    t.OnhandState = onhand.State;
                    t.LotId = onhand.LotId;
                    t.Lot = onhand.Lot;
                    t.LotCode = onhand.LotCode;
                    t.ItemExtProp = onhand.ItemExtProp;
                    t.ItemExtPropName = onhand.ItemExtPropName;
                    t.StorerCode = onhand.StorerCode;
                    t.ProjectNo = onhand.ProjectNo;
                    t.TaskNo = onhand.TaskNo;
                    t.AssignQty = labelSnsQty;
                    // This is called inside the loop, so one Allot record for the new on-hand is
                    // queued per list entry that shares dtl's Id.
                    invCollectDatas.Add(AddAllotInvCollectData(invallocate, dtl, dtl.AssignQty, TransactionType.Allot, employeeCode));
                    t.TargetLocationId = toLocId;
                    t.TargetLpn = data.ToLpn;
                    t.SourceErpWarehouseId = dtl.SourceErpWarehouseId;
                    t.ToErpWarehouseId = dtl.ToErpWarehouseId;
                });
                details.Add(dtl);
                if (lotLpnhands.Count > 1)
                {
                    var otherHands = lotLpnhands.Where(p => p.Id != onhand.Id).ToList();
                    // remainQty is how much of the submitted quantity the lots so far leave
                    // uncovered. It is checked before each further lot is used.
                    var remainQty = data.Qty - dtl.AssignQty;
                    otherHands.ForEach(hand =>
                    {
                        // Example: data.Qty 10 with a first lot of 6 leaves 4. A second lot of 5
                        // is still taken and leaves -1, and a third lot then throws.
                        if (remainQty <= 0)
                        {
                            throw new ValidationException("明细剩余未分配数量小于0".L10N());
                        }
                        labelSnsQty = labelSns.Where(p => p.StorageLocationId == hand.StorageLocationId && p.WarehouseId == hand.WarehouseId && p.Lot == hand.LotCode).Sum(p => p.Qty);
                        var newInvDtl = new InventoryAllocateDetail();
                        newInvDtl.Clone(dtl);
                        newInvDtl.GenerateId();
                        var maxDId = invallocate.InventoryAllocateDetailList.Count == 0 ? 0 : invallocate.InventoryAllocateDetailList.Max(p => int.Parse(p.LineNo));
                        newInvDtl.LineNo = (maxDId + 1).ToString();
                        newInvDtl.AssignQty = labelSnsQty;
                        newInvDtl.InventoryAllocateId = invallocate.Id;
                        invallocate.InventoryAllocateDetailList.Add(newInvDtl);
                        // The clone is saved and its task created before the lot fields below are
                        // set, so both see the values copied from dtl. The save of details at the
                        // end writes the updated fields.
                        RepositoryFactory.Save(newInvDtl);
                        allocateCtl.InvAllocateCreateTask(newInvDtl, employeeCode);
                        remainQty -= newInvDtl.AssignQty;
                        newInvDtl.LotLpnOnhandId = hand.Id;
                        newInvDtl.LotLpnOnhand = hand;
                        newInvDtl.LotCode = hand.LotCode;
                        newInvDtl.Lpn = hand.Lpn;
                        newInvDtl.SourceStorageLocationId = hand.StorageLocationId;
                        newInvDtl.OnhandState = hand.State;
                        newInvDtl.LotId = hand.LotId;
                        newInvDtl.Lot = hand.Lot;
                        newInvDtl.LotCode = hand.LotCode;
                        newInvDtl.ItemExtProp = hand.ItemExtProp;
                        newInvDtl.ItemExtPropName = hand.ItemExtPropName;
                        newInvDtl.StorerCode = hand.StorerCode;
                        newInvDtl.ProjectNo = hand.ProjectNo;
                        newInvDtl.TaskNo = hand.TaskNo;
                        newInvDtl.AssignQty = labelSnsQty;
                        newInvDtl.TargetLpn = data.ToLpn;
                        newInvDtl.TargetLocationId = toLocId;
                        newInvDtl.SourceErpWarehouseId = RF.GetById<StorageLocation>(hand.StorageLocationId)?.ErpWarehouseId;
                        // The target warehouse is looked up again per lot. The source warehouse is
                        // taken from this lot's location.
                        newInvDtl.ToErpWarehouseId = RF.GetById<StorageLocation>(toLocId)?.ErpWarehouseId;
                        // The clone was just added to the list, so this matches the entry added
                        // above and gives it the same lot fields.
                        invallocate.InventoryAllocateDetailList.Where(t => t.Id == newInvDtl.Id).ForEach(t =>
                        {
                            t.LotLpnOnhandId = hand.Id;
                            t.LotLpnOnhand = hand;
                            t.Lpn = hand.Lpn;
                            t.SourceStorageLocationId = hand.StorageLocationId;
                            t.OnhandState = hand.State;
                            t.LotId = hand.LotId;
                            t.Lot = hand.Lot;
                            t.ItemExtProp = hand.ItemExtProp;
                            t.ItemExtPropName = hand.ItemExtPropName;
                            t.StorerCode = hand.StorerCode;
                            t.ProjectNo = hand.ProjectNo;
                            t.TaskNo = hand.TaskNo;
                            t.AssignQty = labelSnsQty;
                            // One Allot record for the new line's quantity is queued for each
                            // matching list entry.
                            invCollectDatas.Add(AddAllotInvCollectData(invallocate, newInvDtl, newInvDtl.AssignQty, TransactionType.Allot, employeeCode));
                            t.TargetLpn = data.ToLpn;
                            t.TargetLocationId = toLocId;
                            t.SourceErpWarehouseId = newInvDtl.SourceErpWarehouseId;
                            // dtl's target warehouse was looked up from the same toLocId, so it
                            // equals newInvDtl's.
                            t.ToErpWarehouseId = dtl.ToErpWarehouseId;
                        });
                        details.Add(newInvDtl);
                    });
                }
            }
            else if (lotLpnhands.Any(p => p.Id == dtl.LotLpnOnhandId) && lotLpnhands.Any(p => p.Id != dtl.LotLpnOnhandId))
            {
                // This reads dtl.LotLpnOnhand, so the line's on-hand reference must be loaded at
                // this point.
                var labelSnsQty = labelSns.Where(p => p.StorageLocationId == dtl.LotLpnOnhand.StorageLocationId
               && p.WarehouseId == dtl.LotLpnOnhand.WarehouseId && p.Lot == dtl.LotLpnOnhand.LotCode).Sum(p => p.Qty);
                // Only a rise over allocateQty is queued, as AllotRemove of the difference. A
                // label total below allocateQty queues no record.
                if (labelSnsQty > allocateQty)
                    invCollectDatas.Add(AddAllotInvCollectData(invallocate, dtl, labelSnsQty - allocateQty, TransactionType.AllotRemove, employeeCode));
                dtl.AssignQty = labelSnsQty;
                dtl.TargetLocationId = toLocId;
                dtl.TargetLpn = data.ToLpn;
                dtl.SourceErpWarehouseId = RF.GetById<StorageLocation>(dtl.SourceStorageLocationId)?.ErpWarehouseId;
                dtl.ToErpWarehouseId = RF.GetById<StorageLocation>(toLocId)?.ErpWarehouseId;
                invallocate.InventoryAllocateDetailList.Where(p => p.Id == dtl.Id).ForEach(p =>
                {
                    p.AssignQty = dtl.AssignQty;
                    p.TargetLocationId = toLocId;
                    p.TargetLpn = data.ToLpn;
                    p.SourceErpWarehouseId = dtl.SourceErpWarehouseId;
                    p.ToErpWarehouseId = dtl.ToErpWarehouseId;
                });
                details.Add(dtl);
                var otherHands = lotLpnhands.Where(p => p.Id != dtl.LotLpnOnhandId).ToList();
                // The label total, not allocateQty, counts as the part already covered.
                var remainQty = data.Qty - dtl.AssignQty;

                otherHands.ForEach(hand =>
                {
                    if (remainQty <= 0)
                    {
                        throw new ValidationException("明细剩余未分配数量小于0".L10N());
                    }
                    // labelSnsQty is reused for each further on-hand, so each new line gets that
                    // on-hand's own label total.
                    labelSnsQty = labelSns.Where(p => p.StorageLocationId == hand.StorageLocationId && p.WarehouseId == hand.WarehouseId && p.Lot == hand.LotCode).Sum(p => p.Qty);
                    var newInvDtl = new InventoryAllocateDetail();
                    newInvDtl.Clone(dtl);
                    newInvDtl.GenerateId();
                    var maxDId = invallocate.InventoryAllocateDetailList.Count == 0 ? 0 : invallocate.InventoryAllocateDetailList.Max(p => int.Parse(p.LineNo));
                    newInvDtl.LineNo = (maxDId + 1).ToString();
                    newInvDtl.AssignQty = labelSnsQty;
                    newInvDtl.InventoryAllocateId = invallocate.Id;
                    invallocate.InventoryAllocateDetailList.Add(newInvDtl);
                    RepositoryFactory.Save(newInvDtl);
                    // As in the branch above, the line is saved and its task created before the
                    // on-hand fields are copied from hand.
                    allocateCtl.InvAllocateCreateTask(newInvDtl, employeeCode);
                    remainQty -= newInvDtl.AssignQty;
                    newInvDtl.LotLpnOnhandId = hand.Id;
                    newInvDtl.LotLpnOnhand = hand;
                    newInvDtl.Lpn = hand.Lpn;
                    newInvDtl.SourceStorageLocationId = hand.StorageLocationId;
                    newInvDtl.OnhandState = hand.State;
                    newInvDtl.LotId = hand.LotId;
                    newInvDtl.Lot = hand.Lot;
                    newInvDtl.LotCode = hand.LotCode;
                    newInvDtl.ItemExtProp = hand.ItemExtProp;
                    newInvDtl.ItemExtPropName = hand.ItemExtPropName;
                    newInvDtl.StorerCode = hand.StorerCode;
                    newInvDtl.ProjectNo = hand.ProjectNo;
                    newInvDtl.TaskNo = hand.TaskNo;
                    newInvDtl.AssignQty = labelSnsQty;
                    newInvDtl.TargetLocationId = toLocId;
                    newInvDtl.TargetLpn = data.ToLpn;
                    newInvDtl.SourceErpWarehouseId = RF.GetById<StorageLocation>(hand.StorageLocationId)?.ErpWarehouseId;
                    newInvDtl.ToErpWarehouseId = RF.GetById<StorageLocation>(toLocId)?.ErpWarehouseId;
                    invallocate.InventoryAllocateDetailList.Where(t => t.Id == newInvDtl.Id).ForEach(t =>
                    {
                        t.LotLpnOnhandId = hand.Id;
                        t.LotLpnOnhand = hand;
                        t.Lpn = hand.Lpn;
                        t.SourceStorageLocationId = hand.StorageLocationId;
                        t.OnhandState = hand.State;
                        t.LotId = hand.LotId;
                        t.Lot = hand.Lot;
                        t.ItemExtProp = hand.ItemExtProp;
                        t.ItemExtPropName = hand.ItemExtPropName;
                        t.StorerCode = hand.StorerCode;
                        t.ProjectNo = hand.ProjectNo;
                        t.TaskNo = hand.TaskNo;
                        t.AssignQty = labelSnsQty;
                        invCollectDatas.Add(AddAllotInvCollectData(invallocate, newInvDtl, newInvDtl.AssignQty, TransactionType.Allot, employeeCode));
                        t.TargetLpn = data.ToLpn;
                        t.TargetLocationId = toLocId;
                        t.SourceErpWarehouseId = newInvDtl.SourceErpWarehouseId;
                        t.ToErpWarehouseId = dtl.ToErpWarehouseId;
                    });
                    details.Add(newInvDtl);
                });
            }
            else if (lotLpnhands.All(p => p.Id == dtl.LotLpnOnhandId) && data.Qty <= allocateQty)
            {
                // This branch covers a submission within the allotment on the line's own on-hand,
                // or one with no on-hands given. Only the quantity and target change, and no
                // allotment record is queued. A split lands here unless other on-hands were
                // submitted.
                dtl.AssignQty = data.Qty;
                dtl.TargetLocationId = toLocId;
                dtl.TargetLpn = data.ToLpn;
                dtl.SourceErpWarehouseId = RF.GetById<StorageLocation>(dtl.SourceStorageLocationId)?.ErpWarehouseId;
                dtl.ToErpWarehouseId = RF.GetById<StorageLocation>(toLocId)?.ErpWarehouseId;
                invallocate.InventoryAllocateDetailList.Where(p => p.Id == dtl.Id).ForEach(p =>
                {
                    p.AssignQty = dtl.AssignQty;
                    p.TargetLocationId = toLocId;
                    p.TargetLpn = data.ToLpn;
                    p.SourceErpWarehouseId = dtl.SourceErpWarehouseId;
                    p.ToErpWarehouseId = dtl.ToErpWarehouseId;
                });
                details.Add(dtl);
            }

            // This is skipped when itemStockData is null or the item is not serial-tracked. It
            // runs before the details are saved.
            if (itemStockData?.IsSerialNumber == true)
            {
                UpdateAllocateSerialDatas_New(invallocate, details, data, itemStockData);
            }

            // Saves dtl and every per-lot line again, now with their final on-hand, quantity and
            // target fields.
            RepositoryFactory.Save(details.AsEntityList());
            RepositoryFactory.Save(invallocate);
            // Records are posted only after both saves. If any branch threw earlier, this step is
            // never reached, although split and extra lines saved earlier in the method stay
            // saved.
            invAllocatetrans.AllotInvTransaction(invCollectDatas);
            // The result holds dtl and each new per-lot line. The remainder line from a split is
            // not in it.
            return details;
        }
    }
}
