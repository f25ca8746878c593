using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Trans;


namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvAllocateController : DomainController
    {
        /// <summary>
        /// 处理AllocateTask的数据
        /// </summary>
        /// <param name="task"></param>
        /// <param name="data"></param>
        private List<InventoryAllocateDetail> HandleAllotTaskData_New(SubmitAllocateTaskData_New data, TaskManagement task, InventoryAllocate invallocate, InventoryAllocateDetail dtl, EntityList<LotLpnOnhand> lotLpnhands, EntityList<PackingLabelSn> labelSns, ItemStockData itemStockData, double toLocId)
        {

            // Moves a submitted quantity onto the allocation lines. Exactly one branch below runs:
            // the scanned onhands are all the line's own, none of them, or a mix of both. Returns
            // dtl first, followed by any lines split off for other onhands. Reservation entries
            // are collected along the way and posted only at the end.
            var transctionController = DomainControllerFactory.Create<AllocateTransactionController>();
            var allocateCtl = DomainControllerFactory.Create<InventoryAllocateController>();

            // Baseline for the reservation deltas below. After a short pick it is lowered to
            // data.Qty, while dtl.AssignQty itself keeps its old value until a branch overwrites
            // it.
            decimal oldAssignQty = dtl.AssignQty;
            string employeeCode = DomainControllerFactory.Create<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            //如果数量小于可移动数量，增加明细
            if (data.Qty < task.Qty)
            {
                InventoryAllocateDetail newInvDtl = new InventoryAllocateDetail();
                newInvDtl.Clone(dtl);
                newInvDtl.GenerateId();
                // LineNo must parse as an integer on every line, or int.Parse throws. An empty
                // list gives "1".
                int lineno = invallocate.InventoryAllocateDetailList.Count == 0 ? 0 : invallocate.InventoryAllocateDetailList.Max(p => int.Parse(p.LineNo));
                newInvDtl.LineNo = (lineno + 1).ToString();
                newInvDtl.AssignQty = dtl.AssignQty - data.Qty;
                newInvDtl.InventoryAllocateId = invallocate.Id;
                invallocate.InventoryAllocateDetailList.Add(newInvDtl);
                RepositoryFactory.Save(newInvDtl);
                allocateCtl.InvAllocateCreateTask(newInvDtl, employeeCode, null);
                oldAssignQty = data.Qty;
            }

            List<InvCollectData> invCollectDatas = new List<InvCollectData>();
            List<InventoryAllocateDetail> details = new List<InventoryAllocateDetail>();
            //如果大于分配数量，就修改为输入的，之后进行输入数量的拆库存
            if (lotLpnhands.All(p => p.Id == dtl.LotLpnOnhandId) && data.Qty > oldAssignQty)
            {
                // The delta is taken before AssignQty is overwritten. Example: oldAssignQty 5 and
                // data.Qty 8 reserve 3 more.
                invCollectDatas.Add(AddAllotInvCollectData(invallocate, dtl, data.Qty - oldAssignQty, CYVIVO.Inventory.Transactions.TransactionType.AllotApply, employeeCode));
                dtl.AssignQty = data.Qty;
                dtl.TargetLocationId = toLocId;
                dtl.TargetLpn = data.ToLpn;
                dtl.SourceErpWarehouseId = RF.GetById<StorageLocation>(dtl.SourceStorageLocationId)?.ErpWarehouseId;
                dtl.ToErpWarehouseId = RF.GetById<StorageLocation>(toLocId)?.ErpWarehouseId;
                // The list entry with dtl's Id is updated too, because the header is saved with
                // its detail list at the end.
                invallocate.InventoryAllocateDetailList.Where(p => p.Id == dtl.Id)
                    .ForEach(p => { p.AssignQty = dtl.AssignQty;
                        p.TargetLocationId = toLocId;
                        p.TargetLpn = data.ToLpn;
                        p.SourceErpWarehouseId = dtl.SourceErpWarehouseId;
                        p.ToErpWarehouseId = dtl.ToErpWarehouseId;
                    });
                details.Add(dtl);
            }
            //如果输入的库存不包含原明细的库存，按条码数量重新分配库存
            else if (!lotLpnhands.Any(p => p.Id == dtl.LotLpnOnhandId))
            {
                // Releases the whole old reservation while dtl still points at its original
                // onhand.
                invCollectDatas.Add(AddAllotInvCollectData(invallocate, dtl, -oldAssignQty, CYVIVO.Inventory.Transactions.TransactionType.AllotCancel, employeeCode));
                var onhand = lotLpnhands.First();
                // Label quantity counts serials with the same location, warehouse and lot code as
                // the onhand. It replaces data.Qty as the line quantity.
                var labelSnsQty = labelSns.Where(p=>p.StorageLocationId==onhand.StorageLocationId && p.WarehouseId== onhand.WarehouseId && p.Lot==onhand.LotCode).Sum(p=>p.Qty);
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
                invallocate.InventoryAllocateDetailList.Where(t => t.Id == dtl.Id)
                    .ForEach(t =>
                    {
                        t.LotLpnOnhandId = onhand.Id;
                        t.LotLpnOnhand = onhand;
                        t.Lpn = onhand.Lpn;
                        t.SourceStorageLocationId = onhand.StorageLocationId;
                        t.OnhandState = onhand.State;
                        t.LotId = onhand.LotId;
                        t.Lot = onhand.Lot;
                        t.ItemExtProp = onhand.ItemExtProp;
                        t.ItemExtPropName = onhand.ItemExtPropName;
                        t.StorerCode = onhand.StorerCode;
                        t.ProjectNo = onhand.ProjectNo;
                        t.TaskNo = onhand.TaskNo;
                        t.AssignQty = labelSnsQty;
                        // Added inside the loop, so one reservation entry is posted per list entry
                        // with dtl's Id. It is added after AssignQty holds the label quantity.
                        invCollectDatas.Add(AddAllotInvCollectData(invallocate, dtl, dtl.AssignQty, CYVIVO.Inventory.Transactions.TransactionType.AllotNomal, employeeCode));
                        t.TargetLocationId = toLocId;
                        t.TargetLpn = data.ToLpn;
                        t.SourceErpWarehouseId = dtl.SourceErpWarehouseId;
                        t.ToErpWarehouseId = dtl.ToErpWarehouseId;
                    });
                details.Add(dtl);
                if (lotLpnhands.Count > 1)
                {
                    var newLotLpnOnhand = lotLpnhands.Where(p => p.Id != onhand.Id).ToList();
                    // Each extra onhand gets a line sized by its own label quantity. Example:
                    // data.Qty 10 with a first label total of 6 leaves 4. A second onhand with 4
                    // leaves 0, and a third onhand would throw.
                    decimal remainQty = data.Qty - dtl.AssignQty;
                    newLotLpnOnhand.ForEach(hand =>
                    {
                        // The check runs before each subtraction, so the last onhand may take
                        // remainQty below zero without an error.
                        if (remainQty <= 0) throw new ValidationException("明细剩余未分配数量小于0".L10N());
                        labelSnsQty = labelSns.Where(p => p.StorageLocationId == hand.StorageLocationId && p.WarehouseId == hand.WarehouseId && p.Lot == hand.LotCode).Sum(p => p.Qty);
                        InventoryAllocateDetail newInvDtl = new InventoryAllocateDetail();
                        // The clone starts from dtl, which already carries the first onhand's
                        // values.
                        newInvDtl.Clone(dtl);
                        newInvDtl.GenerateId();
                        int lineno = invallocate.InventoryAllocateDetailList.Count == 0 ? 0 : invallocate.InventoryAllocateDetailList.Max(p => int.Parse(p.LineNo));
                        newInvDtl.LineNo = (lineno + 1).ToString();
                        newInvDtl.AssignQty = labelSnsQty;
                        newInvDtl.InventoryAllocateId = invallocate.Id;
                        invallocate.InventoryAllocateDetailList.Add(newInvDtl);
                        // The line is saved and its task created before its onhand fields are set
                        // to hand. The final values are saved with details at the end.
                        RepositoryFactory.Save(newInvDtl);
                        allocateCtl.InvAllocateCreateTask(newInvDtl, employeeCode, null);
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
                        newInvDtl.SourceErpWarehouseId = dtl.SourceErpWarehouseId;
                        newInvDtl.ToErpWarehouseId = RF.GetById<StorageLocation>(toLocId)?.ErpWarehouseId;
                        invallocate.InventoryAllocateDetailList.Where(t => t.Id == newInvDtl.Id)
                            .ForEach(t =>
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
                                invCollectDatas.Add(AddAllotInvCollectData(invallocate, newInvDtl, newInvDtl.AssignQty, CYVIVO.Inventory.Transactions.TransactionType.AllotNomal, employeeCode));
                                t.TargetLpn = data.ToLpn;
                                t.TargetLocationId = toLocId;
                                t.SourceErpWarehouseId = dtl.SourceErpWarehouseId;
                                t.ToErpWarehouseId = dtl.ToErpWarehouseId;
                            });
                        details.Add(newInvDtl);
                    });
                }
            }
            //如果输入的库存包含原明细的库存及其他库存，需要对其进行拆库存操作
            else if (lotLpnhands.Any(p => p.Id == dtl.LotLpnOnhandId) && lotLpnhands.Any(p => p.Id != dtl.LotLpnOnhandId))
            {
                // dtl.LotLpnOnhand must be loaded here, since it is dereferenced directly.
                var labelSnsQty = labelSns.Where(p=>p.StorageLocationId==dtl.LotLpnOnhand.StorageLocationId && p.WarehouseId== dtl.LotLpnOnhand.WarehouseId
                    && p.Lot==dtl.LotLpnOnhand.LotCode).Sum(p=>p.Qty);
                // Only an increase posts an entry. If the label quantity is below oldAssignQty,
                // AssignQty still drops but no cancel entry is added.
                if(labelSnsQty>oldAssignQty)
                    invCollectDatas.Add(AddAllotInvCollectData(invallocate, dtl, labelSnsQty - oldAssignQty, CYVIVO.Inventory.Transactions.TransactionType.AllotApply, employeeCode));
                dtl.AssignQty = labelSnsQty;
                dtl.TargetLocationId = toLocId;
                dtl.TargetLpn = data.ToLpn;
                dtl.SourceErpWarehouseId = RF.GetById<StorageLocation>(dtl.SourceStorageLocationId)?.ErpWarehouseId;
                dtl.ToErpWarehouseId = RF.GetById<StorageLocation>(toLocId)?.ErpWarehouseId;
                invallocate.InventoryAllocateDetailList.Where(p => p.Id == dtl.Id)
                    .ForEach(p => { p.AssignQty = dtl.AssignQty;
                        p.TargetLocationId = toLocId;
                        p.TargetLpn = data.ToLpn;
                        p.SourceErpWarehouseId = dtl.SourceErpWarehouseId;
                        p.ToErpWarehouseId = dtl.ToErpWarehouseId;
                    });
                details.Add(dtl);
                var newLotLpnOnhand = lotLpnhands.Where(p => p.Id != dtl.LotLpnOnhandId).ToList();
                // The remainder is measured against data.Qty after dtl keeps its own label
                // quantity. The same throw-before-subtract rule as above applies.
                decimal remainQty = data.Qty - dtl.AssignQty;
                newLotLpnOnhand.ForEach(hand =>
                    {
                        if (remainQty <= 0) throw new ValidationException("明细剩余未分配数量小于0".L10N());
                        labelSnsQty = labelSns.Where(p => p.StorageLocationId == hand.StorageLocationId && p.WarehouseId == hand.WarehouseId && p.Lot == hand.LotCode).Sum(p => p.Qty);
                        InventoryAllocateDetail newInvDtl = new InventoryAllocateDetail();
                        newInvDtl.Clone(dtl);
                        newInvDtl.GenerateId();
                        int lineno = invallocate.InventoryAllocateDetailList.Count == 0 ? 0 : invallocate.InventoryAllocateDetailList.Max(p => int.Parse(p.LineNo));
                        newInvDtl.LineNo = (lineno + 1).ToString();
                        newInvDtl.AssignQty = labelSnsQty;
                        newInvDtl.InventoryAllocateId = invallocate.Id;
                        invallocate.InventoryAllocateDetailList.Add(newInvDtl);
                        RepositoryFactory.Save(newInvDtl);
                        allocateCtl.InvAllocateCreateTask(newInvDtl, employeeCode, null);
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
                        newInvDtl.TargetLpn = data.ToLpn;
                        newInvDtl.TargetLocationId = toLocId;
                        newInvDtl.SourceErpWarehouseId = dtl.SourceErpWarehouseId;
                        newInvDtl.ToErpWarehouseId = RF.GetById<StorageLocation>(toLocId)?.ErpWarehouseId;
                        invallocate.InventoryAllocateDetailList.Where(t => t.Id == newInvDtl.Id)
                            .ForEach(t =>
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
                                invCollectDatas.Add(AddAllotInvCollectData(invallocate, newInvDtl, newInvDtl.AssignQty, CYVIVO.Inventory.Transactions.TransactionType.AllotNomal, employeeCode));
                                t.TargetLocationId = toLocId;
                                t.TargetLpn = data.ToLpn;
                                t.SourceErpWarehouseId = dtl.SourceErpWarehouseId;
                                t.ToErpWarehouseId = dtl.ToErpWarehouseId;
                            });
                        details.Add(newInvDtl);
                    });
            }
            //暂时支持分配数量从大变小，根据输入拆明细，拆库存
            else if (lotLpnhands.All(p => p.Id == dtl.LotLpnOnhandId) && data.Qty <= oldAssignQty)
            {
                dtl.AssignQty = data.Qty;
                dtl.TargetLocationId = toLocId;
                dtl.TargetLpn = data.ToLpn;
                dtl.SourceErpWarehouseId = RF.GetById<StorageLocation>(dtl.SourceStorageLocationId)?.ErpWarehouseId;
                dtl.ToErpWarehouseId = RF.GetById<StorageLocation>(toLocId)?.ErpWarehouseId;
                invallocate.InventoryAllocateDetailList.Where(p => p.Id == dtl.Id)
                    .ForEach(p => { p.AssignQty = dtl.AssignQty;
                        p.TargetLocationId = toLocId;
                        p.TargetLpn = data.ToLpn;
                        p.SourceErpWarehouseId = dtl.SourceErpWarehouseId;
                        p.ToErpWarehouseId = dtl.ToErpWarehouseId;
                    });
                details.Add(dtl);
            }
            // Serials are updated only for serial-tracked items. A null itemStockData skips this
            // step.
            if (itemStockData?.IsSerialNumber == true)
            {
                UpdateAllocateSerialDatas_New(invallocate, details, data, itemStockData);
            }
            // The lines are saved before the header, and reservation entries are posted only after
            // both saves.
            RepositoryFactory.Save(details.AsEntityList());
            RepositoryFactory.Save(invallocate);
            transctionController.AllotInvTransaction(invCollectDatas);
            return details;
        }
    }
}
