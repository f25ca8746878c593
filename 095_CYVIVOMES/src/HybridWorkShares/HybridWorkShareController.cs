/*
 * Moves overproduction share plans through audit, audit cancellation and feed-out. AuditWorkShare
 * checks that the chosen shares have one overproduction number, batch numbers and positive
 * returns. It then sets each detail's share from TotalFeedQty and marks a share Finish only when
 * the shares add back up. CancelAuditWorkShare resets shares that are not closed to PendingReview.
 * CreateWorkFeedSO takes Finish shares, sends a shipping-order event for each detail whose feeding
 * warehouse is lineside stock, and closes each share. Each method works inside one MES transaction
 * that is completed after its loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.MES.HybridWorkShares.Enum;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment;
using ShippingOrderType = CYVIVO.Core.Enums.OrderType;
using ShippingOrderPriorityType = CYVIVO.WMS.Common.PriorityType;

// ReSharper disable InconsistentNaming
namespace CYVIVO.MES.HybridWorkShares
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Data;
    using ValidationException = CYVIVO.Domain.Validation.ValidationException;
    using WorkOrderBom = CYVIVO.MES.WorkOrders.WorkOrderBom;

    /// <summary>
    /// 簇绒套产均摊控制器
    /// </summary>
    public partial class HybridWorkShareController:DomainController
    {
        /// <summary>
        /// 审核HybridWorkShares
        /// </summary>
        public virtual void AuditWorkShare(List<double> planIdList)
        {
            //1、 根据选定均摊计划查询；(按相同套产编号进行计算)
            var entityList = Query<HybridWorkShare>()
                .Where(p => planIdList.Contains(p.Id))
                .ToList(eager: new EagerLoadOptions().LoadWithViewProperty());
            // Two shares with different overproduction numbers give a distinct count of 2 and stop
            // the audit. An empty selection gives 0 and passes, so nothing is saved.
            if (entityList.Select(p => p.OverProductionNo).Distinct().Count() > 1)
                throw new ValidationException("套产编号不一致，不能进行计算。");
            if (entityList.Any(p => p.BatchNo.IsNullOrEmpty()))
                throw new ValidationException("批次号不能为空。");
            // Zero counts as "no return", so a batch must have a strictly positive ReturnQty.
            if (entityList.Any(p => p.ReturnQty <= 0))
                throw new ValidationException("存在没有退纱的草丝批次，不能进行计算。");
            
            using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                foreach (var workShare in entityList)
                {
                    //2、均摊明细根据投料数据结果，计算套产均摊数量
                    decimal totalQty=0;
                    //均摊到套产总量的工单
                    foreach (var planDetail in workShare.WorkShareDetailList)
                    {
                        // With TotalFeedQty 100 and RequireQtyPer values of 0.6 and 0.4, the
                        // shares are 60 and 40, totalQty is 100, and the share becomes Finish.
                        // With ratios of 0.5 and 0.3 the total is 80, so the state is left as it
                        // was.
                        planDetail.ShareQty = workShare.TotalFeedQty*planDetail.RequireQtyPer;
                        totalQty += planDetail.ShareQty;
                    }
                    // The check is an exact decimal comparison, so ratios that do not add up to
                    // exactly 1 never reach Finish. The totalQty > 0 condition rules out an empty
                    // detail list or a zero feed.
                    if (totalQty == workShare.TotalFeedQty && totalQty > 0)
                        workShare.ApprovalState = ApprovalState.Finish;
                    RepositoryFactory.Save(workShare);
                }
                // Reached only when no share threw. One failing share leaves the scope uncompleted
                // for all of them.
                scope.Complete();
            }
        }

        /// <summary>
        /// 取消审核HybridWorkShares
        /// </summary>
        public virtual void CancelAuditWorkShare(List<double> planIdList)
        {
            using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                foreach (var id in planIdList)
                {
                    // Each id is fetched and reset to PendingReview unless it is already closed,
                    // all inside one transaction.
                    var planList = RF.GetById<HybridWorkShare>(id);
                    // A single closed share anywhere in the list throws before Complete. The
                    // resets already made for earlier ids in the same call are therefore not
                    // committed either. ShareQty values are not touched here.
                    if (planList.ApprovalState == ApprovalState.Close)
                        throw new ValidationException("已关闭的均摊计划不能取消审核。");
                    planList.ApprovalState = ApprovalState.PendingReview;
                    RepositoryFactory.Save(planList);
                }

                scope.Complete();
            }

        }

        /// <summary>
        /// 生成投料出库单并关闭出库单
        /// </summary>
        /// <param name="IdList"></param>
        public virtual void CreateWorkFeedSO(List<double> IdList)
        {
            using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                foreach (var id in IdList)
                {
                    var planList = RF.GetById<HybridWorkShare>(id, new EagerLoadOptions().LoadWithViewProperty());
                    // Only audited shares (Finish) can be fed out. A second call on the same share
                    // fails, because the share is already Close.
                    if (planList.ApprovalState != ApprovalState.Finish)
                        throw new ValidationException("只有已审核的均摊计划才能生成投料出库单。");
                    foreach (var detail in planList.WorkShareDetailList)
                    {
                        var machine = detail.ProductionNote.Machine;
                        var creator = AppRuntime.Service.Resolve<LinesideWarehouseController>();
                        // The lineside warehouse is looked up by machine and the work-feeding
                        // business type. A missing one aborts the whole call, naming the machine
                        // code.
                        var linesideWarehouse = creator.GetLinesideWarehouse(machine.Id,
                            BusinessType.WorkFeeding);
                        if (linesideWarehouse == null)
                            throw new ValidationException("机台[{0}]没有维护产线线边仓-投料数据。".L10nFormat(machine.Code));
                        //要生成线边仓出库的投料需求
                            if (linesideWarehouse.Warehouse.LibraryType == Warehouses.LibraryType.LinesideStock)
                            {
                                // An event is built only for lineside-stock warehouses. Details in
                                // other warehouse types are skipped silently, yet the share is
                                // still closed below.
                                var @event = new RemoteWorkFeedSOEvent();
                                @event.RemoteSOEventList = new List<RemoteSOEvent>();
                                // The enterprise on the order is the parent department looked up
                                // by the machine's code, not by its id.
                                var parentDepartment = AppRuntime.Service.Resolve<EnterpriseController>().GetDepartment(machine.Code);
                                if (parentDepartment == null)
                                    throw new ValidationException("企业模型[{0}]没有维护上级部门。".L10nFormat(machine.Code));
                                var callEvent = new RemoteSOEvent();
                                callEvent.OrderType = (int)ShippingOrderType.WorkConsumables;
                                callEvent.PriorityType = (int)ShippingOrderPriorityType.Normal;
                                callEvent.EnterpriseId = parentDepartment.Id;
                                callEvent.ShippingWareHouseId = linesideWarehouse.WarehouseId;
                                //关闭投料单
                                callEvent.IsPartShipping = false;
                                callEvent.WorkOrderId = detail.WorkOrderId;
                                callEvent.DetailList = new List<RemoteSODTLEvent>();
                                var dtlCallEvent = new RemoteSODTLEvent();
                                // Each event carries exactly one detail, so its line number is
                                // always "1".
                                dtlCallEvent.LineNo = "1";
                                dtlCallEvent.WorkNo = detail.WorkOrder.No;
                                dtlCallEvent.ItemId = detail.ItemId;
                                // The expected quantity is the ShareQty written during audit.
                                dtlCallEvent.ExpectQty = detail.ShareQty;
                                dtlCallEvent.AppointLotCode = detail.BatchNo;
                                // The reservation is copied from the first BOM line of this work
                                // order and item whose IsDelete is not true, so null counts as not
                                // deleted. If no such line exists, the reservation fields stay
                                // unset.
                                if (callEvent.WorkOrderId > 0 && dtlCallEvent.ItemId > 0)
                                {
                                    var bom = Query<WorkOrderBom>().Where(p =>
                                            p.WorkOrderId == callEvent.WorkOrderId && p.ItemId == dtlCallEvent.ItemId &&
                                            p.IsDelete != true)
                                        .FirstOrDefault();
                                    if (bom != null)
                                    {
                                        dtlCallEvent.ReservationNo = bom.ReserveNo;
                                        dtlCallEvent.ReservationLineNo = bom.ReserveLineNo;
                                    }
                                }

                                callEvent.DetailList.Add(dtlCallEvent);
                                @event.RemoteSOEventList.Add(callEvent);
                                var controller = AppRuntime.Service.Resolve<ShippingOrderController>();
                                // One shipping order is created and finished per qualifying
                                // detail, inside the same MES transaction.
                                controller.CreateShippingOrderAndFinish(@event);
                            }
                    }
                    // Close is set once all details are processed, even if none of them produced
                    // an event.
                    planList.ApprovalState = ApprovalState.Close;
                    RepositoryFactory.Save(planList);
                }

                scope.Complete();
            }
        }
    }
}
