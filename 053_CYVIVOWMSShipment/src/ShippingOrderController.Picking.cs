/*
 * Carries out picking for shipping orders and provides helpers that copy an assign and its task
 * into new records. PickingShippingOrder runs its checks first, then walks each order, each
 * selected detail and each selected assign. For every assign it collects inventory transaction
 * data, task-finish data, locked location ids and OQC candidates into shared lists. After the loop
 * those lists are applied in one batch and the order states are saved. Two check methods report
 * whether orders or details are in the PartPicking state.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.Models;
using CYVIVO.WMS.Shipment.Trans;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 出货单控制器
    /// </summary>
    public partial class ShippingOrderController : DomainController
    {
        /// <summary>
        /// 验证出货单是否有OQC免检单
        /// </summary>
        /// <param name="billIds"></param>
        public virtual bool ValidatSoOqcData(List<double> billIds)
        {
            // Becomes true when any detail of any loaded order is in PartPicking, and the loop
            // stops at the first such order; with no orders or details it stays false.
            var isNeedOqcInspect = false;
            var shippingOrders = CYVIVO.AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(billIds);
            foreach (var so in shippingOrders)
            {
                var isExist = so.ShippingOrderDetailList.Any(q => q.OrderState == ShippingOrderState.PartPicking);
                if (isExist == true)
                {
                    isNeedOqcInspect = true;
                    break;
                }
            }
            return isNeedOqcInspect;
        }
        /// <summary>
        /// 验证出货单明细是否有OQC免检单
        /// </summary>
        /// <param name="soDtlIds"></param>
        public virtual bool ValidatSoDetailOqcData(List<double> soDtlIds)
        {
            var isNeedOqcInspect = false;
            var shippingOrders = CYVIVO.AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderDetailList(soDtlIds);
            var isExist = shippingOrders.Any(q => q.OrderState == ShippingOrderState.PartPicking);
            if (isExist == true)
            {
                // Only the PartPicking details are used to look up assigns; Distinct guards
                // against repeated ids.
                var billDtlIds = shippingOrders.Where(q => q.OrderState == ShippingOrderState.PartPicking).Select(q => q.Id).Distinct().ToList();
                var assigns = CYVIVO.AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderAssigns(billDtlIds);
                //确认状态，没有拣货
                var isNotPickAssing = assigns.Any(p => p.IsConfirm && !p.IsPicking);
                // The result is true only when none of those assigns is confirmed but still
                // unpicked. For example, two assigns that are both confirmed and picked give true,
                // while one confirmed unpicked assign gives false; an empty assign list also gives
                // true.
                if (isNotPickAssing == false)
                    isNeedOqcInspect = true;
            }
            return isNeedOqcInspect;
        }

        /// <summary>
        /// 生成新的出货单Assign
        /// </summary>
        /// <param name="oldAssign"></param>
        /// <param name="maxAssignId"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        public virtual ShippingOrderAssign SaveNewAssign(ShippingOrderAssign oldAssign, int? maxAssignId, decimal qty)
        {
            #region 保存新的Assign
            // When the caller passes no maximum, the highest assign number is read from the
            // service for the old assign's order.
            if (maxAssignId == null)
            {
                maxAssignId = CYVIVO.AppRuntime.Service.Resolve<ShippingOrderService>().GetMaxAssignId(oldAssign.ShippingOrderId);
            }
            var newAssign = new ShippingOrderAssign();
            // The deep clone copies everything from oldAssign, and the lines below overwrite the
            // date, assigner, quantities, flags and picker fields.
            newAssign.Clone(oldAssign, CloneOptions.DeepClone());
            newAssign.AssignDate = DateTime.Now;
            newAssign.AssignerId = CYVIVO.AppRuntime.IdentityId;
            newAssign.AssignQty = qty;
            newAssign.PickingQty = qty;
            //已配货状态，不是拣完单的更新
            newAssign.IsConfirm = true;
            //是否拣完标记
            newAssign.IsPicking = false;
            newAssign.PickerId = null;
            newAssign.PickingDate = null;
            // Gives the copy its own Id instead of the one cloned from oldAssign.
            newAssign.GenerateId();
            // Numbers follow the existing prefix-plus-digits pattern. For example, maxAssignId 7
            // gives "D8".
            newAssign.AssignId = "D" + (maxAssignId + 1);
            RepositoryFactory.Save(newAssign);
            return newAssign;
            #endregion
        }
        /// <summary>
        /// 保存新的任务
        /// </summary>
        /// <param name="oldTask"></param>
        /// <param name="qty"></param>
        /// <param name="newAssign"></param>
        public virtual void SaveNewTask(TaskManagement oldTask, decimal qty, ShippingOrderAssign newAssign)
        {
            #region 保存新的任务
            var newTask = new TaskManagement();
            // The task is cloned from the old one and then retargeted to newAssign, both through
            // TaskSourceId and through the assign number in SecondBillDtlNo.
            newTask.Clone(oldTask, CloneOptions.DeepClone());
            newTask.Qty = qty;
            newTask.ReleaseDate = DateTime.Now;
            //已释放
            newTask.State = TaskState.Released;
            newTask.TaskSourceId = newAssign.Id;
            newTask.SecondBillDtlNo = newAssign.AssignId;
            // Operators copied from the old task are dropped, so the released task starts with
            // none.
            newTask.OperatorList.Clear();
            // A fresh task number and a fresh Id keep the copy distinct from oldTask.
            newTask.No = AppRuntime.Service.Resolve<TaskController>().GetTaskNo();
            newTask.GenerateId();
            RepositoryFactory.Save(newTask);
            #endregion
        }

        /// <summary>
        /// 红卡相关拣货验证
        /// </summary>
        /// <param name="shippingOrders"></param>
        public virtual void PickingValidationRedCard(EntityList<ShippingOrder> shippingOrders, List<double> shippingOrderDetailIdList = null, List<double> shippingOrderAssignIdList = null)
        {

        }

        /// <summary>
        /// 出货单 的实际拣货数据处理过程
        /// </summary>
        /// <param name="shippingOrders">单头集合</param>
        /// <param name="soDtlIds">明细集合</param>
        /// <param name="soAssignIds">Assign集合</param>
        private PickingToShipData PickingShippingOrder(
            EntityList<ShippingOrder> shippingOrders, List<double> soDtlIds, List<double> soAssignIds)
        {
            var transactionCtl = AppRuntime.Service.Resolve<CYVIVO.WMS.Shipment.Trans.ShippmentTransactionController>();
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();
            var wareHouseExtCtl = AppRuntime.Service.Resolve<WareHouseExtController>();
            //用于拉单到物流、客户等的库存判断
            var invCollectDataList = new List<InvCollectData>();
            //用于完成了拣货的任务
            var taskFinishDataList = new List<TaskFinishData>();
            // Collects ids of details that qualify for automatic OQC. A detail id is added once
            // per assign, so repeats are possible.
            var oqcSoDtlIds = new List<double>();
          
            // Task completion is recorded against the current user only.
            var empList = new List<double> { AppRuntime.IdentityId };
            //返回结果
            var soIds = shippingOrders.Select(f => f.Id).ToList();
            var res = new PickingToShipData
            {
                SoIds = soIds,
                SoDetailIds = soDtlIds
            };
            //检查OQC免检的出货单状态，是否要求取消
            this.CheckSoIsReqCancel(shippingOrders, "拣货".L10N());
            //验证
            this.PickingValidationRedCard(shippingOrders, soDtlIds, soAssignIds);
            this.ValidaPickingPileData(shippingOrders, soAssignIds);
            //拣货验证
            this.ValidatePicking(shippingOrders, soDtlIds, soAssignIds);
            //得到出货单的单据类型
            var orderTypes = shippingOrders.Select(p => p.OrderType.ToString()).Distinct().ToList();
            var funs = AppRuntime.Service.Resolve<TransactionController>().GetFunctions(orderTypes);
            var picker = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            // Warehouse extensions are keyed by warehouse id. ToDictionary throws if two
            // extensions share one id.
            var whExtDic = wareHouseExtCtl
                                  .GetWareHouseExt(shippingOrders.Select(p => p.ShippingWareHouseId).Distinct().ToList())
                                  .ToDictionary(p => p.WarehouseId);
            //处理Assign
            var updateLockLocIds = new List<double>();
            var snAssignList = new List<ShippingOrderAssign>();

            //出货单序列号
            var allSoSns = CYVIVO.AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSns(soIds);
            shippingOrders.ForEach(so =>
            {
                WareHouseExt warehouseExt;
                // When a warehouse has no extension, warehouseExt stays null, and IsAllowOut is
                // then taken as false below.
                whExtDic.TryGetValue(so.ShippingWareHouseId, out warehouseExt);
                // These id lists cover all details and assigns of the order, not just the selected
                // ones, so tasks for the whole order are loaded at once.
                var soDtlIdList = so.ShippingOrderDetailList.Where(d => d.ShippingOrderId == so.Id).Select(d => d.Id).ToList();
                var assignIdList = so.ShippingOrderAssignList.Where(a => a.ShippingOrderId == so.Id).Select(a => a.Id).ToList();
                var tasks = taskCtl.GetTaskManagements(so.OrderType, soDtlIdList, assignIdList);
                // The matching transaction function has a Code equal to the order type text. Its
                // IsAllowOut is read when the detail's pack quantity is set.
                var fun = funs.FirstOrDefault(f => f.Code == so.OrderType.ToString());
                //Assign的最大ID
                int maxAssignId = so.ShippingOrderAssignList.Count > 0 ? so.ShippingOrderAssignList.Max(c => Int32.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
                // Only details whose ids were passed in are picked.
                var details = so.ShippingOrderDetailList.Where(d => soDtlIds.Contains(d.Id)).ToList();
                this.PickingValidationDetail(details);
                details.ForEach(dtl =>
                {
                    // Sums PickingQty of the assigns picked in this call. A null quantity counts
                    // as 0.
                    decimal iPickingQty = 0;
                    // Only assigns of this detail that are also in the selected assign ids are
                    // processed.
                    var assignList = so.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == dtl.Id && soAssignIds.Contains(a.Id)).ToList();
                    assignList.ForEach(a =>
                    {
                        //更新ASSIGN未拣货数量
                        if (!a.IsPicking)
                        {
                            // Picks the first open task for this detail and assign. Tasks that are
                            // Finished, Cancelled or in Abstention are skipped, and the result may
                            // be null.
                            var task = tasks.FirstOrDefault(t => t.BillDtlId == dtl.Id && t.TaskSourceId == a.Id
                                           && t.State != TaskState.Finished && t.State != TaskState.Cancelled && t.State != TaskState.Abstention);
                            // maxAssignId is the largest numeric part of this order's AssignIds as
                            // loaded; for example, D3 and D7 give 7, and it is 0 when there are
                            // none. It is computed once per order. IsPicking is set only after
                            // this call, so the call still sees the assign as unpicked.
                            this.PartPickingSoAssign(a, maxAssignId, task);
                            a.IsPicking = true;
                            a.PickingDate = DateTime.Now;
                            a.PickerId = AppRuntime.IdentityId;
                            iPickingQty += a.PickingQty.GetValueOrDefault();
                        }
                        //Inventory
                        var invCollectList = this.GetAssignTransactionDatas(so, dtl, a, picker, warehouseExt?.IsAllowOut ?? false);
                        // Inventory and task data are gathered even for assigns that were already
                        // picked; only the quantity and picker updates above depend on IsPicking.
                        invCollectDataList.AddRange(invCollectList);
                        //Task
                        var taskList = this.GetAssignTaskDatas(so, a, empList);
                        taskFinishDataList.AddRange(taskList);
                        //质检出货单自动下放OQC检验
                        if (dtl.OrderState == ShippingOrderState.Picking && dtl.QuaInspectionState != null && so.ShippingWareHouse.LibraryType == LibraryType.CK)
                        {
                            // Qualifies when the detail is in Picking, has a quality inspection
                            // state and ships from a CK-type warehouse.
                            oqcSoDtlIds.Add(dtl.Id);
                        }
                        //更新库位锁定数量
                        updateLockLocIds.AddRange(this.GetAssignLockLocIds(a));
                    });

                    //包装数量
                    this.SetShippingDetailPackQty(dtl, iPickingQty, fun.IsAllowOut);
                    // Runs after every assign of the detail is handled, so the state reflects all
                    // of them.
                    AppRuntime.Service.Resolve<ShippingOrderService>().UpdateSoDtlState(dtl);
                });
                //包装标签的序列号
                var soSns = allSoSns.Where(p => p.ShippingOrderId == so.Id).Select(p => p.SN).ToList();
                // Uses only the serial numbers that belong to this order.
                this.CreateUpdatePickPackingAssign(so.No, soSns);
                //保存
                snAssignList.AddRange(so.ShippingOrderAssignList.Where(q => soAssignIds.Contains(q.Id)).ToList());
            });
            //保存包装标签
            this.UpdateSoPackingLabelSns(allSoSns, snAssignList, 0);
            //完成任务
            taskCtl.FinishTask(taskFinishDataList);
            //库存处理
            transactionCtl.InvTransaction(invCollectDataList);
            //保存出货单的状态
            var list = shippingOrders.ToList();

            // States are recalculated on the in-memory orders before the Save below persists them.
            // This follows the task and inventory processing above.
            AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(list);
            // The pile, lock and OQC updates after the save work from the ids collected in the
            // loop.
            RepositoryFactory.Save(shippingOrders);
            //更新出货单收货单
            this.UpdatePickingPileData(shippingOrders, soAssignIds);
            //处理库位锁定数量
            this.UpdateSoAssignLocLock(updateLockLocIds);
            //自动转OQC出货单
            this.AutoSentSoDtlOqcData(oqcSoDtlIds);
            // Returns the order ids and the detail ids exactly as passed in.
            return res;
        }

        /// <summary>
        /// 出货单拣货单身验证
        /// </summary>
        /// <param name="soDtls">单身集合</param>
        public virtual void PickingValidationDetail(List<ShippingOrderDetail> soDtls)
        {
        }
    }
}
