/*
 * Records a warehouse pick against a shipping-order assignment. PickDataHandle opens a WMS
 * transaction, rejects a zero quantity and hands the work to HandlePickData. It then refreshes
 * location locks and pile records for the LPNs touched before completing the scope. HandlePickData
 * either branches to HandleManualPickData, which builds a new confirmed assignment from the picked
 * on-hand, or splits, completes and books the existing assignment and its task. Both paths can
 * update serial-number rows and packing labels, post inventory transactions, and end in
 * PickSaveData, which recomputes the detail's totals and the detail and order states. The small
 * validators throw ValidationException with localized messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.EventMessages.WMS;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.WMS.Shipment.Models;
using System.Collections.Concurrent;
using CYVIVO.Core.Common;
using CYVIVO.Core.Labels;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.Employees;
using CYVIVO.Rbac;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses;
using CYVIVO.Common;
using CYVIVO.Inventory;
using CYVIVO.WMS.Shipment;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.Services;
using CYVIVO.Core.Common.Controllers;
using SourceType = CYVIVO.Inventory.Task.SourceType;
using SNState = CYVIVO.WMS.Common.SNState;
using CYVIVO.WMS.Common.Datas;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController
    {

        /// <summary>
        /// Delegates package on-hand view handling to PackingLabelExController, passing the
        /// ShippingOrder type's full name as the entity type of the bill.
        /// </summary>
        private void HandlePackOnhandView(string soNo, string packNo, List<string> replacePackNos)
        {
            AppRuntime.Service.Resolve<PackingLabelExController>().HandlePackOnhandView(soNo, packNo, replacePackNos, typeof(ShippingOrder).FullName);
        }

        /// <summary>
        /// 校验标签是否存在
        /// </summary>
        /// <param name="packageLabel">标签</param>
        /// <param name="no">标签号</param>
        private void ValidateNoParentLabel(LabelBaseData packageLabel, string no)
        {
            if (packageLabel == null)
            {
                throw new ValidationException("条码[{0}]不存在标签表中".L10nFormat(no));
            }
        }

        /// <summary>
        /// 校验标签是否为序列号
        /// </summary>
        /// <param name="packageLabel"></param>
        private void ValidateSequenceLabel(PackingLabelEx packageLabel)
        {
            if (!packageLabel.IsSequence)
                throw new ValidationException("条码[{0}]不是序列号".L10nFormat(packageLabel.No));

        }

        /// <summary>
        /// 判断发运单是否为空
        /// </summary>
        /// <param name="shippingOrder"></param>
        /// <param name="soNo"></param>
        private void ValidateShippingOrder(ShippingOrder shippingOrder, string soNo)
        {
            if (shippingOrder == null)
                throw new ValidationException("发运单号[{0}]不存在".L10nFormat(soNo));

        }

        /// <summary>
        /// Rejects the order when any serial row that is already shipped has its SN among the keys
        /// of labelNoDic; the dictionary's values are not read.
        /// </summary>
        private void ValidateShippingOrderSns(List<ShippingOrderSn> soSnList,
                                              Dictionary<string, string> labelNoDic,
                                              string soNo)
        {

            if (soSnList.Any(p => p.IsShipment && labelNoDic.ContainsKey(p.SN)))
                throw new ValidationException("发运单号[{0}]的序列号页签存在已发货序列号".L10nFormat(soNo));

        }
        #region 拣货
        /// <summary>
        /// 处理拣货时数据
        /// </summary>
        /// <param name="pickQty"></param>
        /// <param name="task"></param>
        /// <param name="pickOnhand"></param>
        /// <param name="assign"></param>
        /// <param name="appData"></param>
        /// <returns></returns>
        public virtual PickingToShipData PickDataHandle(decimal pickQty, TaskManagement task, LotLpnOnhand pickOnhand, ShippingOrderAssign assign, AppPickData appData = null)
        {


            // Resolved before the transaction but used only at the end, to send the OQC data for
            // the collected detail ids.
            var controller = AppRuntime.Service.Resolve<ShippingOrderController>();
            var pickingToSp = new PickingToShipData();
            ShippingOrderDetail soDetail;
            ShippingOrder so;
            List<string> lids;
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified)) //仓库B,如果有需要事务,自己包裹事务
            {

                DB.Update<ShippingOrderAssign>().Where(f => f.Id == assign.Id).Execute();
                // A zero quantity is rejected only after the update statement above has run, but
                // still inside the scope, so scope.Complete() is never reached.
                if (pickQty == 0)
                {
                    throw new ValidationException("拣货数量必须大于0".L10N());
                }

                soDetail = assign.ShippingOrderDetail;

                // The order is loaded with view properties so that ShippingWareHouse.LibraryType
                // can be read for the FQA check below.
                var so1 = RF.GetById<ShippingOrder>(assign.ShippingOrderId, new EagerLoadOptions().LoadWithViewProperty()); //获取so for OQC

                
                so = so1;
                HandlePickData(so1,
                    soDetail,
                    assign,
                    pickOnhand,
                    task,
                    pickQty,
                    appData);



                // Runs after HandlePickData so the lock refresh sees the picking location that
                // HandlePickData may have written onto the assign.
                UpdateAssignLocationLock(assign);


                // Collects every LPN whose piles may change: target and picking LPN, plus the
                // original allocated LPN when a different non-empty LPN was picked. For example,
                // Lpn "A" with PickingLpn "B" gives [Target, "B", "A"], while PickingLpn "A" gives
                // only [Target, "A"].
                lids = new List<string> { assign.TargetLpn, assign.PickingLpn };
                if (!string.IsNullOrEmpty(assign.PickingLpn) && assign.PickingLpn != assign.Lpn)
                {
                    lids.Add(assign.Lpn);
                }


                AppRuntime.Service.Resolve<PileController>().UpdatePiles(lids, so1.No, BusinessType.Shipment);

                scope.Complete();


                // The returned data carries just the order id and detail id touched by this pick.
                pickingToSp.SoIds.Add(so.Id);
                pickingToSp.SoDetailIds.Add(soDetail.Id);


                //拣货拆分数据  添加FQA质检放行任务
                var gtspFqaIds = new List<double>();
                // A detail is queued for FQA release only when all three hold: it is still in
                // Picking, it has a quality-inspection state, and the shipping warehouse is a QA
                // temporary library. Otherwise an empty list is passed.
                if (soDetail.OrderState == ShippingOrderState.Picking && soDetail.QuaInspectionState.HasValue && so.ShippingWareHouse.LibraryType == LibraryType.QATemporary)
                {
                    gtspFqaIds.Add(soDetail.Id);
                }
                controller.AutoSentSoDtlOqcData(gtspFqaIds);
            }
            return pickingToSp;


        }

        /// <summary>
        /// Collects the source location, and the picking location when it differs, then asks
        /// ShippingOrderController to refresh assignment locks on them.
        /// </summary>
        private void UpdateAssignLocationLock(ShippingOrderAssign assign)
        {
            var shippingOrderSvc = AppRuntime.Service.Resolve<ShippingOrderController>();
            var locationIds = new List<double>();
            if (assign.SourceStorageLocationId == assign.PickingStorageLocationId)
            {
                locationIds.Add(assign.SourceStorageLocationId);
            }
            else
            {
                locationIds.Add(assign.SourceStorageLocationId);
                // A null picking location that differs from the source is sent as id 0.
                locationIds.Add(assign.PickingStorageLocationId ?? 0);
            }

            shippingOrderSvc.UpdateSoAssignLocLock(locationIds);

        }

        private void HandlePickData(ShippingOrder so,
            ShippingOrderDetail detail,
            ShippingOrderAssign assign,
            LotLpnOnhand pickOnhand,
            TaskManagement task,
            decimal pickQty,
            AppPickData appData=null)
        {




            // Inventory movements are gathered in invCollectDatas and posted in one InvTransaction
            // call near the end, after the task and serial data have been handled.
            var shippingOrderSvc = AppRuntime.Service.Resolve<ShippingOrderController>();


            var invCollectDatas = new List<InvCollectData>();
            var opCode = AppRuntime.Service.Resolve<EmployeeController>()
                .GetEmployeeCodeById(AppRuntime.IdentityId);

            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(pickOnhand.ItemId);





            // Manual picks skip the split, task and release logic below and return after
            // HandleManualPickData has done its own saving.
            if (appData != null && appData.IsManualPick)
            {
                HandleManualPickData(so, detail, assign, pickOnhand, pickQty, itemStockData, appData);
                return;
            }

            //拣货数据

            var difQty = assign.AssignQty - pickQty;



            // A short pick splits the assignment. Assigned 10 and picked 7 gives difQty 3, so a
            // new assign and task for 3 are saved and this assign drops to 7. When pickQty is
            // greater, difQty is negative but unused.
            if (pickQty < assign.AssignQty)
            {
                var newAssign = shippingOrderSvc.SaveNewAssign(assign, null, difQty);
                shippingOrderSvc.SaveNewTask(task, difQty, newAssign);
                assign.AssignQty = pickQty;
            }

            //释放拣货占用
            if (assign.LotLpnOnhandId != pickOnhand.Id)
            {
                invCollectDatas.Add(shippingOrderSvc.ReleaseAllotInvCollectData(so, detail, assign, opCode));//更新目标area和库位的相关量
            }


            var snLabels = new List<LabelSnLocationData>();
            // Without appData the serial label list stays empty and the assign's picking lot,
            // location, LPN and target fields keep their earlier values.
            if (appData != null)
            {
                snLabels = appData.SnLabels;
                assign.PickingQty = pickQty;


                assign.PickingLotId = pickOnhand.LotId;
                assign.PickingLotLpnOnhandId = pickOnhand.Id;

                assign.PickingStorageLocationId = pickOnhand.StorageLocationId;
                assign.PickingLpn = pickOnhand.Lpn;

                assign.TargetStorageLocationId = appData.TargetLocationId;
                assign.TargetLpn = appData.TargetLpn;

            }

            task.State = TaskState.Completed;
            task.ActualQty = pickQty;
            task.EndDate = DateTime.Now;
            // Task duration in minutes. BeginDate must be set, because .Value on a null DateTime?
            // throws InvalidOperationException.
            task.LengthTime = (decimal)(task.EndDate.Value - task.BeginDate.Value).TotalMinutes;
            task.ActualToLocId = assign.TargetStorageLocationId;
            task.ActualToLpn = assign.TargetLpn;
            task.ActualFromLocId = pickOnhand.StorageLocationId;
            task.ActualFromLpn = pickOnhand.Lpn;
            var actOperator = new ActualOperator { EmployeeId = AppRuntime.IdentityId, IsMaster = true };
            task.ActualOperatorList.Add(actOperator);
            RepositoryFactory.Save(task);

            assign.PickerId = AppRuntime.IdentityId;
            assign.PickingDate = DateTime.Now;
            assign.IsPicking = true;

            // Serial-numbered items go through the SN handler here, after the assign's target LPN
            // and location are set, because the dynamic-serial label update copies them.
            if (itemStockData.IsSerialNumber == true)
            {
                HandleShippingOrderPickSnData(so, assign, snLabels, itemStockData, pickOnhand);
            }


            if (assign.LotLpnOnhandId == pickOnhand.Id)
            {
                // Over-picking from the reserved on-hand needs IsAllowOut on the shipping
                // warehouse. It is then booked as two transactions: the assigned part and the
                // excess. Assigned 10 and picked 12 posts 10 with the first flag true, then 2 with
                // it false and the extra flag true.
                if (pickQty > assign.AssignQty)
                {

                    if (AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(so.ShippingWareHouseId)?.IsAllowOut != true)
                    {
                        throw new ValidationException("拣货数不能大于分配数".L10N());
                    }

                    invCollectDatas.Add(shippingOrderSvc.PickingInvTransaction(so, detail, assign, opCode, true, assign.AssignQty));
                    invCollectDatas.Add(shippingOrderSvc.PickingInvTransaction(so, detail, assign, opCode, false, pickQty - assign.AssignQty, true));
                }
                else
                {
                    invCollectDatas.Add(shippingOrderSvc.PickingInvTransaction(so, detail, assign, opCode, true));
                }
            }
            else
            {
                // When another on-hand row was picked, its allocation was already released above,
                // so the whole quantity is booked with the first flag false.
                invCollectDatas.Add(shippingOrderSvc.PickingInvTransaction(so, detail, assign, opCode, false));
            }


            AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(invCollectDatas);

            // The assign is saved after the inventory posting, and PickSaveData then totals the
            // detail from the order's assignment list.
            RepositoryFactory.Save(assign);

            PickSaveData(so, detail);
        }

        private void HandleManualPickData(ShippingOrder so, ShippingOrderDetail detail,
            ShippingOrderAssign assign,
            LotLpnOnhand pickOnhand,
            decimal pickQty,
            ItemStockData itemStockData,
            AppPickData appData)
        {
            var opCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            var invCollectDatas = new List<InvCollectData>();

            var newAssign = new ShippingOrderAssign();
            newAssign.GenerateId();



            newAssign.ShippingOrderId = so.Id;
            newAssign.ShippingOrderDetailId = detail.Id;
            newAssign.ItemId = detail.ItemId;
            // The next AssignId takes the highest numeric suffix after the first character of
            // existing ids. Ids "D3" and "A7" give max 7 and new id "D8"; an empty list gives
            // "D1". A suffix that is not an integer makes int.Parse throw FormatException.
            int max = so.ShippingOrderAssignList.Count > 0 ? so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
            newAssign.AssignId = "D" + ((max + 1).ToString().Trim());

            newAssign.SourceStorageLocationId = pickOnhand.StorageLocationId;
            newAssign.LotId = pickOnhand.LotId;
            newAssign.Lpn = pickOnhand.Lpn;
            newAssign.LotLpnOnhandId = pickOnhand.Id;

            // The manual assignment is created already confirmed and picked, with assigned and
            // picked quantities both equal to pickQty.
            newAssign.AssignQty = pickQty;
            newAssign.PickingStorageLocationId = pickOnhand.StorageLocationId;

            newAssign.PickingLotId = pickOnhand.LotId;
            newAssign.PickingLotLpnOnhandId = pickOnhand.Id;

            newAssign.PickingLpn = pickOnhand.Lpn;
            newAssign.PickingQty = pickQty;


            newAssign.TargetStorageLocationId = appData.TargetLocationId;
            newAssign.TargetLpn = appData.TargetLpn;
            newAssign.IsConfirm = true;
            newAssign.IsPicking = true;
            newAssign.AssignDate = DateTime.Now;
            newAssign.AssignerId = AppRuntime.IdentityId;
            newAssign.PickingDate = DateTime.Now;
            newAssign.PickerId = AppRuntime.IdentityId;
            newAssign.ProjectNo = string.Empty;
            newAssign.ItemExtPropName = detail.ItemExtPropName;
            newAssign.ItemExtProp = detail.ItemExtProp;
            newAssign.FEvtatroYxqx = detail.Item?.FEvtatroYxqx;
            newAssign.FEvtatroZczh1 = detail.Item?.FEvtatroZczh1;
            so.ShippingOrderAssignList.Add(newAssign);

            //删除该明细下未确认的分配
            so.ShippingOrderAssignList.Where(a=>a.ShippingOrderDetailId==detail.Id&&!a.IsConfirm).ForEach(a => a.PersistenceStatus = PersistenceStatus.Deleted);


            RepositoryFactory.Save(detail);//更新明细上的分配信息
            RepositoryFactory.Save(so);//保存缓存

            // Serial rows come from ValidateSubmitSOSn, which runs after the order has been saved
            // with the new assignment.
            var soSns = ValidateSubmitSOSn(so, detail, pickOnhand, appData);

            

            RepositoryFactory.Save(soSns);

            // Labels are updated with newAssign, so the target LPN and location come from the
            // manual assignment.
            SavePackingLabelSn(appData.SnLabels, pickOnhand, itemStockData, newAssign, so.No);


            // A task is created for the new assignment and then finished automatically, so the
            // manual pick has a completed task like a regular pick.
            var taskDatas = AppRuntime.Service.Resolve<ShipmentController>().CreateTaskData(new List<ShippingOrder> { so }, new List<double> { detail.Id }, new List<double> { newAssign.Id }, opCode, new List<double> { AppRuntime.IdentityId });//创建自动打印的任务



            AppRuntime.Service.Resolve<TaskController>().CreateAutoFinishTask(taskDatas);

            // Booked with the first flag false and the full pickQty, the same form used when a
            // different on-hand than the reserved one is picked.
            invCollectDatas.Add(AppRuntime.Service.Resolve<ShippingOrderController>().PickingInvTransaction(so, detail, newAssign, opCode, false, pickQty));
            AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(invCollectDatas);

            PickSaveData(so, detail);

        }

        /// <summary>
        /// 处理拣货序列号数据
        /// </summary>
        /// <param name="so"></param>
        /// <param name="assign"></param>
        /// <param name="SnLabels"></param>
        /// <param name="itemStockData"></param>
        /// <param name="pickOnhand"></param>
        private void HandleShippingOrderPickSnData(ShippingOrder so, ShippingOrderAssign assign, IList<LabelSnLocationData> SnLabels, ItemStockData itemStockData, LotLpnOnhand pickOnhand)
        {
            var shippingOrderService = AppRuntime.Service.Resolve<ShippingOrderService>();
            var entitylist = new EntityList<ShippingOrderSn>();
            // Existing serial rows for this order and AssignId decide the branch. If rows exist,
            // the labels are reloaded from their SNs and the passed list is ignored. If none
            // exist, new rows are built from the scanned labels.
            var soSns = shippingOrderService.GetSoSnBaseDatas(so.Id, assign.AssignId);

            if (soSns.Count == 0)
            {
                int lineno = 1;
                if (SnLabels.Count == 0)
                    throw new ValidationException("序列号管理物料需要扫描标签".L10N());

                // Rows are numbered from "1" in scan order; a label with Qty 0 aborts the whole
                // pick.
                SnLabels.ForEach(f =>
                {
                    if (f.Qty == 0)
                        throw new ValidationException("标签{0}数量不能为0".L10nFormat(f.Sn));

                    ShippingOrderSn sn = new ShippingOrderSn()
                    {
                        LineNo = lineno.ToString(),
                        AssignId = assign.AssignId,
                        ItemId = f.ItemId,
                        Qty = f.Qty,
                        SN = f.Sn,
                        ShippingOrderDetailId = assign.ShippingOrderDetailId,
                        ShippingOrderId = assign.ShippingOrderId,
                        SourceType = SourceType.OutsourceHandover
                    };
                    entitylist.Add(sn);
                    lineno = lineno + 1;
                });
            }
            else
            {

                // In this branch entitylist stays empty, so the BatchSave below adds no rows and
                // only the labels are updated.
                SnLabels = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(soSns.Select(f => f.SN).ToList());
            }

            // Labels are updated before the new serial rows are batch-saved.
            SavePackingLabelSn(SnLabels, pickOnhand, itemStockData, assign, so.No);

            AppRuntime.Service.Resolve<CommonController>().BatchSave(entitylist);
        }

        /// <summary>
        /// 保存拣货数据
        /// </summary>
        /// <param name="so"></param>
        /// <param name="detail"></param>
        private void PickSaveData(ShippingOrder so, ShippingOrderDetail detail)
        {
            // Totals come from all assignments of this detail in the in-memory list. Confirmed
            // assigns 7 and 3 with only the 7 picked give AssignQty 10 and PickingQty 7. Each
            // picking assign needs a PickingQty value, or .Value throws.
            var assignList = so.ShippingOrderAssignList.Where(f => f.ShippingOrderDetailId == detail.Id).ToList();
            detail.AssignQty = assignList.Where(f => f.IsConfirm).Sum(f => f.AssignQty);
            detail.PickingQty = assignList.Where(f => f.IsPicking).Sum(f => f.PickingQty.Value);

            var ss = new List<ShippingOrder> { so };

            // The detail is saved before the state updates so the recomputed quantities are in
            // place when detail and order states are derived; the order is saved last.
            RepositoryFactory.Save(detail);
            AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderDetailState(ss, new List<double> { detail.Id });
            AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(ss);


            RepositoryFactory.Save(so);

        }

		private void SavePackingLabelSn(IList<LabelSnLocationData> SnLabels, LotLpnOnhand pickOnhand, ItemStockData itemStockData, ShippingOrderAssign assign,string soNo)
        {
            var packingLabelSnSerivce = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var packingLabelAssignController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            // Only dynamic-serial items link their top-level packages to the shipping order.
            // Packages without a link get a new Generated link; linked packages still in
            // Registring are moved to Generated.
            if (itemStockData.SerialModel == SerialModel.Dynamic)
            {
                var sns = SnLabels.Select(p => p.Sn).ToList();
                var packingLabels = AppRuntime.Service.Resolve<PackingLabelExService>()
                                           .GetHighestLabelBaseDatas(sns);

                // Several serials can share one top package, so package numbers are deduplicated
                // before links are created.
                var packageNos =
                    packingLabels.Select(p => p.No)
                            .Distinct()
                            .ToList();

                var updateAssignPkgNos = new List<string>();

                var packAssignDatas = new List<PackAssignData>();
                var packAss = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssignByBillNo(new List<string> { soNo }, typeof(ShippingOrder).FullName);
                packageNos.ForEach(f =>
                {
                    if (!packAss.Any(a => a.PackageNo == f))
                    {
                        packAssignDatas.Add(new PackAssignData { EntityType = typeof(ShippingOrder).FullName, LastState = PackageState.Generated, OrderNo = soNo, PackageNo = f, State = PackageState.Generated });
                    }
                    else
                    {
                        var packAssign = packAss.FirstOrDefault(a => a.PackageNo == f);
                        if (packAssign.PackageState == PackageState.Registring)
                            updateAssignPkgNos.Add(f);
                    }
                });

                if (packAssignDatas.Count > 0)
                    packingLabelAssignController.CreatePackingAssign(packAssignDatas, TransType.PackAdd);
                if (updateAssignPkgNos.Any())
                    packingLabelAssignController.UpdatePackingAssigns(updateAssignPkgNos, PackageState.Generated, TransType.PackEdit);

            }


            // Every label is marked Send and moved to the on-hand's warehouse. Dynamic-serial
            // labels also take the assign's target LPN and location, so the caller must set those
            // first.
            var ids = SnLabels.Select(p => p.Id).ToList();
            packingLabelSnSerivce.UpdatePackingLabelSns(ids,
                                            query =>
                                            {
                                                query.Set(f => f.SNState, SNState.Send);
                                                query.Set(f => f.WarehouseId, pickOnhand.WarehouseId);
                                                if (itemStockData.SerialModel == SerialModel.Dynamic)
                                                {
                                                    query.Set(f => f.Lpn, assign.TargetLpn);
                                                    query.Set(f => f.StorageLocationId, assign.TargetStorageLocationId);

                                                }
                                            });
        }
		#endregion
    }
}
