/*
 * Handles manual changes to inventory allocation bills: cancelling package assignments, splitting
 * a confirmed allocation detail into a new line with its own task, and reading or removing the
 * serial number rows (InventoryAllocateSn) bound to allocation details. ManualCancelAssignSo first
 * validates and collects side effects into transaction-data and task-id lists outside any
 * transaction. It then applies them, updates detail and requirement states, posts inventory
 * transactions and saves the bill inside one "WMS" transaction scope. SplitDetail clones both the
 * detail and its released pre-allocation task, moves the split quantity to the clones and clears
 * the original detail's serial numbers. The remaining helpers build inventory transaction data and
 * filter on-hand candidates for a requirement.
 */
namespace CYVIVO.WMS.INV.Allocate
{
    using CYVIVO.Common;
    using CYVIVO.Core;
    using CYVIVO.Core.Enums;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Inventory.Commom;
    using CYVIVO.Inventory.Onhands;
    using CYVIVO.Inventory.Task;
    using CYVIVO.Inventory.TransactionProcessing;
    using CYVIVO.Inventory.Transactions;
    using CYVIVO.Items;
    using CYVIVO.Packages;
    using CYVIVO.Resources;
    using CYVIVO.Resources.Employees;
    using CYVIVO.WMS.Common;
    using CYVIVO.WMS.Labels;
    using CYVIVO.WMS.Receipt;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    public partial class InventoryAllocateController : DomainController
    {
        /// <summary>
        ///手工删除分配指定包装箱单
        /// </summary>
        /// <param name="billNo"></param>
        /// <param name="cancelPkgNos"></param>
        /// <returns></returns>
        public virtual InventoryAllocate ManualCancelAssignSo(string billNo, List<string> cancelPkgNos)
        {
            var labelexServ = AppRuntime.Service.Resolve<PackingLabelExController>();
            var labelassignServ = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            var taskServ = AppRuntime.Service.Resolve<TaskController>();
            var transServ = AppRuntime.Service.Resolve<InvTransactionController>();
            var bill = this.GetInventoryAllocateByNo(billNo);
            var dtlList = this.GetSerialOrderDetail(billNo);

            // These ids are later matched against detail RequirementId values and requirement Ids,
            // so they act as requirement ids for the rest of the method.
            var assignDtlIds = dtlList.Select(p => p.Id).ToList();

            var packingOnhands = labelexServ.GetPackingOnhandView(cancelPkgNos);
            var taskCloseIds = new List<double>();
            var transDatas = new List<InvCollectData>();
            // Validation runs before anything is collected or written, so a rejected cancellation
            // leaves the bill and tasks untouched.
            this.ValidateManualCancel(bill, cancelPkgNos, packingOnhands);
            // The two empty lists are handed to ManualCancelAssign; whatever it adds to them is
            // applied below inside the transaction, as task closures and allotted-quantity
            // transactions.
            this.ManualCancelAssign(bill, assignDtlIds, cancelPkgNos, packingOnhands, transDatas, taskCloseIds);

            // Every write from here to t.Complete() belongs to one transaction scope, so an
            // exception in any step leaves the scope uncompleted instead of committing part of the
            // cancellation.
            using (var t = DbAccesserFactory.TransactionScope("WMS"))
            {
                if (taskCloseIds.Any())
                    taskServ.CloseTask(bill.OrderType, taskCloseIds);

                if (bill.InventoryAllocateDetailList.Count > 0)
                {
                    List<InventoryAllocateDetail> dtlLists = null;
                    // Demand allocation takes every detail still in Create state; otherwise only
                    // Create details belonging to the affected requirements are processed.
                    if (bill.IsDemandAllocate == true)
                    {
                        dtlLists = bill.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Create).ToList();
                    }
                    else
                    {
                        dtlLists = bill.InventoryAllocateDetailList.Where(p => (p.RequirementId.HasValue && assignDtlIds.Contains(p.RequirementId.Value) && p.AllocateState == AllocateState.Create)).ToList();

                    }

                    var employeeServ = AppRuntime.Service.Resolve<EmployeeController>();
                    var employeeCode = employeeServ.GetEmployeeCodeById(AppRuntime.IdentityId);
                    // dtlLists is a separate copy made by ToList, so removing entries from the
                    // bill's own detail list inside this loop does not disturb the iteration.
                    dtlLists.ForEach(invdtl =>
                    {
                        // A detail left with no assigned quantity is dropped from the bill; one
                        // with quantity is promoted to Confirm and gets a task created under the
                        // current employee's code.
                        if (invdtl.AssignQty <= 0)
                        {
                            bill.InventoryAllocateDetailList.Remove(
                                bill.InventoryAllocateDetailList.FirstOrDefault(x => x.Id == invdtl.Id));
                        }
                        else
                        {
                            invdtl.AllocateState = AllocateState.Confirm;
                            this.InvAllocateCreateTask(invdtl, employeeCode);
                        }
                        
                    });


                }

                if (bill.RequirementList.Count > 0)
                {
                    // Closed requirements are skipped. AllottedQty is recomputed from scratch as
                    // the sum of AssignQty over Confirm and Finish details of that requirement,
                    // e.g. confirmed details of 5 and 3 give 8, then the requirement state is
                    // refreshed.
                    bill.RequirementList.Where(p => assignDtlIds.Contains(p.Id) && p.AllocateState != AllocateState.Close).ForEach(require =>
                    {
                        var details = bill.InventoryAllocateDetailList.Where(p => (p.AllocateState == AllocateState.Confirm || p.AllocateState == AllocateState.Finish) && p.RequirementId == require.Id).ToList();
                        decimal qty = details.Sum(c => c.AssignQty);

                        require.AllottedQty = qty;
                        UpdateRequirementState(require);
                    });
                }

                // The bill state is derived only after detail and requirement states above are
                // final, so this line must stay after both loops.
                bill.AllocateState = this.UpdateInvAllocateState(bill);
                transServ.AllotInvTransaction(transDatas);
                RepositoryFactory.Save(bill);
                // Package assignments of the cancelled packages are deleted with transaction type
                // 发货预分配, only when package numbers were given.
                if (cancelPkgNos.Any())
                    labelassignServ.DeletePackingAssign(cancelPkgNos, TransType.发货预分配);
                t.Complete();
            }

            return bill;
        }



