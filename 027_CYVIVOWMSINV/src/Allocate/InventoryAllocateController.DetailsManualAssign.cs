/*
 * Handles inventory allocation detail lines in three ways: closing confirmed details and releasing
 * their stock, query helpers that load details by header, item, id, requirement or line number,
 * and manual assignment of stock by package. ValidateManualAssign changes no data: it checks that
 * packages exist in stock, are not already assigned, and fit the matching lot/LPN availability.
 * ManualAssign releases earlier details, groups package stock by dimensions, and extends or adds
 * details through CreateManualAssignDetails. Closing submits its collected InvCollectData itself,
 * while ManualAssign only appends entries and ids to the caller's lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.WorkFlow.Base;
using CYVIVO.WMS.INV.Trans;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Services;
using CYVIVO.WMS.Receipt;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Inventory;
using System.Data.SqlClient;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Shipment;
using CYVIVO.LES;


namespace CYVIVO.WMS.INV.Allocate
{
    public partial class InventoryAllocateController : DomainController
    {
        /// <summary>
        /// 分配通知执行 关闭明细（明细状态为待办）
        /// </summary>
        /// <param name="idlist"></param>
        /// <param name="invallocate"></param>
        public virtual void DetailCloseAllocate(List<double> idlist, InventoryAllocate invallocate)
        {
            // All database work below runs inside one "WMS" transaction scope. An exception before
            // Complete leaves the scope uncompleted, so the detail updates, stock release and
            // header save are not committed together.
            using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Issues an update on the database rows of the selected detail ids before the
                // header is reloaded and validated.
                DB.Update<InventoryAllocateDetail>().Where(p => idlist.Contains(p.Id)).Execute();

                // Reloads the header by id so the state check and the detail and serial number
                // lists below reflect stored data, not the caller's copy.
                invallocate = RF.GetById<InventoryAllocate>(invallocate.Id);
                // Only headers in Confirm or Executing may have details closed; any other header
                // state stops the whole operation.
                if (!(invallocate.AllocateState == AllocateState.Confirm || invallocate.AllocateState == AllocateState.Executing))
                {
                    throw new ValidationException("单据:[{0}]的状态不是分配、执行中,不能进行关闭操作!".L10nFormat(invallocate.No));
                }

                // Only selected details still in Confirm state count; selected ids in other states
                // are skipped here and in the close loop below.
                var tmpInvDtlIds = invallocate.InventoryAllocateDetailList.Where(p => idlist.Contains(p.Id) && p.AllocateState == AllocateState.Confirm).Select(p => p.Id).ToList();
                // Closing is refused while any serial number row still points at one of the
                // details being closed.
                if (invallocate.InventoryAllocateSnList.Any(p => tmpInvDtlIds.Contains(p.InventoryAllocateDetailId)))
                {
                    throw new ValidationException("单据:[{0}]需要先删除序列号页签的数据才能关闭单据！".L10nFormat(invallocate.No));
                }

                // Further validation of the selected ids against allot instructions runs before
                // any detail is changed in memory.
                ValidateAllotInstructSended(invallocate, idlist);

                // Collects the details actually closed so the WMS close task is raised only for
                // them.
                var invdtlList = new EntityList<InventoryAllocateDetail>();
                var datas = new List<InvCollectData>();
                // The current user's employee code is resolved once and stamped on every collected
                // transaction record.
                var employeeCode = ObjectContext.Current.Resolve<CYVIVO.Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                
                // With no details on the header, release and task steps are skipped, but the
                // header state is still recomputed and saved.
                if (invallocate.InventoryAllocateDetailList.Count > 0)
                {
                    // Uses the same filter as the serial number check, so exactly the details
                    // verified above are closed.
                    invallocate.InventoryAllocateDetailList.Where(p => idlist.Contains(p.Id) && p.AllocateState == AllocateState.Confirm).ForEach(invdtl =>
                    {
                        invdtlList.Add(invdtl);
                        // Flag is cleared together with the move to Close on each closed detail.
                        invdtl.Flag = false;
                        invdtl.AllocateState = AllocateState.Close;
                        // Builds a stock transaction record for this detail with mode 2; the
                        // assign path uses 1 for the same helper.
                        datas.Add(AddAllotInvCollectData(invallocate, invdtl, 2, employeeCode));
                    });

                    // 释放库存
                    if (datas.Any())
                        InvallocateCtl.AllotInvTransaction(datas);

                    //传WMS任务队列
                    if (invdtlList.Any())
                        InvAllocateCloseTask(invallocate, invdtlList);
                }
                // 更新分配头的状态
                invallocate.AllocateState = UpdateInvAllocateState(invallocate);

                // save
                RepositoryFactory.Save(invallocate);
                // Marks the scope complete only after the header and its changed details are
                // saved.
                trans.Complete();
            }
        }

        /// <summary>
        /// Reads a detail's current state from storage; an unknown id yields Create instead of null
        /// or an exception.
        /// </summary>
        public virtual AllocateState GetAllocateDetailState(double invAllocateDtlId)
        {
            
            var detail = Query<InventoryAllocateDetail>().Where(p => p.Id == invAllocateDtlId).FirstOrDefault();

            if (detail == null)
                return AllocateState.Create;
            else
                return detail.AllocateState;
        }


        /// <summary>
        /// 根据库存分配单ID、状态过滤 获取库存分配单明细
        /// </summary>
        /// <param name="invallocateId">库存分配头ID</param>
        /// <param name="state">分配明细状态</param>
        /// <returns></returns>
        public virtual EntityList<InventoryAllocateDetail> GetInventoryAllocateDetailData(double invallocateId, AllocateState state)
        {
            // Filters on header id and exact detail state, eager-loading view properties.
            return Query<InventoryAllocateDetail>().Where(p => p.InventoryAllocateId == invallocateId && p.AllocateState == state).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 根据库存分配单ID、明细状态、货品ID 获取库存分配单明细
        /// </summary>
        /// <param name="invallocateId"></param>
        /// <param name="itemId"></param>
        /// <param name="state">可选</param>
        /// <returns></returns>
        public virtual EntityList<InventoryAllocateDetail> GetInvDetailAndItemData(double invallocateId, double itemId, AllocateState? state)
        {
            // Header and item filters always apply; the state filter is added only when a state is
            // given.
            var query = Query<InventoryAllocateDetail>().Where(p => p.InventoryAllocateId == invallocateId && p.ItemId == itemId);
            // A null state returns details of the item in every state.
            if (state.HasValue)
            {
                query = query.Where(p => p.AllocateState == state);
            }
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取库存分配单明细
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryAllocateDetail> GetInventoryAllocateDetailList(List<double> idlist, AllocateState state)
        {
            // Ids not in the given state are dropped from the result, so it may hold fewer entries
            // than idlist.
            return Query<InventoryAllocateDetail>().Where(p => idlist.Contains(p.Id) && p.AllocateState == state).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 获取库存分配单明细
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryAllocateDetail> GetInventoryAllocateDetails(List<double> ids)
        {
            // SplitContains receives the id list and a query callback; the callback runs the
            // Contains filter on the id subset pIds it is handed.
            return ids.SplitContains(pIds =>
            {
                // Each subset query eager-loads view properties like the other detail loaders.
                return Query<InventoryAllocateDetail>()
                    .Where(p => pIds.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 获取在库存调拨使用的库存分配单明细
        /// </summary>
        /// <param name="requirId"></param>
        /// <param name="state">分配明细状态</param>
        /// <returns></returns>
        public virtual EntityList<InventoryAllocateDetail> GetAllotInventoryDetailData(double requirId, AllocateState state)
        {
            // Filters by requirement id and state; unlike most loaders here it passes no
            // eager-load options.
            return Query<InventoryAllocateDetail>().Where(p => p.RequirementId == requirId && p.AllocateState == state).ToList();
        }
        
        /// <summary>
        /// 根据库存分配单ID、明细号  获取库存分配单明细
        /// </summary>
        /// <param name="invallocateId"></param>
        /// <param name="lineNo"></param>
        /// <returns></returns>
        public virtual InventoryAllocateDetail GetInvDetailId(double invallocateId, string lineNo)
        {
            // Returns the single detail with this header and line number, or null when none
            // matches.
            return Query<InventoryAllocateDetail>().Where(p => p.InventoryAllocateId == invallocateId && p.LineNo == lineNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 根据库存任务单ID  获取库存分配单明细
        /// </summary>
        /// <param name="invallocateId"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryAllocateDetail> GetInvDetailList(double invallocateId)
        {
            // Loads every detail of the header regardless of state.
            return Query<InventoryAllocateDetail>().Where(p => p.InventoryAllocateId == invallocateId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// Generic loader: the caller shapes the query through queryAction and chooses eager
        /// loading through elo.
        /// </summary>
        public virtual EntityList<InventoryAllocateDetail> GetInvDetailList(Action<Domain.IEntityQueryer<InventoryAllocateDetail>> queryAction, EagerLoadOptions elo)
        {
            var query = Query<InventoryAllocateDetail>();

            // A null queryAction leaves the query unfiltered, returning all details.
            if (queryAction != null)
            {
                queryAction(query);
            } 

            return query.ToList(null, elo);
        }

        
        /// <summary>
        /// 根据库存分配明细ID  获取库存分配单明细
        /// </summary>
        /// <param name="invallocateDtlId"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryAllocateDetail> GetInvDetailListByID(double invallocateDtlId)
        {
            // Returns a list holding the matching detail, or an empty list when the id is unknown.
            return Query<InventoryAllocateDetail>().Where(p => p.Id == invallocateDtlId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }



        /// <summary>
        /// Checks a manual package assignment before data changes: packages must exist in stock and
        /// be unassigned, and each stock group's package total must fit the matching lot/LPN
        /// availability.
        /// </summary>
        public virtual void ValidateManualAssign(List<string> assignPkgNos, List<PackingOnhandView> pkgOnhands, EntityList<LotLpnOnhand> onhands)
        {
            // Resolved from the object context to look up existing package assignments.
            PackingLabelAssignController packingControl = ObjectContext.Current.Resolve<PackingLabelAssignController>();
            // With no package stock rows, section 1 is skipped and section 2 has nothing to group,
            // so the method returns without error.
            if (pkgOnhands.Any())
            {
                #region 1.校验包装是否已经分配
                //1.1 验证是否有包装在库存中存在
                if (assignPkgNos.Any(p => !pkgOnhands.Select(t => t.PackageNo).Contains(p)))
                {
                    // Lists every requested package number missing from the stock rows so the
                    // message names all of them.
                    var noQty = assignPkgNos.Where(p => !pkgOnhands.Select(t => t.PackageNo).Contains(p)).ToList();
                    throw new ValidationException("包装[{0}]不存在库存中".FormatArgs(string.Join(",", noQty)));
                }

                //1.2 验证分配的包装是否已经分配，有相同的不能分配
                var packageLabelAssigns = packingControl.GetPackingLabelAssigns(assignPkgNos);
                // Any stored assignment for one of the requested package numbers blocks the whole
                // assignment.
                if (packageLabelAssigns.Any(p => assignPkgNos.Contains(p.PackageNo)))
                {
                    var alreadyAssignPkg = packageLabelAssigns.Where(p => assignPkgNos.Contains(p.PackageNo)).Select(p => p.PackageNo).ToList();
                    throw new ValidationException("包装[{0}]已经分配".L10nFormat(string.Join(",", alreadyAssignPkg)));
                }
                #endregion
            }


            #region 2. 校验是否分配数量符合业务
            //2.1 汇总包装分配的数量
            var pkgOnhand = pkgOnhands
                .Where(p => assignPkgNos.Contains(p.PackageNo))
                .GroupBy(p => new { p.WarehouseId, p.StorageLocationId, p.ItemId, p.Lot, p.Lpn, p.ItemExtPropName, p.StorerCode, p.ProjectNo, p.TaskNo, p.OnhandState })
                .Select(p => new
                {
                    p.Key.WarehouseId,
                    p.Key.StorageLocationId,
                    p.Key.ItemId,
                    p.Key.Lot,
                    p.Key.Lpn,
                    p.Key.ItemExtPropName,
                    p.Key.StorerCode,
                    p.Key.ProjectNo,
                    p.Key.TaskNo,
                    p.Key.OnhandState,
                    Qty = p.Sum(t => t.Qty),
                })
                .ToList();
            //2.2 验证批次与LPN汇总是否和包装分配的数量是否相等
            foreach (var p in pkgOnhand)
            {
                // Group totals come only from requested packages. Example: packages A (3) and B
                // (5) on the same location, item, lot, LPN and state form one group of 8; with 6
                // available on the matching on-hand row, the check fails.
                var insufficient = onhands.FirstOrDefault(i => i.WarehouseId == p.WarehouseId
                                                            && i.StorageLocationId == p.StorageLocationId
                                                            && i.ItemId == p.ItemId
                                                            && i.Lot.Code == p.Lot
                                                            && i.Lpn == p.Lpn
                                                            && i.ItemExtPropName == p.ItemExtPropName
                                                            && i.StorerCode == p.StorerCode
                                                            && i.ProjectNo == p.ProjectNo
                                                            && i.TaskNo == p.TaskNo
                                                            && i.State == p.OnhandState
                                                        );
                // A group with no matching on-hand row fails the same way as one whose
                // availability is too low.
                if (insufficient == null || insufficient.AvailableQty < p.Qty)
                {
                    throw new ValidationException("分配包装汇总数[{0}]大于匹配的“批次和LPN库存”的可用数".L10nFormat(p.Qty));
                }
            }
            #endregion
        }

        /// <summary>
        /// 生成手工分配的明细数据
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="allocateAssign"></param>
        /// <param name="updateSoAssignIds"></param>
        /// <param name="onhand"></param>
        /// <param name="itemId"></param>
        /// <param name="itemExtProp"></param>
        /// <param name="itemExtPropName"></param>
        /// <param name="qty"></param>
        /// <param name="employeeCode"></param>
        /// <param name="invCollectDataList"></param>
        private void CreateManualAssignDetails(InventoryAllocate bill, InventoryAllocateDetail allocateAssign, List<double> updateSoAssignIds, LotLpnOnhand onhand,
            double itemId, string itemExtProp, string itemExtPropName, decimal qty, string employeeCode, List<InvCollectData> invCollectDataList)
        {
            // Either reuses the detail passed in or builds a new one, then records a stock
            // transaction for qty on it.
            InventoryAllocateDetail allocateDtl = null;
            if (allocateAssign != null)
            {
                // Reusing an existing detail adds qty to its assigned quantity and resets its
                // state to Create.
                allocateDtl = allocateAssign;
                allocateDtl.AssignQty += qty;
                allocateDtl.AllocateState = AllocateState.Create;
                // The reused detail's id goes into updateSoAssignIds, the same list ManualAssign
                // fills with requirement ids.
                updateSoAssignIds.Add(allocateDtl.Id);
            }
            else
            {
                // Line numbers are parsed as integers, so every existing LineNo must be numeric;
                // lines "1", "2" and "5" give a maximum of 5 and a new line "6", and an empty list
                // starts at "1".
                int maxLineNo = bill.InventoryAllocateDetailList.Count > 0 ? bill.InventoryAllocateDetailList.Max(a => int.Parse(a.LineNo)) : 0;
                allocateDtl = new InventoryAllocateDetail();
                // The id is generated up front so the new detail can be referenced before it is
                // saved.
                allocateDtl.GenerateId();
                allocateDtl.AllocateState = AllocateState.Create;
                allocateDtl.InventoryAllocateId = bill.Id;
                allocateDtl.ItemId = itemId;
                allocateDtl.ItemExtProp = itemExtProp;
                allocateDtl.ItemExtPropName = itemExtPropName;
                allocateDtl.AllocateState = AllocateState.Create;

                allocateDtl.InventoryAllocateId = bill.Id;
                allocateDtl.ItemId = itemId;
                allocateDtl.LineNo = (maxLineNo + 1).ToString();

                // The new detail copies lot, LPN, project, task, storer, state, location and
                // extended properties from the matched on-hand row and links to it by
                // LotLpnOnhandId.
                allocateDtl.Lpn = onhand.Lpn;
                allocateDtl.LotId = onhand.LotId;
                allocateDtl.ProjectNo = onhand.ProjectNo;
                allocateDtl.TaskNo = onhand.TaskNo;
                allocateDtl.StorerCode = onhand.StorerCode;
                allocateDtl.OnhandState = onhand.State;
                allocateDtl.AssignQty = qty;
                allocateDtl.LotLpnOnhandId = onhand.Id;
                // Records the on-hand availability as it was before this assignment.
                allocateDtl.AvailableQty = onhand.AvailableQty;
                allocateDtl.SourceStorageLocationId = onhand.StorageLocationId;
                allocateDtl.ItemExtProp = onhand.ItemExtProp;
                allocateDtl.ItemExtPropName = onhand.ItemExtPropName;

                // Added to the in-memory bill only; saving is left to the caller.
                bill.InventoryAllocateDetailList.Add(allocateDtl);
            }

            // Mode 1 marks this record as an assignment; the close path passes 2.
            var data = AddAllotInvCollectData(bill, allocateDtl, 1, employeeCode);

            // The record is forced to an outbound allocation transaction.
            data.baseTransactionData.TransactionType = TransactionType.OutboundAllocate;
            // Transaction quantity is only the amount added now: a reused detail at 4 plus qty 3
            // ends at 7 but posts 3.
            data.stockTrans.Qty = qty;
            invCollectDataList.Add(data);
        }

        /// <summary>
        /// 手工分配与需求不符
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="itemExtProp"></param>
        /// <param name="StorageLocationId"></param>
        /// <param name="lot"></param>
        /// <param name="lpn"></param>
        /// <param name="projectNo"></param>
        /// <param name="taskNo"></param>
        /// <returns></returns>
        private bool ValidateRequirement(Requirement dtl, string itemExtProp, double StorageLocationId, string lot, string lpn, string projectNo, string taskNo)
        {
            // Returns false on the first constraint of the requirement that the candidate stock
            // breaks; empty or unset constraints are skipped.
            if ((!dtl.ItemExtPropName.IsNullOrEmpty()) && (!dtl.ItemExtProp.Equals(itemExtProp)))
            {
                return false;
            }
            else if (dtl.AppointLocationId != null && (dtl.AppointLocationId > 0 && dtl.AppointLocationId != StorageLocationId))
            {
                return false;
            }
            else if (dtl.LotId != null && dtl.LotId > 0 && (dtl.Lot.Code != lot))
            {
                return false;
            }
            else if ((!dtl.AppointLpn.IsNullOrEmpty()) && (!dtl.AppointLpn.Equals(lpn)))
            {
                return false;
            }
            else if ((!dtl.Project.IsNullOrEmpty()) && (!dtl.Project.Equals(projectNo)))
            {
                return false;
            }
            else if ((!dtl.AppointTaskNo.IsNullOrEmpty()) && (!dtl.AppointTaskNo.Equals(taskNo)))
            {
                return false;
            }
            // True means the stock meets every constraint the requirement sets, including when it
            // sets none.
            return true;
        }

        /// <summary>
        /// 手工分配修改头数据、明细数据，并返回待提交事务处理表的数据
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="assignDtlIds"></param>
        /// <param name="assignPkgNos"></param>
        /// <param name="pkgOnhands"></param>
        /// <param name="onhands"></param>
        /// <param name="invCollectDataList">输出：待提交事务数据</param>
        public virtual void ManualAssign(InventoryAllocate bill, List<double> assignDtlIds, List<string> assignPkgNos, List<PackingOnhandView> pkgOnhands, EntityList<LotLpnOnhand> onhands, List<InvCollectData> invCollectDataList, List<double> updateSoAssignIds)
        {
            // Detail ids mean an earlier assignment is being replaced: those details are released
            // first and the later requirement adjustment is enabled.
            bool hasRequire = assignDtlIds.Any();
            if (hasRequire)
            {
                // Only ids present on this bill are released; unknown ids are ignored.
                var allocateDtls = bill.InventoryAllocateDetailList.Where(a => assignDtlIds.Contains(a.Id)).ToList();
                allocateDtls.ForEach(aDtl =>
                {
                    //1.释放明细的库存
                    ICInventoryRelease(bill, aDtl, invCollectDataList);
                    
                    //2.释放需求的库存
                    var requirement = GetRequirement(aDtl.RequirementId);
                    // Requirements with a reservation number keep their assigned quantity; only
                    // unreserved ones are reduced here.
                    if (requirement.ReservationNo.IsNullOrEmpty())
                    {
                        // The detail quantity is converted from the detail's unit to the
                        // requirement's unit before subtracting.
                        requirement.AssignQty -= ConvertUnit(aDtl.ItemId, aDtl.AssignQty, aDtl.Unit, requirement.Unit);
                        RepositoryFactory.Save(requirement);
                        updateSoAssignIds.Add(requirement.Id);
                    }
                });
            }

            // Groups all given package rows by stock dimensions, summing their quantities,
            // smallest total first; unlike ValidateManualAssign it neither filters by requested
            // package numbers nor leaves out ItemExtProp.
            var pkgOnhandList = pkgOnhands
                .GroupBy(p => new { p.WarehouseId, p.StorageLocationId, p.ItemId, p.Lot, p.Lpn, p.ItemExtProp, p.ItemExtPropName, p.StorerCode, p.ProjectNo, p.TaskNo, p.OnhandState })
                .Select(p => new
                {
                    p.Key.WarehouseId,
                    p.Key.StorageLocationId,
                    p.Key.ItemId,
                    p.Key.Lot,
                    p.Key.Lpn,
                    p.Key.ItemExtProp,
                    p.Key.ItemExtPropName,
                    p.Key.StorerCode,
                    p.Key.ProjectNo,
                    p.Key.TaskNo,
                    p.Key.OnhandState,
                    Qty = p.Sum(t => t.Qty)
                })
                .OrderBy(o => o.Qty)
                .ToList();

            //3.1验证是否有qty小于0的，说明包装的汇总大于匹配的批次与LPN库存
            string employeeCode = ObjectContext.Current.Resolve<CYVIVO.Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            // Groups whose total is zero or negative are skipped; each remaining group becomes one
            // assignment.
            pkgOnhandList.Where(p => p.Qty > 0).ForEach(pkgOnhand =>
            {
                //3.2取得批次与LPN的库存
                var onhand = onhands.FirstOrDefault(i => i.WarehouseId == pkgOnhand.WarehouseId
                                                        && i.StorageLocationId == pkgOnhand.StorageLocationId
                                                        && i.ItemId == pkgOnhand.ItemId
                                                        && i.Lot.Code == pkgOnhand.Lot
                                                        && i.Lpn == pkgOnhand.Lpn
                                                        && i.ItemExtProp == pkgOnhand.ItemExtProp
                                                        && i.ItemExtPropName == pkgOnhand.ItemExtPropName
                                                        && i.StorerCode == pkgOnhand.StorerCode
                                                        && i.ProjectNo == pkgOnhand.ProjectNo
                                                        && i.TaskNo == pkgOnhand.TaskNo
                                                        && i.State == pkgOnhand.OnhandState
                                                    );
                // Repeats the availability check, so the method stops even when validation was not
                // run.
                if (onhand == null || onhand.AvailableQty < pkgOnhand.Qty)
                {
                    throw new ValidationException("分配包装汇总数[{0}]大于匹配的“批次和LPN库存”的可用数".L10nFormat(pkgOnhand.Qty));
                }

                // Copied to a local so the detail query below compares by lot id rather than the
                // on-hand lot object.
                var lotId = onhand.LotId;
                // Finds an existing detail with the same dimensions; the filter has no bill
                // condition, and the first match, if any, is extended instead of adding a new
                // line.
                var allocateDtl = Query<InventoryAllocateDetail>().Where(i => i.WarehouseId == pkgOnhand.WarehouseId
                                                        && i.SourceStorageLocationId == pkgOnhand.StorageLocationId
                                                        && i.ItemId == pkgOnhand.ItemId
                                                        && i.LotId == lotId
                                                        && i.Lpn == pkgOnhand.Lpn
                                                        && i.ItemExtProp == pkgOnhand.ItemExtProp
                                                        && i.ItemExtPropName == pkgOnhand.ItemExtPropName
                                                        && i.StorerCode == pkgOnhand.StorerCode
                                                        && i.ProjectNo == pkgOnhand.ProjectNo
                                                        && i.TaskNo == pkgOnhand.TaskNo
                                                        && i.OnhandState == pkgOnhand.OnhandState
                                                    ).FirstOrDefault();

                // Always reads the bill's first requirement, so the bill must carry at least one
                // requirement.
                var requirement = GetRequirement(bill.RequirementList[0].Id);
                if (hasRequire)
                {
                    // Collects the bill's requirements whose constraints this stock group meets.
                    var req = bill.RequirementList.Where(dtl =>
                    {
                        return ValidateRequirement(dtl, pkgOnhand.ItemExtProp, pkgOnhand.StorageLocationId, pkgOnhand.Lot, pkgOnhand.Lpn, pkgOnhand.ProjectNo, pkgOnhand.TaskNo);
                    }).ToList();
                    if (requirement != null)
                        req.Add(requirement);
                    // Runs only when an existing detail was found and the list holds at least two
                    // entries.
                    if (req.Count > 1 && allocateDtl != null)
                    {
                        // Index Count-2 picks the entry just before the last; with the first
                        // requirement appended, that is the last matching requirement.
                        var checkRreq = req[req.Count - 2];
                        // The existing detail's whole assigned quantity is converted to that
                        // requirement's unit and subtracted.
                        checkRreq.AssignQty -= ConvertUnit(allocateDtl.ItemId, allocateDtl.AssignQty, allocateDtl.Unit, checkRreq.Unit);
                        RepositoryFactory.Save(checkRreq);
                        updateSoAssignIds.Add(checkRreq.Id);
                    }
                        
                }
                
                // Extends or adds the detail and appends one transaction record for this group's
                // quantity.
                CreateManualAssignDetails(bill, allocateDtl, updateSoAssignIds, onhand, pkgOnhand.ItemId, pkgOnhand.ItemExtProp, pkgOnhand.ItemExtPropName, pkgOnhand.Qty, employeeCode, invCollectDataList);
                // The group quantity is converted into the requirement's unit and added to the
                // first requirement.
                requirement.AssignQty += ConvertUnit(pkgOnhand.ItemId, pkgOnhand.Qty, requirement.TransUnit, requirement.Unit);
                RepositoryFactory.Save(requirement);
                // The requirement id is recorded once per group, so the list can contain
                // duplicates.
                updateSoAssignIds.Add(requirement.Id);
            });
        }

    }
}
