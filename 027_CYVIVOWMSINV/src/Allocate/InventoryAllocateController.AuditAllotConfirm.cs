/*
 * Reads inventory allocation bills and takes them through audit, allotment and allocation
 * confirmation, each write step inside a "WMS" transaction scope. Audit moves a bill that is still
 * in Create, with its open requirements, into the requirement-audit stage. Allotment gathers each
 * bill's requirements that still have quantity left and passes their ids to AllotInvDtl.
 * Confirmation first builds LPN instruction data for details that come from locations returned by
 * ValidateLocationLock. It then confirms each Create-state detail, recomputes requirement and bill
 * states, creates instructions and posts inventory transactions before saving.
 */
using CYVIVO.Common.Configs;

using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;

using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;

using CYVIVO.Inventory.TransactionProcessing;

using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Warehouses;

using CYVIVO.WMS.INV.Allocate.Configs;
using CYVIVO.WMS.INV.Trans;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.INV.Allocate
{
    public partial class InventoryAllocateController : DomainController
    {
        /// <summary>
        /// 根据号码获取库存调拨单
        /// </summary>
        /// <param name="noList"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryAllocate> GetInventoryAllocates(List<string> noList)
        {
            // SplitContains receives the whole number list, and each delegate call matches bills
            // whose No is in the batch it is given; view properties are eager-loaded.
            return noList.SplitContains(nos => Query<InventoryAllocate>().Where(p => nos.Contains(p.No)).ToList(eLoadOpition: new EagerLoadOptions().LoadWithViewProperty()));
        }


        /// <summary>
        /// 生成库存调拨单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetInventoryAllocateNo()
        {
            var moduleConfigValue = ConfigService.GetConfig(new InventoryAllocateNoConfig(), typeof(InventoryAllocate));
            // Without a configured rule no number can be generated, so the call fails with a
            // validation error rather than returning null.
            if (moduleConfigValue == null || moduleConfigValue.InvAllocateNoRule == null)
                throw new ValidationException("未找到库存调拨单号生成规则,请检查规则配置".L10N());
            // One number is requested from the configured rule; FirstOrDefault yields null if the
            // generator returns none.
            var no = Service.Resolve<NumberRuleController>().GenerateSegment(moduleConfigValue.InvAllocateNoRule.Id, 1, null).FirstOrDefault();
            return no;
        }



        /// <summary>
        /// 根据主键获取单据信息
        /// </summary>
        /// <param name="allocateId"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual InventoryAllocate GetInventoryAllocate(double allocateId, EagerLoadOptions elo = null)
        {
            // Callers that pass no load options get the bill with its view properties loaded.
            if (elo == null)
            {
                elo = new EagerLoadOptions();
                elo.LoadWithViewProperty();
            }
            return Query<InventoryAllocate>().Where(p => p.Id == allocateId).FirstOrDefault(elo);
        }


        /// <summary>
        /// 根据ID批量获取单据明细
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryAllocate> GetInvAllocateList(List<double> idList, EagerLoadOptions elo = null)
        {
            if (elo == null)
            {
                elo = new EagerLoadOptions().LoadWithViewProperty();
            }
            // The id list is handled through SplitContains in the same way as the number lookup,
            // with the chosen load options applied to every batch.
            return idList.SplitContains(ids =>
            {
                var query = Query<InventoryAllocate>().Where(p => ids.Contains(p.Id));
                return query.ToList(eLoadOpition: elo);
            });
        }


        /// <summary>
        /// 获取调拨单状态
        /// </summary>
        /// <param name="invAllocateId"></param>
        /// <returns></returns>
        public virtual AllocateState GetAllocateState(double invAllocateId)
        {
            var query = Query<InventoryAllocate>().Where(p => p.Id == invAllocateId);
            query.Select(p => p.AllocateState);
            // Reads only the state column for the given id, so the check in AuditAllocateData sees
            // the stored value rather than the in-memory entity's value.
            return query.FirstOrDefault<AllocateState>();
        }


        /// <summary>
        /// 批量审核
        /// </summary>
        /// <param name="idList"></param>
        public virtual void AuditInvAllocates(List<double> idList)
        {
            var dataList = GetInvAllocateList(idList);
            // Each bill is audited by its own AuditAllocateData call, which opens its own
            // transaction scope; a validation error on one bill ends the loop there.
            dataList.ForEach(invAllocate =>
            {
                AuditAllocateData(invAllocate);
            });

        }

        /// <summary>
        /// 调拨单审核
        /// </summary>
        /// <param name="invallocate">tb_wms_inventory_allocate</param>
        public virtual InventoryAllocate AuditAllocateData(InventoryAllocate invallocate)
        {
            var dt = DateTime.Now;
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // The update sets CreateBy to itself, so no data changes, but the bill's row is
                // written inside the transaction before its state is re-read.
                DB.Update<InventoryAllocate>().Set(p => p.CreateBy, p => p.CreateBy).Where(l => l.Id == invallocate.Id).Execute();
                var state = GetAllocateState(invallocate.Id);
                // Only bills still in Create can be audited; a second audit of the same bill fails
                // here.
                if (state != AllocateState.Create)
                    throw new ValidationException("单据已经审批过,不需要再进行审批!".L10N());
                if (invallocate.RequirementList.Count > 0)
                {
                    // Closed requirements are left untouched. Every other requirement enters
                    // RequireAudit, and SourceRequireQty keeps a copy of RequireQty as it stood at
                    // audit.
                    invallocate.RequirementList.Where(p => p.AllocateState != AllocateState.Close).ForEach(p =>
                    {
                        p.AllocateState = AllocateState.RequireAudit;
                        p.SourceRequireQty = p.RequireQty;
                    });
                }

                // The bill state is derived after the requirement states change, so the derived
                // value reflects the RequireAudit lines.
                invallocate.AllocateState = UpdateInvAllocateState(invallocate);
                invallocate.AuditById = AppRuntime.IdentityId;
                invallocate.AuditDate = dt;
                RepositoryFactory.Save(invallocate);
                scope.Complete();
                return invallocate;
            }
        }

        /// <summary>
        /// 批量分配单据
        /// </summary>
        /// <param name="billIds"></param>
        /// <param name="isAllowLess">允许少分</param>
        /// <param name="isAllowMore">允许超分</param>
        public virtual void AllotInvAllocateDatas(List<double> billIds, bool isAllowLess = false, bool isAllowMore = false)
        {
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // The selected bills are updated inside the scope before they are loaded, in the
                // same way as the row write in AuditAllocateData.
                DB.Update<InventoryAllocate>().Where(l => billIds.Contains(l.Id)).Execute();
                var invAllocates = GetInvAllocateList(billIds);
                var reqDtlIds = new List<double>();
                invAllocates.ForEach(p =>
                {
                    // Only requirements in RequireAudit, PartAllot or Executing are still
                    // allottable.
                    var reqs = p.RequirementList.Where(q => q.AllocateState == AllocateState.RequireAudit || q.AllocateState == AllocateState.PartAllot || q.AllocateState == AllocateState.Executing).ToList();
                    // Remaining quantity is RequireQty − AllottedQty − CancelQty. For example, 10
                    // − 6 − 1 = 3 is kept, while 10 − 6 − 4 = 0 is dropped.
                    reqs = reqs.Where(t => t.RequireQty - t.AllottedQty - t.CancelQty > 0m).ToList();
                    ValidateRequireData(p, reqs);
                    reqDtlIds.AddRange(reqs.Select(t => t.Id).ToList());
                });
                // All bills are allotted in one AllotInvDtl call, inside the single scope opened
                // above.
                AllotInvDtl(invAllocates, reqDtlIds, isAllowLess, isAllowMore);
                scope.Complete();
            }
        }

        /// <summary>
        /// 分配单据
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="isAllowLess">允许少分</param>
        /// <param name="isAllowMore">允许超分</param>
        public virtual void AllotInvAllocateData(double billId, bool isAllowLess = false, bool isAllowMore = false)
        {
            var invAllocate = RF.GetById<InventoryAllocate>(billId, new EagerLoadOptions().LoadWithViewProperty());
            // The single-bill path loads requirements through GetRequirementBillIds and filters
            // them before the transaction opens. It uses the same state and remaining-quantity
            // rules as the batch path.
            var reqs = GetRequirementBillIds(new List<double> { billId });
            reqs = reqs.Where(p => p.AllocateState == AllocateState.RequireAudit || p.AllocateState == AllocateState.PartAllot || p.AllocateState == AllocateState.Executing).ToList();
            reqs = reqs.Where(t => t.RequireQty - t.AllottedQty - t.CancelQty > 0m).ToList();
            ValidateRequireData(invAllocate, reqs);
            var reqDtlIds = reqs.Select(p => p.Id).ToList();

            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<InventoryAllocate>().Where(l => l.Id == invAllocate.Id).Execute();
                AllotInvDtl(new EntityList<InventoryAllocate> { invAllocate }, reqDtlIds, isAllowLess, isAllowMore);
                scope.Complete();
            }
        }


        /// <summary>
        /// 批量确认配库
        /// </summary>
        /// <param name="billIds"></param>
        public virtual void ConfirmInvAllocateDatas(List<double> billIds)
        {
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<InventoryAllocate>().Where(l => billIds.Contains(l.Id)).Execute();
                var invAllocates = GetInvAllocateList(billIds);
                // Distinct source warehouses and the detail lines of all bills are collected so
                // that instruction data is built once for the whole batch.
                var warehouseIds = invAllocates.Select(p => p.SourceWHId).Distinct().ToList();
                var invDtls = invAllocates.SelectMany(p => p.InventoryAllocateDetailList.ToList()).ToList();
                var assignLpnDatas = GetComfirmAssignLpnData(warehouseIds, invDtls);
                HandleBatchConfirmAllocateData(invAllocates, assignLpnDatas);
                scope.Complete();
            }
        }

        /// <summary>
        /// 处理批量配库确认操作
        /// </summary>
        /// <param name="invAllocates"></param>
        /// <param name="assignLpnDatas"></param>
        private void HandleBatchConfirmAllocateData(EntityList<InventoryAllocate> invAllocates, List<ConfirmAssignLpnData> assignLpnDatas)
        {
            var assignLpnController = Service.Resolve<WmsCommonAssignController>();
            var pileController = Service.Resolve<PileController>();
            var taskController = Service.Resolve<TaskController>();
            // All bills are validated before any detail is changed, so a bad state or an empty
            // bill stops the whole batch.
            ValidateConfirmAllotData(invAllocates);
            var datas = new List<InvCollectData>();
            var lpns = new List<string>();
            // The current user's employee code is looked up once and passed to every confirmed
            // detail and its task.
            var moveInEmployeeCode = Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            var taskSourceIds = new List<double>();
            invAllocates.ForEach(invallocate =>
            {
                // Only details still in Create are confirmed; details that are already Confirm or
                // Finish are left as they are.
                invallocate.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Create).ForEach(invdtl =>
                {
                    HandleConfirmAllotDetail(invallocate, invdtl, datas, assignLpnDatas, lpns, taskSourceIds, moveInEmployeeCode);

                });
                if (invallocate.RequirementList.Count > 0)
                {
                    invallocate.RequirementList.Where(p => p.AllocateState != AllocateState.Close).ForEach(require =>
                    {
                        // AllottedQty is recomputed from scratch as the sum of AssignQty over this
                        // requirement's Confirm and Finish details. For example, lines of 4 and 3
                        // give 7, replacing the earlier value rather than adding to it.
                        var allocateDtls = invallocate.InventoryAllocateDetailList.Where(p => (p.AllocateState == AllocateState.Confirm || p.AllocateState == AllocateState.Finish) && p.RequirementId == require.Id).ToList();
                        var allocateQty = allocateDtls.Sum(c => c.AssignQty);
                        require.AllottedQty = allocateQty;
                        UpdateRequirementState(require);
                    });
                }
                // The bill state is derived last, after its details and requirements have been
                // updated.
                invallocate.AllocateState = UpdateInvAllocateState(invallocate);
            });

            if (assignLpnDatas.Any())
            {
                // Tasks are looked up by the collected LPNs and narrowed to those whose source is
                // a detail confirmed in this call, with a plan-confirm operation type and a state
                // of new or started.
                var taskMgs = taskController.GetTaskManagementByLpns(lpns,
                    eloQuery => eloQuery.Where(p => taskSourceIds.Contains(p.TaskSourceId) && (p.OperationType == OperationType.移库计划确认 || p.OperationType == OperationType.出库计划确认) && (p.State == TaskState.新建 || p.State == TaskState.开始)));
                // The returned dictionary is keyed by LPN, and details whose LPN appears in it are
                // marked as carrying.
                var hasLpnInstruct = assignLpnController.HandleAssignLpnInstruct(taskMgs, assignLpnDatas); // 创建指令
                //修改是否已创建指令
                invAllocates.ForEach(p => p.InventoryAllocateDetailList.Where(t => t.Lpn != null && hasLpnInstruct.ContainsKey(t.Lpn)).ForEach(q => q.IsCarrying = true));
            }

            // Inventory transactions are posted from the collected data of every confirmed detail
            // in one call.
            InvallocateCtl.AllotInvTransaction(datas);
            RepositoryFactory.Save(invAllocates);
            if (lpns.Any())
            {
                // The joined bill numbers, such as "A1,A2", are passed as the reference when the
                // piles of all collected LPNs are updated.
                var no = string.Join(",", invAllocates.Select(p => p.No).ToList());
                pileController.UpdatePiles(lpns, no, BusinessType.库存调拨);
            }

        }

        /// <summary>
        /// 执行确认配库明细行
        /// </summary>
        /// <param name="invallocate"></param>
        /// <param name="invdtl"></param>
        /// <param name="datas"></param>
        /// <param name="assignLpnDatas"></param>
        /// <param name="lpns"></param>
        /// <param name="taskSourceIds"></param>
        /// <param name="employeeCode"></param>
        private void HandleConfirmAllotDetail(InventoryAllocate invallocate, InventoryAllocateDetail invdtl, List<InvCollectData> datas,
            List<ConfirmAssignLpnData> assignLpnDatas, List<string> lpns, List<double> taskSourceIds, string employeeCode)
        {
            // The detail is set to Confirm first, so the requirement totals computed afterwards
            // include it.
            invdtl.AllocateState = AllocateState.Confirm;
            //入库,退仓目标库位
            if (invallocate.OrderType == OrderType.预约入库 && invdtl.TargetLocationId == null)
            {
                // For inbound reservations without a target location, the target warehouse's stage
                // location is used. If none is found, TargetLocationId stays null, and the pallet
                // keeps its LPN as target.
                var stageLocation = Service.Resolve<WarehouseController>().GetStageStorageLocation(invallocate.TargetWHId);
                invdtl.TargetLocationId = stageLocation?.Id;
                invdtl.TargetLpn = invdtl.Lpn;
            }
            //出库目标库位
            if (invallocate.OrderType == OrderType.预约出库 && invdtl.TargetLocationId == null)
            {
                // Outbound reservations without a target are sent to the bill's PickToId, again
                // keeping the same LPN.
                invdtl.TargetLocationId = invallocate.PickToId;
                invdtl.TargetLpn = invdtl.Lpn;
            }
            datas.Add(AddAllotInvCollectData(invallocate, invdtl, 0, employeeCode));
            // Instruction data is matched by both detail id and LPN. It can be null when the
            // detail's location was not among those returned by ValidateLocationLock.
            var lpnInstructData = assignLpnDatas.FirstOrDefault(t => t.BillDtlAssignId == invdtl.Id && t.Lpn == invdtl.Lpn);
            InvAllocateCreateTask(invdtl, employeeCode, lpnInstructData);
            // Empty and "*" LPNs are not collected, and each LPN is added once even when several
            // details share it.
            if (invdtl.Lpn.IsNotEmpty() && invdtl.Lpn != "*" && !lpns.Contains(invdtl.Lpn))
            {
                lpns.Add(invdtl.Lpn);
            }
            // Every confirmed detail id is recorded, and these ids limit which tasks are
            // considered when instructions are created.
            taskSourceIds.Add(invdtl.Id);
        }

        /// <summary>
        /// 验证确认配库数据
        /// </summary>
        /// <param name="invAllocates"></param>
        private void ValidateConfirmAllotData(EntityList<InventoryAllocate> invAllocates)
        {
            // Bills in any state other than RequireAudit, PartAllot, Executing or Create are
            // rejected, and the message lists the numbers of all such bills.
            if (invAllocates.Any(p => p.AllocateState != AllocateState.RequireAudit && p.AllocateState != AllocateState.PartAllot && p.AllocateState != AllocateState.Executing && p.AllocateState != AllocateState.Create))
            {
                var nos = invAllocates.Where(p => p.AllocateState != AllocateState.RequireAudit && p.AllocateState != AllocateState.PartAllot && p.AllocateState != AllocateState.Executing && p.AllocateState != AllocateState.Create).Select(p => p.No).ToList();
                var msg = "单据:[{0}]状态不是需求审核、部分分配、执行中、创建之一,不能进行确认分配操作!".L10nFormat(string.Join(",", nos));
                throw new ValidationException(msg);
            }

            // Every bill must have at least one detail line.
            if (invAllocates.Any(p => !p.InventoryAllocateDetailList.Any()))
            {
                throw new ValidationException("明细行没有数据,不能进行确认分配操作".L10N());
            }
        }
        /// <summary>
        /// 获取指令上架目标库位的信息
        /// </summary>
        /// <param name="warehouseIds"></param>
        /// <param name="invDtls"></param>
        /// <returns></returns>
        private List<ConfirmAssignLpnData> GetComfirmAssignLpnData(List<double> warehouseIds, List<Allocate.InventoryAllocateDetail> invDtls)
        {

            var pileController = Service.Resolve<PileController>();
            // Location ids returned by ValidateLocationLock decide which details take part in
            // instruction data.
            var automatedLocIds = ValidateLocationLock(invDtls);
            // LPNs come only from details whose source location is in that set, skipping "*" and
            // empty values; Distinct keeps each LPN once.
            var lpns = invDtls.Where(t => automatedLocIds.Contains(t.SourceStorageLocationId) && t.Lpn != "*" && t.Lpn.IsNotEmpty()).Select(t => t.Lpn).Distinct().ToList();
            var piles = pileController.GetPiles(lpns);
            List<ConfirmAssignLpnData> ret = new List<ConfirmAssignLpnData>();
            // 自动化货主仓
            if (lpns.Any())
            {
                // Because the LPNs are already distinct, ToDictionary does not meet duplicate
                // keys.
                var lpnsDict = lpns.ToDictionary(p => p, p => p);
                ret.AddRange(GetAssignDataLpnTostation(invDtls, lpnsDict, warehouseIds, piles));// 产生分配的是自动化立体仓库
            }
            return ret;
        }
    }
}