        /// <summary>
        /// 拆分分配单的明细，增加一个分配明细，数量是输入的数量
        /// </summary>
        /// <param name="dtlId">分配明细行id</param>
        /// <param name="qty">拆分出来的数量</param>
        /// <param name="lpn">设置的放入的lpn</param>
        /// <param name="locationId">指定的库位</param>
        public virtual void SplitDetail(double dtlId,decimal qty,string lpn,double locationId)
        {
            var dtl = RF.GetById<InventoryAllocateDetail>(dtlId);
            // A missing detail and a detail not in Confirm state both raise the same validation
            // error.
            if (dtl==null||dtl.AllocateState != AllocateState.Confirm)
            {
                throw new ValidationException("明细行状态不是分配".L10N());
            }
            // The split quantity must be strictly below the assigned quantity so the original line
            // keeps a positive remainder; with AssignQty 10, qty 10 is rejected and qty 4 leaves
            // 6.
            if(qty>=dtl.AssignQty)
                throw new ValidationException("拆分数量必须少于{0}".L10nFormat(dtl.AssignQty));
            // Splitting requires a released task of operation type 预分配 for this detail; its copy
            // becomes the new line's task.
            var task = AppRuntime.Service.Resolve<TaskController>().GetReleaseTaskManagementsFromDtlId(dtlId, OperationType.预分配);
            if (task == null)
                throw new ValidationException("任务状态不是释放".L10N());
            TaskManagement taskMgt = new TaskManagement();
            InventoryAllocateDetail newDtl = new InventoryAllocateDetail();
            // The clone copies the original detail's values, then receives its own id and
            // quantity.
            newDtl.Clone(dtl);
            newDtl.GenerateId();
            newDtl.AssignQty = qty;
            // LineNo values are parsed with int.Parse, so every line number on the bill must be
            // numeric; lines "1", "2", "3" give the new line "4".
            var maxLineNo = dtl.InventoryAllocate.InventoryAllocateDetailList.Max(a => int.Parse(a.LineNo));
            newDtl.LineNo = (maxLineNo + 1).ToString();

            // A positive locationId overrides the cloned target location; the location must exist,
            // not be frozen, have a state other than NoState, and allow manual grounding.
            if (locationId>0)
            {
                newDtl.TargetLocationId = locationId;
                var location = RF.GetById<CYVIVO.Warehouses.StorageLocation>(locationId,new EagerLoadOptions().LoadWithViewProperty());
                var flag = (location != null && location.IsFrozen == false) && location.State != Domain.State.NoState;
                if (!flag)
                {
                    throw new ValidationException("目标库位不可用".L10N());
                }
                else if (!location.IsAllowManualGrounding)
                {
                    throw new ValidationException("目标库位不允许人工上架".L10N());
                }
            }
            // An empty lpn or "*" keeps the target LPN copied from the original detail; any other
            // value replaces it and must exist as a pile.
            if (lpn.IsNotEmpty()&&lpn!="*")
            {
                newDtl.TargetLpn = lpn;
                var pile = AppRuntime.Service.Resolve<CYVIVO.Inventory.Piles.PileController>().GetPile(lpn);
                if (pile == null)
                {
                    throw new ValidationException("LPN在垛表不存在".L10N());
                }
            }

            // The new task copies the released task, then gets its own number, the new line's
            // target LPN and location, and the split quantity.
            taskMgt.Clone(task);
            taskMgt.PersistenceStatus = PersistenceStatus.New;            
            taskMgt.No = AppRuntime.Service.Resolve<TaskController>().GetTaskNo();
            taskMgt.SuggestToLpn = newDtl.TargetLpn;
            taskMgt.SuggestToLocId = newDtl.TargetLocationId;
            taskMgt.Qty = newDtl.AssignQty;
            taskMgt.PersistenceStatus = PersistenceStatus.New;
            newDtl.PersistenceStatus = PersistenceStatus.New;
            
            // Inside the transaction the original detail and its task are both reduced to the
            // remaining quantity, so original plus new still equals the quantity before the split.
            using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                RepositoryFactory.Save(newDtl);
                dtl.AssignQty -= qty;
                RepositoryFactory.Save(dtl);
                //原任务
                task.Qty = dtl.AssignQty;
                //新任务
                taskMgt.BillDtlId = newDtl.Id;
                // The new task is linked to the new detail by id and line number and starts in New
                // state, unlike the released original.
                taskMgt.TaskSourceId = newDtl.Id;
                taskMgt.BillDtlNo = newDtl.LineNo;
                taskMgt.State = TaskState.New;
                RepositoryFactory.Save(taskMgt);
                RepositoryFactory.Save(task);
                // Serial numbers bound to the original detail are removed rather than divided, and
                // their packing label serials go back to 分配 state with no requirement and an empty
                // transaction number; after a split of 4 from 10, neither line has serials bound.
                var invsns = GetInventoryAllocateDtlSns(dtlId,null);
                if(invsns.Count>0)
                {
                    DB.Delete<InventoryAllocateSn>().Where(p=>p.InventoryAllocateDetailId == dtlId).Execute();
                    AppRuntime.Service.Resolve<PackingLabelSnService>()
                    .UpdatePackingLabelSns(invsns.Select(f=>f.SN).ToList(),reqId:null,transNo:"",state:SNState.分配);
                }
                trans.Complete();
            }
        }

        public virtual EntityList<InventoryAllocateSn> GetInventoryAllocateSns(List<double> snIdList, Action<IEntityQueryer<InventoryAllocateSn>> action = null)
        {
            EntityList<InventoryAllocateSn> listAllocateSn = new EntityList<InventoryAllocateSn>();
            var eagerload = new EagerLoadOptions();
            eagerload.LoadWithViewProperty();
                
            // Ids are queried in batches of 1000 to keep each Contains list bounded; 2500 ids give
            // Ceiling(2.5) = 3 queries covering 0-999, 1000-1999 and 2000-2499. An empty list runs
            // no query and returns an empty list.
            for (int i = 0; i < Math.Ceiling(snIdList.Count / 1000d); i++)
            {
                var query = this.Query<InventoryAllocateSn>().Where(o => snIdList.Skip(i * 1000).Take(1000).Contains(o.Id));
                // The optional action can add further conditions to each batch query before it
                // executes.
                if (action != null) action(query);
                listAllocateSn.AddRange(query.ToList(null, eagerload));
            }
            return listAllocateSn;
        }

        /// <summary>
        /// 根据单据ID查询分配指令序列号列表
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryAllocateSn> GetInventoryAllocateSns(double billId, PagingInfo pagingInfo = null)
        {
            var eagerLoading = new EagerLoadOptions();
            eagerLoading.LoadWithViewProperty();
            // Returns every serial row of the bill, paged when pagingInfo is given, with view
            // properties eagerly loaded.
            return this.Query<InventoryAllocateSn>().Where(p => p.InventoryAllocateId == billId).ToList(pagingInfo,eagerLoading);
        }

        public virtual EntityList<InventoryAllocateSn> GetInventoryAllocateSnByBillIds(List<double> billIds)
        {
            var elo = new EagerLoadOptions();
            elo.LoadWithViewProperty();
            // The lambda queries serial rows for whichever group of bill ids SplitContains passes
            // to it.
            return EntityQueryerExtension.SplitContains(billIds, (IEnumerable<double> allocateIds) =>
            {
                return this.Query<InventoryAllocateSn>().Where(p => allocateIds.Contains(p.InventoryAllocateId)).ToList(null, elo);
            });
        }

        public virtual InventoryAllocateSn GetInventoryAllocateSn(double billId, string sn)
        {
            // Returns the first row matching both bill and serial number, or null when none
            // matches.
            return this.Query<InventoryAllocateSn>().Where(p => p.InventoryAllocateId == billId && p.SN == sn).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<InventoryAllocateSn> GetInventoryAllocateDtlSns(double dtlId,PagingInfo pagingInfo = null)
        {
            var eagerLoading = new EagerLoadOptions();
            eagerLoading.LoadWithViewProperty();
            return this.Query<InventoryAllocateSn>().Where(p => p.InventoryAllocateDetailId == dtlId).ToList(pagingInfo, eagerLoading);
        }



        public virtual EntityList<InventoryAllocateSn> GetInventoryAllocateDtlSns(List<double> dtlIds, PagingInfo pagingInfo = null)
        {
            var elo = new EagerLoadOptions();
            elo.LoadWithViewProperty();
            // The ids are compared with the detail's RequirementId, not the detail id, and only
            // details in Confirm state are included.
            return EntityQueryerExtension.SplitContains(dtlIds, (IEnumerable<double> allocatedtlIds) =>
            {
                // Converted to double? so Contains can be compared against the nullable
                // RequirementId.
                var allocatedtlIdslist = allocatedtlIds.Select(d => (double?)d).ToList();
                return this.Query<InventoryAllocateSn>().Where(p => allocatedtlIdslist.Contains(p.InventoryAllocateDetail.RequirementId) && p.InventoryAllocateDetail.AllocateState == AllocateState.Confirm).ToList(null, elo);
            });
        }

        /// <summary>
        /// 根据的序列号Id列表，删除指定的分配指令序列号。
        /// </summary>
        /// <param name="snIdList">序列号Id列表</param>
        public virtual void DeleteInventoryAllocateSn(List<double> snIdList)
        {
            using (var t = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Rows are loaded by id in batches of 1000 through the overload above.
                var allocateSnlist = this.GetInventoryAllocateSns(snIdList);
                var labelSnList = allocateSnlist.Select(p=>p.SN).ToList();
                allocateSnlist.ForEach(p =>
                {
                    // One row not in Confirm state throws, leaving the transaction uncompleted so
                    // no row is deleted.
                    if (p.AllocateState != AllocateState.Confirm)
                        throw new ValidationException("明细行【{0}】不是{1}状态，无法删除对应序列号【{2}】".L10nFormat(p.InventoryAllocateDetailLineNo, AllocateState.Confirm.ToLabel(), p.SN));
                    p.PersistenceStatus = PersistenceStatus.Delete; });
                RepositoryFactory.Save(allocateSnlist);
                //更新单序列表
                AppRuntime.Service.Resolve<Labels.PackingLabelSnService>()
                    .UpdatePackingLabelSnState(labelSnList,state: SNState.分配);
                //更新LPN分配
                if (labelSnList.Any())
                    AppRuntime.Service.Resolve<PackingLabelAssignController>()
                    .DeleteHigestLabelAssigns(labelSnList, TransType.发货拣货取消, TransType.发货拣货取消);
                t.Complete();
            }
        }


        public virtual EntityList<InventoryAllocateSn> GetInvSnsByReelId(string reelId)
        {
            // Matches serial rows whose SN equals the reel id and whose detail has a finish date.
            return this.Query<InventoryAllocateSn>().Where(p => p.InventoryAllocateDetail.FinishDate!=null && p.SN == reelId).ToList(null,new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过明细获取后捡货使用的序列号集合(后捡货序列号需要实时展示)
        /// </summary>
        /// <param name="snList"></param>
        /// <param name="dtl"></param>
        /// <returns></returns>
        public virtual List<LabelSnLocationData> GetSnLabelByInvDtl(IList<LabelSnLocationData> snList,InventoryAllocateDetail dtl)
        {
            // Filters in memory: a serial is kept only when its location is set and equals the
            // detail's source location and its lot code, item and LPN match; dtl.Lot must be
            // loaded because its Code is read.
            var snList1 = snList.Where(p => p.StorageLocationId != null && p.StorageLocationId == dtl.SourceStorageLocationId &&
                                            p.Lot == dtl.Lot.Code && p.ItemId == dtl.ItemId
                                            && p.Lpn == dtl.Lpn).ToList();
            return snList1;
        }



        /// <summary>
        /// 获取分配单中已绑定序列号的分配明细ID
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual IList<double> GetHasSnAllocateDtlIds(double billId)
        {
            // Rows are restricted to the bill, then grouped by allocation detail so the list holds
            // detail ids.
            var query = this.Query<InventoryAllocateSn>().Where(p => p.InventoryAllocateId == billId);
            query.GroupBy(p => p.InventoryAllocateDetailId).Select(p=>p.InventoryAllocateDetailId);
            return query.ToList<double>(null);
        }

        /// <summary>
        /// 返回每一行是事务数据
        /// </summary>
        /// <param name="invdtl">分配单行</param>
        /// <returns></returns>
        public virtual BaseTransactionData GetTransData(InventoryAllocate invAllocate, InventoryAllocateDetail invdtl, string empCode)
        {
            // Bill number, detail and storer values come from the detail, while order type,
            // transaction id and task level come from invAllocate; the transaction type is always
            // 分配.
            BaseTransactionData transData = new BaseTransactionData()
            {
                StorerCode = invdtl.StorerCode,
                BillNo = invdtl.InventoryAllocate.No,
                BillId = invdtl.InventoryAllocateId,
                BillDetailNo = invdtl.LineNo,
                BillDetailId = invdtl.Id,
                ProjectNo = invdtl.ProjectNo,
                TaskNo = invdtl.TaskNo,
                OrderType = invAllocate.OrderType,
                TransactionId = invAllocate.TransactionId,
            TransactionType = CYVIVO.Inventory.Transactions.TransactionType.分配,
                EmployeeNo = empCode,
                TaskLevel = invAllocate.TaskLevel,

            };
            return transData;
        }

        private void  AddInvCollectData(InventoryAllocate invAllocate, InventoryAllocateDetail invdtl, List<InvCollectData> datas, string empCode)
        {
            InvCollectData invCollectData = new InvCollectData();

            
                // Moves the assigned quantity from the detail's source LPN and location to its
                // target; when TargetLocationId is null the pick-to id is used as destination.
                StockTrans stocksTrans = new StockTrans()
                {
                    FromLpn = invdtl.Lpn,
                    FromLocationId = invdtl.SourceStorageLocationId,
                    FromOnhandState = invdtl.OnhandState,
                    ToLpn = invdtl.TargetLpn,

                    ToLocationId = invdtl.TargetLocationId != null ? invdtl.TargetLocationId.GetValueOrDefault() : invdtl.InventoryAllocatePickToId,
                    ToOnhandState = invdtl.OnhandState,
                    Qty = invdtl.AssignQty
                };
                var transData = GetTransData(invAllocate, invdtl, empCode)            ;
                invCollectData.baseTransactionData = transData;

                    // By default the allotted quantity is raised at the source only; 投料出库 orders
                    // set it for the destination too.
                    invCollectData.isFromAllottedQty = true;
                    invCollectData.isToAllottedQty = false;
                  //投料出库不增加库存分配量
            if (invdtl.InventoryAllocate.OrderType == OrderType.投料出库)
            {
                invCollectData.isFromAllottedQty = true;
                invCollectData.isToAllottedQty = true;
            }

                invCollectData.item = invdtl.Item;
                invCollectData.lot = invdtl.Lot;
                invCollectData.stockTrans = stocksTrans;
                // State validation is switched off for this movement and the business type is
                // 宽松分配.
                invCollectData.isValidateState = false;
                invCollectData.ItemExtProp = invdtl.ItemExtProp;
                invCollectData.ItemExtPropName = invdtl.ItemExtPropName;

                invCollectData.BusinessType = BusinessType.宽松分配;

                datas.Add(invCollectData);
        }


        /// <summary>
        /// 获取生成分配指令时，符合lot和要求的onhand
        /// </summary>
        /// <param name="require"></param>
        /// <param name="lotLpnOnhandList"></param>
        /// <returns></returns>
        public virtual List<LotLpnOnhand> GetDeineLotLpnOnhand(Requirement require, List<CYVIVO.Inventory.Onhands.LotLpnOnhand> lotLpnOnhandList)
        {
            // Candidates start as on-hand rows of the requirement's item in the bill's source
            // warehouse; each optional filter below applies only when the requirement sets that
            // field.
            var Querys = lotLpnOnhandList.Where(l => l.ItemId == require.ItemId && l.WarehouseId == require.InventoryAllocate.SourceWHId);
            if (require.LotId != null)
            {
                // Lot and customer are matched by code, so require.Lot and require.Customer must
                // be loaded when their ids are set.
                Querys = Querys.Where(l => l.LotCode == require.Lot.Code);
            }
            if (require.StorageAreaId != null)
            {
                Querys = Querys.Where(l => l.StorageAreaId == require.StorageAreaId);
            }
            //指定库位
            if (require.AppointLocationId != null)
            {
                Querys = Querys.Where(l => l.StorageLocationId == require.AppointLocationId);
            }
            if (require.CustomerId != null)
            {
                Querys = Querys.Where(l => l.StorerCode == require.Customer.Code);

            }
            if (!string.IsNullOrEmpty(require.Project))
            {
                Querys = Querys.Where(l => l.ProjectNo == require.Project);
            }
            // Results are sorted ascending by the lot's LotAtt03 value, so earlier values are
            // allocated first.
            return Querys.OrderBy(p=>p.Lot.LotAtt03).ToList();
        }
    }
}
