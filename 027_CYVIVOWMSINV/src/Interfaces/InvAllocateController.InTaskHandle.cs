/*
 * Handles the inbound side of a task-based inventory allocation and turns material requirements
 * into manual picking rows. HandleAllotInTaskData takes a submitted quantity for a task. If less
 * than the task quantity was submitted, it splits the remainder into a new detail line, moves the
 * pending serial records onto that line and creates a task for it. It then writes the target
 * location, LPN and ERP warehouse onto the current detail and binds serial numbers for serialized
 * items. For single transfer-in sources into a lineside warehouse, it also creates or refreshes
 * item labels. GetMunualPickAllotRequireDatas maps each requirement to a picking row with its
 * outstanding quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Rbac;
using CYVIVO.Recheck.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.Labels;
using CYVIVO.Warehouses;
using CYVIVO.WorkFlow.Base;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Items;
using CYVIVO.Core.Labels;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Threading;
using SNState = CYVIVO.WMS.Common.SNState;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvAllocateController : DomainController
    {

        /// <summary>
        /// 处理按任务调拨分配数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="task"></param>
        /// <param name="invallocate"></param>
        /// <param name="dtl"></param>
        /// <param name="itemStockData"></param>
        /// <param name="toLocId"></param>
        private void HandleAllotInTaskData(SubmitAllocateTaskData data, TaskManagement task,
            InventoryAllocate invallocate, InventoryAllocateDetail dtl, ItemStockData itemStockData, double toLocId,
            EntityList<InventoryAllocateSn> newInvSns, bool isPcHasSn)
        {
            var invallocateController = ObjectContext.Current.Resolve<InventoryAllocateController>();
            var labelController = ObjectContext.Current.Resolve<PackingLabelSnService>();
            var userCode = ObjectContext.Current.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            // Split only on a short submission; an equal or larger quantity keeps one line.
            // Example: task 10, detail AssignQty 10, submitted 6 gives a new line with 4 and
            // leaves 6 on this one.
            if (data.Qty < task.Qty)
            {
                var newInvDtl = new InventoryAllocateDetail();
                newInvDtl.Clone(dtl);
                newInvDtl.GenerateId();
                // The new line number is the largest existing LineNo parsed as an integer plus
                // one, so "1","3" gives "4" and an empty list gives "1"; a LineNo that is not an
                // integer makes int.Parse throw.
                var x = invallocate.InventoryAllocateDetailList.Count == 0
                    ? 0
                    : invallocate.InventoryAllocateDetailList.Max(p => int.Parse(p.LineNo));
                newInvDtl.LineNo = (x + 1).ToString();
                // The remainder is taken from the detail's AssignQty, not from the task quantity,
                // and is computed before the detail is overwritten below.
                newInvDtl.AssignQty = dtl.AssignQty - data.Qty;
                newInvDtl.InventoryAllocateId = invallocate.Id;
                // Adding to the header's list lets a later line-number calculation on the same
                // header see this line.
                invallocate.InventoryAllocateDetailList.Add(newInvDtl);
                RepositoryFactory.Save(newInvDtl);

                //需要创建新与原单关联的序列号调拨明细，并更新当前的序列号
                if (newInvSns.Any())
                {
                    //更新行号及分配明创建新增
                    newInvSns.ForEach(p =>
                    {
                        // The serial records passed in by the caller are reassigned to the new
                        // remainder line rather than the current one.
                        p.LineNo = newInvDtl.LineNo;
                        p.InventoryAllocateDetailId = newInvDtl.Id;
                    });
                    RepositoryFactory.Save(newInvSns);
                }

                // Creates a task for the remainder line so the unsubmitted quantity can be handled
                // later.
                invallocateController.InvAllocateCreateTask(newInvDtl, userCode);
            }

            dtl.AssignQty = data.Qty;
            dtl.TargetLocationId = toLocId;
            dtl.TargetLpn = data.ToLpn;
            // The ERP warehouse follows the target location; it stays null when the location is
            // not found.
            dtl.ToErpWarehouseId = RF.GetById<StorageLocation>(dtl.TargetLocationId)?.ErpWarehouseId;
            
            // Copies the same values onto the matching entry in the header's detail list, which
            // may be a separate instance from dtl, so both agree when saved.
            invallocate.InventoryAllocateDetailList.Where(p => p.Id == dtl.Id).ForEach(p =>
            {
                p.AssignQty = dtl.AssignQty;
                p.TargetLocationId = toLocId;
                p.TargetLpn = data.ToLpn;
                p.ToErpWarehouseId = dtl.ToErpWarehouseId;
            });
            //序列物料，创建sn与托盘号的绑定关系。
            if (itemStockData?.IsSerialNumber == true && data.BarcodeList.Any() && isPcHasSn == false)
            {
                //创建序列号
                var newSncs = invallocateController.CreateSn(data.BarcodeList, invallocate, dtl);
                //按序列号绑定托盘
                labelController.UpdatePackingLabelSns(newSncs.Select(p => p.Id).ToList(), SNState.ReceivedToWaitPlace);
            }

            //如果目标仓库为线边仓时，则还需要创建MES物料标签
            var linesideWarehouses = Query<LinesideWarehouse>().ToList();
            //分配单
            var todo = RF.Query<InventoryAllocate>().Where(p => p.No == invallocate.SourceNo).FirstOrDefault();
            //委外仓
            var rs = RF.Query<WipResource>().Where(p => p.WorkShopId == null).FirstOrDefault();
            // Serial records of this allocation whose SN was among the submitted barcodes; these
            // drive the label loop below.
            var snList = RF.Query<InventoryAllocateSn>().Where(p => data.BarcodeList.Contains(p.SN) && p.InventoryAllocateId == invallocate.Id).ToList();
           
            // The source allocation is found by this allocation's SourceNo. Labels are written
            // only when that source is a single transfer-in and the target warehouse is registered
            // as a lineside warehouse.
            if (todo != null && todo.OrderType == OrderType.SingleTransferIn && linesideWarehouses.Any(p => p.WarehouseId == invallocate.TargetWHId))
            {
                foreach (var sn in snList)
                {
                    // A fresh label object is built on every pass but is only saved when no label
                    // with this SN exists.
                    var addpackinglabel = new CYVIVO.Packages.ItemLabels.ItemLabel();
                    var pl = RF.Query<CYVIVO.Packages.ItemLabels.ItemLabel>().Where(p => p.Label == sn.SN).FirstOrDefault();
                    // The packing-label extension, when found, supplies lot, receive date and
                    // production batch; otherwise those fields are left unset.
                    var plEx = RF.Query<PackingLabelEx>().Where(p => p.No == sn.SN).FirstOrDefault();
                    if (pl == null)
                    {
                        //创建物料标签
                        addpackinglabel.GenerateId();
                        addpackinglabel.Label = sn.SN;
                        addpackinglabel.ItemId = sn.ItemId;
                        addpackinglabel.WarehouseId = invallocate.TargetWHId;
                        addpackinglabel.StorageLocationId = toLocId;
                        if (plEx != null)
                        {
                            addpackinglabel.Lot = plEx.Lot;
                            addpackinglabel.ReceiveDate = plEx.CollectTime;
                            addpackinglabel.ProductBatch = plEx.ProductBatch;
                        }
                        addpackinglabel.Qty = sn.Qty;
                        addpackinglabel.RemainQty = sn.Qty;
                        addpackinglabel.Specification = sn.Item.SpecificationModel;
                        addpackinglabel.UnitId = sn.Item.UnitId;
                        // The factory comes from the first work resource with no workshop, or 0
                        // when there is none.
                        addpackinglabel.FactoryId = rs == null ? 0 : rs.FactoryId;
                        addpackinglabel.ItemType = sn.Item.Type;
                        addpackinglabel.SourceType = LabelSource.Operation;
                        addpackinglabel.LabelStatus = LabelStatus.Usable;

                        RepositoryFactory.Save(addpackinglabel);
                    }
                    else
                    {
                        pl.ItemId = sn.ItemId;
                        pl.WarehouseId = invallocate.TargetWHId;
                        pl.StorageLocationId = toLocId;
                        if (plEx != null)
                        {
                            pl.Lot = plEx.Lot;
                            pl.ReceiveDate = plEx.CollectTime;
                            pl.ProductBatch = plEx.ProductBatch;
                        }
                        // An existing label is detached from any work order as it moves into the
                        // target warehouse.
                        pl.WorkOrderId = null;
                        pl.Qty = sn.Qty;
                        pl.RemainQty = sn.Qty;
                        pl.Specification = sn.Item.SpecificationModel;
                        pl.UnitId = sn.Item.UnitId;
                        pl.FactoryId = rs == null ? 0 : rs.FactoryId;
                        pl.ItemType = sn.Item.Type;
                        pl.SourceType = LabelSource.Operation;
                        pl.LabelStatus = LabelStatus.Usable;

                        RepositoryFactory.Save(pl);
                    }
                }
            }

            // The detail and header are saved last, after all changes above, including the
            // list-entry update.
            RepositoryFactory.Save(dtl);
            RepositoryFactory.Save(invallocate);
        }

        /// <summary>
        /// 将物料需求转换为确认数据（手动领料分配）
        /// </summary>
        /// <param name="requirements"></param>
        /// <returns></returns>
        private List<MunualPickAllotRequire> GetMunualPickAllotRequireDatas(List<Requirement> requirements)
        {
            // Each requirement yields one row, in the same order. PickingQty is the unallotted
            // part: RequireQty 10 with AllottedQty 4 gives 6. It is not clamped, so over-allotment
            // gives a negative value.
            List<MunualPickAllotRequire> result = new List<MunualPickAllotRequire>();
            requirements.ForEach(p =>
            {
                var requirment = new MunualPickAllotRequire();
                requirment.RequirementId = p.Id;
                requirment.ItemId = p.ItemId;
                requirment.ItemCode = p.ItemCode;
                requirment.ItemName = p.ItemName;
                requirment.ItemExtProp = p.ItemExtProp;
                requirment.ItemExtPropName = p.ItemExtPropName;
                requirment.RequireQty = p.RequireQty;
                requirment.PickingQty = p.RequireQty - p.AllottedQty;
                // Both flags are set to true for every row regardless of the item's own settings.
                requirment.IsSerialNumber = true; //物料新扩展了序列号属性
                requirment.IsLocation = true; //物料新扩展是否有库位
                result.Add(requirment);
            });
            return result;
        }
    }
}
