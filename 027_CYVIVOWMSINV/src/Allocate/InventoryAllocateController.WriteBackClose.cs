/*
 * Writes allocation and closing results back to the requirement side, and builds the follow-up
 * inbound bill for an inventory allocate. UpdateAllotReqDtlData spreads allotted and cancelled
 * quantities over require details. When the bill is closed or finished, it also updates the
 * delivery plans and then the LES stock orders through UpdateLesStockOrderByDeliveryPlans.
 * CreateAllocateInBill turns a finished same-organization bill into a confirmed inbound allocate
 * with copied requirements, details, serials and tasks. CloseInvAllocates calls CloseAllocateData
 * for each bill, which works inside one WMS transaction scope and, for bills that are not
 * demand-allocated, reaches UpdateAllotReqDtlData with isClose set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.INV.Trans;
using System.Transactions;
using CYVIVO.Data;
using CYVIVO.ShipPlan;
using DeliveryPlanStatus = CYVIVO.ShipPlan.DeliveryState;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.LES.StockOrders;
using CYVIVO.LES.StockOrders.Service;
using CYVIVO.WorkFlow.Base;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Threading;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Interfaces;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    ///  inventory allocate 域控制器
    ///     1.所有的方法都应该是 virtual
    ///     2.创建方法使用Factory.CreateEntity.CreateModel<EntityType>.加载 EntityType 实体
    ///     3.贯穿整个业务流程的错误，请使用异常，自动回滚
    /// </summary>
    public partial class InventoryAllocateController : CYVIVO.DomainController
    {
        /// <summary>
        /// 更新库存分配需求明细单中已分配的数量
        /// </summary>
        /// <param name="invallocate"></param>
        /// <param name="reqDtlIds">显示界面库存分配单明细选中的分配需求编号列表</param>
        /// <param name="isClose">是否关闭进行分配回滚</param>
        public virtual void UpdateAllotReqDtlData(InventoryAllocate invallocate, List<double> reqDtlIds, bool isClose = false)
        {
            // Only the selected requirement lines take part; their line numbers then pick the
            // require details.
            var reqList = invallocate.RequirementList.Where(p => reqDtlIds.Contains(p.Id)).ToList();
            // Requirement line numbers are compared as strings because the require details hold
            // LineNo as text; several selected requirements on one line collapse to one key here.
            var reqIds = reqList.Select(p => p.LineNo.ToString()).Distinct().ToList();
            // All require details of the bill are loaded, not only the selected lines; the loop
            // filters them, and the whole list is saved and later scanned for delivery plans.
            var invAllotReqDtlList = GetInventoryAllocateRequireDetails(new List<double>() { invallocate.Id });
            if (invAllotReqDtlList.Any())
            {
                // allotQty and cancelQty are the running amounts still to be spread; fg true means
                // they are used up, so the next detail reloads them from its own requirement line.
                var allotQty = decimal.Zero;
                var cancelQty = decimal.Zero;
                var fg = true;
                // Details are walked in Id order, so the earlier details of a line are filled
                // first.
                foreach (var p in invAllotReqDtlList.Where(t => reqIds.Contains(t.LineNo)).OrderBy(p => p.Id).ToList())
                {
                    if (fg)
                    {
                        // On reload, the amounts are the sums of AllottedQty and CancelQty over
                        // all selected requirements with this detail's line number.
                        var l = reqList.Where(q => q.LineNo.ToString() == p.LineNo).ToList();
                        allotQty = l.Sum(q => q.AllottedQty);
                        cancelQty = l.Sum(q => q.CancelQty);
                    }
                    // Open quantity of the detail: what is neither shipped nor cancelled yet.
                    var qty = p.RequireQty - p.ShippingQty - p.CancelQty;
                    if (qty <= decimal.Zero)
                    {
                        // A detail with nothing open takes nothing and leaves fg and the running
                        // amounts unchanged for the next detail.
                        continue;
                    }
                    else if (allotQty <= decimal.Zero && cancelQty <= decimal.Zero)
                    {
                        continue;
                    }
                    else
                    {
                        // Allotted quantity is placed first, up to the open quantity; example:
                        // RequireQty 10, ShippingQty 2, CancelQty 0 give qty 8, and allotQty 5
                        // raises ShippingQty to 7 and leaves 0.
                        if (qty >= allotQty)
                        {
                            p.ShippingQty += allotQty;
                            allotQty = decimal.Zero;
                            fg = true;
                        }
                        else
                        {
                            p.ShippingQty += qty;
                            allotQty -= qty;
                            fg = false;
                        }
                        // Cancelled quantity then fills what is still open after the new shipping
                        // quantity; in the example qty2 is 3, so with cancelQty 4 CancelQty
                        // becomes 3 and 1 remains to spread.
                        var qty2 = p.RequireQty - p.ShippingQty - p.CancelQty;
                        if (qty2 >= cancelQty)
                        {
                            p.CancelQty += cancelQty;
                            cancelQty = decimal.Zero;
                        }
                        else
                        {
                            p.CancelQty += qty2;
                            cancelQty -= qty2;
                        }
                        // This overrides the fg set above: the next detail reloads only when both
                        // amounts are used up, otherwise the remainder (1 in the example) carries
                        // on to the next detail in Id order.
                        fg = allotQty <= decimal.Zero && cancelQty <= decimal.Zero;
                    }
                }
                // The full loaded list is saved, including details the loop left unchanged.
                RepositoryFactory.Save(invAllotReqDtlList);
                //寸裁行退发货关闭已分配完操作时将关闭配送计划单行和LES销售出货单明细行
                if (isClose|| (invallocate.OrderType == OrderType.库存分配 && (invallocate.AllocateState == AllocateState.Finish || invallocate.AllocateState == AllocateState.Close)))
                {
                    // Plans come from every require detail of the bill that is still short of its
                    // RequireQty, not just from the selected ones.
                    var datas = invAllotReqDtlList.Where(p => p.RequireQty > p.ShippingQty).Select(p => p.ShipPlanId).Distinct().ToList();
                    if (datas.Any())
                    {
                        EntityList<DeliveryPlan> plans = Service.Resolve<DeliveryPlanController>().GetDeliveryPlans(datas);
                        if (invallocate.OrderType == OrderType.库存分配)
                        {
                            // For 库存分配, every such plan is closed.
                            plans.ForEach(p => p.State = DeliveryPlanStatus.已关闭);
                        }
                        else if (invallocate.OrderType == OrderType.库存调整)
                        {
                            // For 库存调整, a plan becomes 已分配完 when its RequireQty equals its
                            // InventoryAllocatedQty, otherwise 已关闭; the Any lookup finds the plan
                            // itself by Id. Other order types keep their state but still go
                            // through the update and save below.
                            plans.ForEach(p => p.State = plans.Any(r => r.Id == p.Id && r.RequireQty == r.InventoryAllocatedQty) ? DeliveryPlanStatus.已分配完 : DeliveryPlanStatus.已关闭);
                        }
                        Service.Resolve<DeliveryPlanController>().UpdateDeliveryPlanState(plans);
                        RepositoryFactory.Save(plans);
                        // Runs after the plans are saved, since it reloads the plans by number and
                        // line before updating the stock orders.
                        UpdateLesStockOrderByDeliveryPlans(plans);
                    }
                }
            }
        }

        /// <summary>
        /// 更新LES出货单信息
        /// </summary>
        /// <param name="plans"></param>
        public virtual void UpdateLesStockOrderByDeliveryPlans(EntityList<DeliveryPlan> plans)
        {
            var stockOrderService = Service.Resolve<StockOrderService>();
            var stockOrderDetailService = Service.Resolve<StockOrderDetailService>();
            // Stock orders are looked up by plan number, while plans are reloaded by the key No
            // followed directly by LineNo, concatenated with no separator.
            var nos = plans.Select(p => p.No).Distinct().ToList();
            var detailNos = plans.Select(p => p.No + p.LineNo).Distinct().ToList();
            // The parameter is replaced by the reloaded plans, so the stock order details are
            // compared against stored plan state; the caller's list itself is not changed.
            plans = detailNos.SplitContains(collection =>
            {
                return GetDeliveryPlanByNoAndLineNo(collection.ToList());
            });
            var stockOrders = stockOrderService.GetStockOrderByNos(nos, new EagerLoadOptions().LoadWithViewProperty());
            // When no LES stock order matches the plan numbers, there is nothing to update.
            if (stockOrders.Count == 0)
                return;
            // Each stock order updates its own detail states against the reloaded plans, and all
            // of them are saved together.
            stockOrders.ForEach(p => stockOrderDetailService.UpdateDetailStateBySecSpecify(p, plans));
            RepositoryFactory.Save(stockOrders);
        }

        /// <summary>
        /// 删除库存分配的出货单行退发货回写
        /// </summary>
        /// <param name="invallocate"></param>
        /// <param name="reqDtlIds"></param>
        public virtual void DeleteUpdateAllotDtlData(InventoryAllocate invallocate, List<double> reqDtlIds)
        {
            // RequirementId on the detail is nullable, so the ids are lifted to double? for the
            // Contains in the delete filter.
            List<double?> reqDtlIds2 = reqDtlIds.Select(d => (double?)d).ToList();
            // Only details of those requirements that are still in Create state are deleted;
            // details that are confirmed or further along stay.
            var allotDtls = DB.Delete<InventoryAllocateDetail>().Where(p => reqDtlIds2.Contains(p.RequirementId) && p.AllocateState == AllocateState.Create).Execute();
        }

        /// <summary>
        /// 根据分配确认单据生成分配入库单
        /// </summary>
        /// <param name="invallocate"></param>
        public virtual void CreateAllocateInBill(InventoryAllocate invallocate)
        {
            PackingLabelSnService snService = Service.Resolve<PackingLabelSnService>();
            // The target warehouse decides the serial and label handling below, and its stage
            // location becomes the target of every new detail (a null Id if there is none).
            var targetWarehouse = RF.GetById<Warehouse>(invallocate.TargetWHId);
            var stageLoc = Service.Resolve<WarehouseController>().GetStageStorageLocation(invallocate.TargetWHId);
            // The state is read again by Id rather than taken from the passed object. The inbound
            // bill is built only for a finished bill whose source and target organizations match;
            // otherwise the method does nothing.
            if (GetAllocateState(invallocate.Id) == AllocateState.Finish && invallocate.SourceOrgId == invallocate.TargetOrgId)
            {
                // The new bill is a confirmed 库存分配 of source type 分配, points back to the finished
                // bill through SourceNo, and is audited by the current identity.
                var invallocateIn = new InventoryAllocate();
                invallocateIn.GenerateId();
                invallocateIn.No = GetInventoryAllocateNo();
                invallocateIn.TransDate = invallocate.UpdateDate;
                invallocateIn.OrderType = OrderType.库存分配;
                invallocateIn.SourceType = CYVIVO.Inventory.Task.SourceType.分配;
                invallocateIn.SourceNo = invallocate.No;
                invallocateIn.AllocateState = AllocateState.Confirm;
                invallocateIn.AuditById = CYVIVO.AppRuntime.IdentityId;
                invallocateIn.AuditDate = DateTime.Now;
                invallocateIn.ReasonDesc = invallocate.ReasonDesc;
                invallocateIn.ReasonId = invallocate.ReasonId;
                invallocateIn.SourceWHId = invallocate.SourceWHId;
                invallocateIn.TargetWHId = invallocate.TargetWHId;
                invallocateIn.TaskLevel = invallocate.TaskLevel;
                invallocateIn.OutboundOperatorId = invallocate.OutboundOperatorId;
                invallocateIn.PickToId = invallocate.PickToId;
                invallocateIn.ShipperCode = invallocate.ShipperCode;
                invallocateIn.IsDemandAllocate = invallocate.IsDemandAllocate; // 是否要求关联需求
                invallocateIn.SourceOrgId = invallocate.SourceOrgId;
                invallocateIn.TargetOrgId = invallocate.TargetOrgId;
                var invAllocateSnList = invallocate.InventoryAllocateSnList;
                // Only finished details of the source bill are turned into inbound details.
                var invInAllocateDtls = GetInventoryAllocateDetailData(invallocate.Id, AllocateState.Finish);
                var employeeCode = Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                var invAllotReqDtlList = GetInventoryAllocateRequireDetails(new List<double>() { invallocate.Id });
                var newReqDtls = new EntityList<InventoryAllocateRequireDetail>();
                var newAlloDtls = new EntityList<InventoryAllocateDetail>();
                var newAlloSns = new EntityList<InventoryAllocateSn>();
                var lpns = new List<string>();
                invInAllocateDtls.ForEach(p =>
                {
                    // requirementId ends up as the Id of the last matching finished requirement,
                    // or stays null if the detail's requirement is not finished.
                    double? requirementId = null;
                    Requirement requirement = null;
                    invallocate.RequirementList.Where(q => q.Id == p.RequirementId&&q.AllocateState==AllocateState.Finish).ForEach(q =>
                    {
                        // The copied requirement asks for, and is allotted, exactly the finished
                        // quantity, with nothing cancelled.
                        requirement = new Requirement()
                        {
                            InventoryAllocateId = invallocateIn.Id,
                            AllocateState = AllocateState.Confirm,
                            AllottedQty = q.FinishQty,
                            AssignRuleId = q.AssignRuleId,
                            CancelQty = decimal.Zero,
                            CustomerId = q.CustomerId,
                            ItemExtProp = q.ItemExtProp,
                            ItemExtPropName = q.ItemExtPropName,
                            ItemId = q.ItemId,
                            LineNo = q.LineNo,
                            LotAtt01 = q.LotAtt01,
                            LotAtt02 = q.LotAtt02,
                            LotAtt03 = q.LotAtt03,
                            LotAtt04 = q.LotAtt04,
                            LotAtt05 = q.LotAtt05,
                            LotAtt06 = q.LotAtt06,
                            LotAtt07 = q.LotAtt07,
                            LotAtt08 = q.LotAtt08,
                            LotAtt09 = q.LotAtt09,
                            LotAtt10 = q.LotAtt10,
                            LotAtt11 = q.LotAtt11,
                            LotAtt12 = q.LotAtt12,
                            LotId = q.LotId,
                            OnhandQty = q.OnhandQty,
                            Remark = q.Remark,
                            RequireQty = q.FinishQty,
                            SourceRequireQty = q.SourceRequireQty,
                            TurnOverRuleId = q.TurnOverRuleId
                        };
                        requirement.GenerateId();
                        requirementId = requirement.Id;
                        // 分配入库需求集合
                        invallocateIn.RequirementList.Add(requirement);
                        // 分配需求明细
                        foreach (var q2 in invAllotReqDtlList.Where(t => t.RequirementId.HasValue && t.RequirementId.Value == q.Id).ToList())
                        {
                            // Each old require detail of the requirement is copied with its
                            // shipped quantity as the new RequireQty, so the inbound side demands
                            // what was shipped.
                            InventoryAllocateRequireDetail data = new InventoryAllocateRequireDetail()
                            {
                                CancelQty = decimal.Zero,
                                InventoryAllocateId = invallocateIn.Id,
                                ItemExtProp = q2.ItemExtProp,
                                ItemExtPropName = q2.ItemExtPropName,
                                ItemId = q2.ItemId,
                                LineNo = q2.LineNo,
                                LotCode = q2.LotCode,
                                ProductBatch = q2.ProductBatch,
                                RequireQty = q2.ShippingQty,
                                RequirementId = requirement.Id,
                                ShipPlanId = q2.ShipPlanId,
                                SoRequireDtlNo = q2.SoRequireDtlNo,
                                SoRequireNo = q2.SoRequireNo
                            };
                            data.GenerateId();
                            newReqDtls.Add(data);
                        }
                    });

                    var invallocateInDtl = new InventoryAllocateDetail();
                    invallocateInDtl.GenerateId();
                    invallocateInDtl.LineNo = p.LineNo;
                    invallocateInDtl.InventoryAllocateId = invallocateIn.Id;
                    invallocateInDtl.RequirementId = requirementId;
                    // The inbound move starts where the outbound move ended: the old target
                    // location and LPN become the source, and the target warehouse's stage
                    // location is the new target. TargetLocationId must have a value here, or
                    // .Value throws.
                    invallocateInDtl.SourceStorageLocationId = p.TargetLocationId.Value;
                    invallocateInDtl.Lpn = p.TargetLpn;
                    invallocateInDtl.AssignQty = p.AssignQty;
                    invallocateInDtl.Lot = p.Lot;
                    invallocateInDtl.ProjectNo = p.ProjectNo;
                    invallocateInDtl.TaskNo = p.TaskNo;
                    invallocateInDtl.StorerCode = p.StorerCode;
                    invallocateInDtl.OnhandState = p.OnhandState;
                    invallocateInDtl.TargetLocationId = stageLoc?.Id;
                    invallocateInDtl.AllocateState = AllocateState.Confirm;
                    invallocateInDtl.ItemId = p.ItemId;
                    invallocateInDtl.TargetLpn = p.TargetLpn;
                    invallocateInDtl.LotLpnOnhandId = p.LotLpnOnhandId;
                    invallocateInDtl.AvailableQty = p.AssignQty;
                    invallocateInDtl.ItemExtProp = p.ItemExtProp;
                    invallocateInDtl.ItemExtPropName = p.ItemExtPropName;
                    invallocateInDtl.SourceErpWarehouseId = p.SourceErpWarehouseId;
                    invallocateInDtl.ToErpWarehouseId = p.ToErpWarehouseId;
                    // LPNs are collected once each, skipping empty values and "*".
                    if (invallocateInDtl.Lpn.IsNotEmpty() && invallocateInDtl.Lpn != "*" && !lpns.Contains(invallocateInDtl.Lpn))
                    {
                        lpns.Add(invallocateInDtl.Lpn);
                    }
                    if (targetWarehouse.LibraryType == CYVIVO.Warehouses.LibraryType.储位库)   //无序库
                    {
                        // The serials of this source detail are copied onto the new detail with
                        // source type 入库.
                        var sns = invAllocateSnList.Where(sn => sn.InventoryAllocateId == invallocate.Id && sn.InventoryAllocateDetailId == p.Id).ToList();
                        var snList = sns.Select(sn => new InventoryAllocateSn(){LineNo = invallocateInDtl.LineNo,
                            PackageNo = sn.PackageNo, SN = sn.SN, Qty = sn.Qty, SourceType = CYVIVO.Inventory.Task.SourceType.入库, ItemId = sn.ItemId,
                            InventoryAllocateId = invallocateIn.Id, InventoryAllocateDetailId = invallocateInDtl.Id }).ToList();
                        newAlloSns.AddRange(snList);
                    }
                    newAlloDtls.Add(invallocateInDtl);
                });
                // The header is saved first, then details, serials and require details; the new
                // requirements are carried by the header's RequirementList.
                RepositoryFactory.Save(invallocateIn);
                RepositoryFactory.Save(newAlloDtls);
                RepositoryFactory.Save(newAlloSns);
                RepositoryFactory.Save(newReqDtls);
                // Tasks are created only after the details are saved, one per new detail, using
                // the current employee's code.
                foreach (var d in newAlloDtls)
                {
                    InvAllocateCreateTask(d, employeeCode, null);
                }
                if (targetWarehouse.LibraryType == CYVIVO.Warehouses.LibraryType.储位库)   //无序库
                {
                    // Packing label assignments move from the old bill number to the new one with
                    // LastState cleared, and the change is logged as 库存调整分配明细.
                    var assigns = Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssignByBillNo(invallocate.No, typeof(InventoryAllocate).FullName);
                    if (assigns.Any())
                    {
                        assigns.ForEach((p) =>
                        {
                            p.OrderNo = invallocateIn.No;
                            p.LastState = null;
                        });
                        RepositoryFactory.Save(assigns);
                        Service.Resolve<PackingLabelAssignController>().CreateAssignLog(assigns.ToList(), TransType.库存调整分配明细);
                    }
                }
                else
                {
                    // For other warehouse types, the bill's serials are set back to 有效 and their
                    // packing assignments are removed instead of being moved.
                    snService.UpdatePackingLabelSns(invAllocateSnList.Select(p => p.SN).ToList(), null, null, null, false, SNState.有效, false);
                    AllotDeletePackAssignData(invAllocateSnList.ToList());
                }
                if (lpns.Any())
                {
                    // Piles of the collected LPNs are updated against the new bill number.
                    Service.Resolve<PileController>().UpdatePiles(lpns, invallocateIn.No, BusinessType.库存分配);
                }
            }
        }

        /// <summary>
        /// 关闭分配确认单据
        /// </summary>
        /// <param name="idList"></param>
        public virtual void CloseInvAllocates(List<double> idList)
        {
            // Each bill is closed by CloseAllocateData in its own scope; an exception stops the
            // loop at that bill.
            var invAllocates = GetInvAllocateList(idList, null);
            invAllocates.ForEach(invAllocate =>
            {
                CloseAllocateData(invAllocate);
            });
        }

        /// <summary>
        /// 关闭库存分配单据
        /// </summary>
        /// <param name="invallocate"></param>
        public virtual void CloseAllocateData(InventoryAllocate invallocate)
        {
            // All writes below share one WMS transaction; leaving the block without Complete, for
            // example through a validation exception, rolls them back.
            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // An update on the bill's row runs inside the scope before the bill is reloaded
                // with view properties, so the validation and changes below work on the stored
                // bill rather than on the caller's copy.
                DB.Update<InventoryAllocate>().Where(l => l.Id == invallocate.Id).Execute();
                invallocate = RF.GetById<InventoryAllocate>(invallocate.Id, new EagerLoadOptions().LoadWithViewProperty());
                ValidateCloseAllocateData(invallocate);
                // Demand-allocated bills close their confirmed details and post an inventory
                // transaction for them; other bills cancel their open requirements instead.
                if (invallocate.IsDemandAllocate.GetValueOrDefault())
                {
                    List<double> invDtlIds = invallocate.InventoryAllocateDetailList.Select(p => p.Id).ToList();
                    // This check runs before any change, so a bill it rejects is left untouched.
                    ValidateAllotInstructSended(invallocate, invDtlIds);
                    EntityList<InventoryAllocateDetail> invdtlList = new EntityList<InventoryAllocateDetail>();
                    List<InvCollectData> datas = new List<InvCollectData>();
                    var employeeCode = Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                    // Only Confirm details are closed: Flag is cleared and a collect record is
                    // built for each with the value 2 as given, then the inventory transaction and
                    // task closing run once for the whole batch.
                    invallocate.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Confirm).ForEach((invdtl) =>
                    {
                        invdtlList.Add(invdtl);
                        invdtl.Flag = false;
                        invdtl.AllocateState = AllocateState.Close;
                        datas.Add(AddAllotInvCollectData(invallocate, invdtl, 2, employeeCode));
                    });
                    if (datas.Any())
                    {
                        InvallocateCtl.AllotInvTransaction(datas);
                    }
                    if (invdtlList.Any())
                    {
                        InvAllocateCloseTask(invallocate, invdtlList);
                    }
                }
                else
                {
                    var reqDtlIds = new List<double>();
                    // Requirements under audit or executing have everything not yet allotted
                    // cancelled; example: RequireQty 10 and AllottedQty 6 give CancelQty 4.
                    invallocate.RequirementList.Where(p => p.AllocateState == AllocateState.RequireAudit
                    || p.AllocateState == AllocateState.Executing).ForEach((require) =>
                    {
                        require.CancelQty = require.RequireQty - require.AllottedQty;
                        require.CloseById = (double?)AppRuntime.IdentityId;
                        require.CloseDate = DateTime.Now;
                        UpdateRequirementState(require);
                        reqDtlIds.Add(require.Id);
                    });
                    // isClose is true, so affected plans and outbound lines are closed.
                    UpdateAllotReqDtlData(invallocate, reqDtlIds, true);
                }
                // The header state is recomputed from the changed lines before the save, and
                // Complete then commits the scope.
                invallocate.AllocateState = UpdateInvAllocateState(invallocate);
                RepositoryFactory.Save(invallocate);
                scope.Complete();
            }
            // The stocktake upload to the ERP is started only after the scope is disposed and
            // committed, and only for 盘点分配 bills whose source is 盘点.
            AsyncHelper.InvokeSafe(() =>
            {
                if (invallocate.OrderType == OrderType.盘点分配 && invallocate.SourceType == CYVIVO.Inventory.Task.SourceType.盘点)
                    Service.Resolve<InventoryAllocateUploadController>().ExtinterFaceDirectInvUploadErp(invallocate, 8, null, null);
            });
        }

        /// <summary>
        /// Asks the instruct service for instruction task ids of the given details, filtered by
        /// 未下发指令. Any result throws a ValidationException, which inside CloseAllocateData aborts
        /// the close and rolls back the scope.
        /// </summary>
        private void ValidateAllotInstructSended(InventoryAllocate invallocate, List<double> invDtlIds)
        {
            var instructService = Service.Resolve<IInstruct>();
            var instructTaskIds = instructService.GetInstructTaskIds(invallocate.OrderType,invallocate.Id,invDtlIds, new List<WMSStatus>() { WMSStatus.未下发指令 });
            if (instructTaskIds.Any())
            {
                throw new ValidationException("单据:[{0}]已下发指令，不能关闭".L10nFormat(invallocate.No));
            }
        }
    }
}
