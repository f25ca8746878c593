/*
 * Supports the allocation bill workflow with several separate steps. These are: checking whether
 * stock rows can cover pending detail quantities; narrowing a package-label query to a bill's
 * outstanding requirements; listing print templates; loading bills and details by id; and turning
 * quantities into requirement and bill states. UpdateInvAllocateState reads the AllocateState
 * values that UpdateRequirementState writes, so requirements should be updated first for the bill
 * state to reflect them. CheckBillDetail tests one onhand row against a requirement's appointed
 * values. CreateAssignDetails builds or extends allocation detail lines from an onhand row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Rbac;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.WMS.INV.Allocate.Configs;
using CYVIVO.WMS.INV.Allocate.ViewModels;
using CYVIVO.WMS.Receipt;
using CYVIVO.Warehouses;


namespace CYVIVO.WMS.INV.Allocate
{
    public partial class InventoryAllocateController : DomainController
    {
        #region 拆短货格业务
        /// <summary>
        /// 检查明细的可用量是否充足，返回需要拆短的明细
        /// </summary>
        /// <param name="invallocate"></param>
        /// <returns></returns>
        public virtual InventoryAllocate ValidLotLpnOnhand(InventoryAllocate invallocate)
        {
            // Keyed by onhand Id so that several details drawing on the same onhand row share one
            // running available quantity instead of each seeing the full amount.
            var dtl = new Dictionary<double, LotLpnOnhand>();
            // The passed bill is replaced by a fresh load by Id, so the details checked and the
            // flags set belong to the returned instance, not the caller's.
            invallocate = RF.GetById<InventoryAllocate>(invallocate.Id);
            // Only details still in Create state are checked; details in later states do not
            // reduce the running available quantity.
            var details = invallocate.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Create);
            foreach (var item in details)
            {
                // The onhand row is located by source location, item, lot code and the optional
                // LPN, project, storer and onhand state taken from the detail.
                var onhand = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhand(item.SourceStorageLocationId, item.ItemId, item.Lot.Code, new InvOptionalParam()
                {
                    Lpn = item.Lpn,
                    ProjectNo = item.ProjectNo,
                    StorerCode = item.StorerCode,
                    State = item.OnhandState
                });

                // The first detail for an onhand row stores that row; later details reuse it, so
                // their subtractions accumulate on the same object.
                if (!dtl.ContainsKey(onhand.Id))
                {
                    dtl.Add(onhand.Id, onhand);
                }

                //计算可用量
                dtl[onhand.Id].AvailableQty -= item.AssignQty;
                // Example: available 10 and two details assigning 6 each leave 4 after the first
                // and -2 after the second, so only the second detail is flagged.
                if (dtl[onhand.Id].AvailableQty < decimal.Zero)
                    item.Flag = true;
            }
            // Callers read Flag on the returned details to find which lines exceed the stock.
            return invallocate;
        }
        #endregion

        #region -------------------------------同供应商同物料分组大包装逻辑分支-----------------------------------------------
        /// <summary>
        /// 分组大包装逻辑分支，查询分组大包装数据源sql
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="query">出入参，查询的data</param>
        private bool SetSerialOrderDetailQuery(PackingOnhandCritreia criteria, IEntityQueryer<PackingLabelEx> query)
        {
            //是否是取消查询
            if (criteria.IsCancelQuery == null || criteria.IsCancelQuery == false)
            {
                // In normal (non-cancel) mode only labels with no assigned order number are
                // candidates.
                query.Where<PackingLabelAssign>((p, pa) => pa.OrderNo == null);//过滤掉已拆货的箱
                // If the bill has no requirements at all, no further filters are added and the
                // method still returns true.
                var allDtls = GetSerialOrderDetail(criteria.BillNo);
                if (allDtls.Any())
                {
                    List<Requirement> dtlList;
                    if (criteria.IsCancelQuery == true)
                    {
                        dtlList = allDtls.ToList();
                    }
                    else
                    {
                        // Keeps only requirements with quantity still open. Example: require 10,
                        // allotted 6, cancelled 2 gives 10 > 8, so it stays; allotted 8 gives 10 >
                        // 10, which is false, so it drops.
                        dtlList = allDtls.Where(p => p.RequireQty > p.AllottedQty + p.CancelQty).ToList();
                    }
                    if (dtlList.Any())
                    {
                        //是否过滤
                        List<double> dtlItemIds = dtlList.Select(p => p.ItemId).Distinct().ToList();
                        List<double> dtlAreaIds = dtlList.Where(p => p.StorageAreaId > 0).Select(p => (double)p.StorageAreaId).Distinct().ToList();
                        List<double?> dtlLocIds = dtlList.Where(p => p.AppointLocationId > 0).Select(p => p.AppointLocationId).Distinct().ToList();
                        List<string> dtlLotCodes = dtlList.Where(p => p.LotId > 0).Select(p => p.Lot.Code).Distinct().ToList();
                        // Blank project and task numbers become "*", so these two lists are never
                        // empty when requirements exist. Labels then match on "*" for requirements
                        // that did not specify a value.
                        List<string> dtlProjects = dtlList.Select(p => p.Project.IsNullOrEmpty() ? "*" : p.Project).Distinct().ToList();
                        List<string> dtlTaskNos = dtlList.Select(p => p.AppointTaskNo.IsNullOrEmpty() ? "*" : p.AppointTaskNo).Distinct().ToList();
                        List<string> dtlItemExtProps = dtlList.Where(p => !p.ItemExtProp.IsNullOrEmpty()).Select(p => p.ItemExtProp).Distinct().ToList();
                        List<string> dtlLpns = dtlList.Where(p => p.AppointLpn.IsNotEmpty()).Select(p => p.AppointLpn).Distinct().ToList();
                        // Each WhereIf adds its filter only when its list is non-empty, so a
                        // dimension that no outstanding requirement constrains is left unfiltered.
                        query
                           .WhereIf<PackingLabelSn>(dtlItemIds.Any(), (p, r) => dtlItemIds.Contains(r.ItemId))
                           .WhereIf<PackingLabelSn>(dtlAreaIds.Any(), (p, r) => dtlAreaIds.Contains(r.StorageLocation.AreaId))
                           .WhereIf<PackingLabelSn>(dtlLocIds.Any(), (p, r) => dtlLocIds.Contains(r.StorageLocationId))
                           .WhereIf<PackingLabelSn>(dtlLpns.Any(), (p, r) => dtlLpns.Contains(r.Lpn))
                           .WhereIf<PackingLabelSn>(dtlLotCodes.Any(), (p, r) => dtlLotCodes.Contains(r.Lot))
                           .WhereIf<PackingLabelSn>(dtlProjects.Any(), (p, r) => dtlProjects.Contains(r.ProjectNo))
                           .WhereIf<PackingLabelSn>(dtlTaskNos.Any(), (p, r) => dtlTaskNos.Contains(r.TaskNo))
                           .WhereIf(dtlItemExtProps.Any(), p => dtlItemExtProps.Contains(p.ItemExtProp));
                    }
                    else
                    {
                        // Returning false tells the caller that every requirement is already fully
                        // allotted or cancelled, so the UI can show a prompt.
                        return false;//前台需要提示
                    }
                }


            }
            else
            {
                // In cancel mode, the query returns only labels already assigned to this bill
                // number.
                query.Where<PackingLabelAssign>((p, pa) => pa.OrderNo == criteria.BillNo);//取消审核时返回当前单据拆过的箱

            }
            // The query is modified in place; true means the caller may run it.
            return true;
        }
        #endregion

        #region 打印
        /// <summary>
        /// 获取可用打印模板
        /// </summary>
        /// <param name="qualifiedName"></param>
        /// <returns>可用打印模板集</returns>
        public virtual EntityList<PrintTemplate> GetPrintTemplates(string qualifiedName)
        {
            EntityList<PrintTemplate> templateList = new EntityList<PrintTemplate>();
            // Templates come from the allocation number rule configuration for InventoryAllocate,
            // not from a template table query.
            var invenNoConfigs = ConfigService.GetConfig<InventoryAllocateNoConfigValue>(new InventoryAllocateNoConfig(), typeof(InventoryAllocate));
            if (invenNoConfigs.InvAllocateNoRule != null && invenNoConfigs.InvAllocateNoRule.TemplateList.Count > 0)
            {
                foreach (var criteria in invenNoConfigs.InvAllocateNoRule.TemplateList)
                {
                    // Only templates whose EntityType equals the given qualified name exactly are
                    // returned.
                    if (criteria.Template.EntityType == qualifiedName)
                        templateList.Add(criteria.Template);
                }
            }
            // An empty list comes back when no number rule is configured or it has no templates.
            return templateList;
        }
        #endregion

        #region 查询
        /// <summary>
        /// 获取库存分配单
        /// </summary>
        /// <param name="allocateIdList">单据Id</param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryAllocate> GetInventoryAllocateList(List<double> allocateIdList, EagerLoadOptions elo = null)
        {
            // Without caller options, view properties are eager-loaded by default.
            if (elo == null)
            {
                elo = new EagerLoadOptions();
                elo.LoadWithViewProperty();
            }
            // SplitContains supplies the ids collection the lambda filters on, and the results are
            // returned as one EntityList.
            return allocateIdList.SplitContains<InventoryAllocate, double>(ids =>
            {
                return Query<InventoryAllocate>()
                .Where(p => ids.Contains(p.Id))//id查询
                .ToList(elo: elo);
            });
        }

        /// <summary>
        /// 获取库存分配单明细
        /// </summary>
        /// <param name="allocateDtlIdList">明细Id</param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryAllocateDetail> GetInventoryAllocateDtlList(List<double> allocateDtlIdList, EagerLoadOptions elo = null)
        {
            if (elo == null)
            {
                elo = new EagerLoadOptions();
                elo.LoadWithViewProperty();
            }
            // Unlike the bill query, the whole id list goes into a single Contains filter.
            var invAllocateDtlList = Query<InventoryAllocateDetail>()
            .Where(p => allocateDtlIdList.Contains(p.Id))
            .ToList(elo: elo);
            return invAllocateDtlList;
        }
        #endregion

        #region 设置状态
        /// <summary>
        /// 根据明细设置单据状态
        /// </summary>
        /// <param name="invallocate"></param>
        /// <returns></returns>
        public virtual AllocateState UpdateInvAllocateState(InventoryAllocate invallocate)
        {
            // This initial value is also the result when no branch below returns.
            AllocateState editState = AllocateState.RequireCreate;
            // A null IsDemandAllocate is treated like false: the state is derived from
            // RequirementList rather than from the allocation details.
            if (invallocate.IsDemandAllocate == false || invallocate.IsDemandAllocate == null)
            {
                // A bill with no requirements is still in the create-requirement state.
                if (!invallocate.RequirementList.Any())
                {
                    editState = AllocateState.RequireCreate;
                    return editState;
                }

                // Close and RequireCreate are checked first because they only apply when every row
                // shares them.
                if (invallocate.RequirementList.All(p => p.AllocateState == AllocateState.Close))
                {
                    editState = AllocateState.Close;
                    return editState;
                }

                if (invallocate.RequirementList.All(p => p.AllocateState == AllocateState.RequireCreate))
                {
                    editState = AllocateState.RequireCreate;
                    return editState;
                }

                //出现新建或关闭以外的状态（已关闭的行不考虑）
                var dtlList = invallocate.RequirementList.Where(p => !(p.AllocateState == AllocateState.Close)).ToList();
                // This relies on the declared order of AllocateState values. It is safe to call
                // Max here because the all-Close check above guarantees at least one non-closed
                // row.
                var maxState = dtlList.Max(p => p.AllocateState);//获取装状态最大值
                // The count of distinct open states separates "every open row is at the same
                // stage" (1) from a mix (>1).
                int stateCount = dtlList.Select(p => p.AllocateState).Distinct().Count();

                // Any open row awaiting audit or part-allotted makes the whole bill take that
                // state, whatever the other rows are.
                if (maxState == AllocateState.RequireAudit)
                {
                    editState = AllocateState.RequireAudit;
                    return editState;
                }
                if (maxState == AllocateState.PartAllot)
                {
                    editState = AllocateState.PartAllot;
                    return editState;
                }
                // Example: open rows Confirm and PartAllot-or-lower give max Confirm with two
                // distinct states, so the bill is only partly allotted.
                if (maxState == AllocateState.Confirm && stateCount > 1)
                {
                    editState = AllocateState.PartAllot;
                    return editState;
                }
                if (maxState == AllocateState.Confirm && stateCount == 1)
                {
                    editState = AllocateState.Confirm;
                    return editState;
                }
                if (maxState == AllocateState.Executing)
                {
                    editState = AllocateState.Executing;
                    return editState;
                }
                // Example: open rows Finish and Executing give max Finish with two states, so the
                // bill is still executing; all open rows Finish give Finish.
                if (maxState == AllocateState.Finish && stateCount > 1)
                {
                    editState = AllocateState.Executing;
                    return editState;
                }
                if (maxState == AllocateState.Finish && stateCount == 1)
                {
                    editState = AllocateState.Finish;
                    return editState;
                }
            }
            else if (invallocate.IsDemandAllocate == true)
            {
                // In demand mode an empty detail list means the bill is still in Create.
                if (!invallocate.InventoryAllocateDetailList.Any())
                {
                    editState = AllocateState.Create;
                    return editState;
                }
              
                if (invallocate.InventoryAllocateDetailList.All(p => p.AllocateState == AllocateState.Close))
                {
                    editState = AllocateState.Close;
                    return editState;
                }

                if (invallocate.InventoryAllocateDetailList.All(p => p.AllocateState == AllocateState.Create))
                {
                    editState = AllocateState.Create;
                    return editState;
                }

                //出现新建或关闭以外的状态（已关闭的行不考虑）
                var dtlList = invallocate.InventoryAllocateDetailList.Where(p => !(p.AllocateState == AllocateState.Close)).ToList();
                // Max is safe for the same reason as above, because the all-Close check leaves at
                // least one open detail.
                var maxState = dtlList.Max(p => p.AllocateState);//获取装状态最大值
                int stateCount = dtlList.Select(p => p.AllocateState).Distinct().Count();

                // In demand mode, any max state other than Confirm or Finish reaches the final
                // return and yields the initial RequireCreate.
                if (maxState == AllocateState.Confirm)
                {
                    editState = AllocateState.Confirm;
                    return editState;
                }
                if (maxState == AllocateState.Finish && stateCount > 1)
                {
                    editState = AllocateState.Executing;
                    return editState;
                }
                if (maxState == AllocateState.Finish && stateCount == 1)
                {
                    editState = AllocateState.Finish;
                    return editState;
                }
            }
            return editState;
        }

        /// <summary>
        /// 根据用户输入及操作更新需求状态
        /// </summary>
        /// <param name="requirement"></param>
        public virtual void UpdateRequirementState(Requirement requirement)
        {
            // The checks below run in sequence, and each matching one overwrites the state, so the
            // last true condition decides.
            decimal allottedQty = requirement.AllottedQty;
            decimal requireQty = requirement.RequireQty;
            decimal finishQty = requirement.FinishQty;
            decimal cancelQty = requirement.CancelQty;
            // Allotted zero means awaiting audit unless the Close check at the end overrides it.
            if (allottedQty == decimal.Zero)
                requirement.AllocateState = AllocateState.RequireAudit;
            if (allottedQty > decimal.Zero && finishQty == decimal.Zero && requireQty > allottedQty)
                requirement.AllocateState = AllocateState.PartAllot;
            if (allottedQty > decimal.Zero && finishQty == decimal.Zero && requireQty <= allottedQty)
                requirement.AllocateState = AllocateState.Confirm;
            if (finishQty > decimal.Zero && requireQty - cancelQty > allottedQty)
                requirement.AllocateState = AllocateState.Executing;
            // Example: require 10, cancel 0, allotted 10, finish 4 fails the earlier checks
            // (finish is non-zero, 10 > 10 is false) and lands here as Executing. Finish 10 would
            // instead reach Finish.
            if (finishQty > decimal.Zero && requireQty - cancelQty <= allottedQty && allottedQty > finishQty)
                requirement.AllocateState = AllocateState.Executing;
            if (finishQty > decimal.Zero && requireQty - cancelQty <= allottedQty && allottedQty <= finishQty)
                requirement.AllocateState = AllocateState.Finish;
            // Placed last so a fully cancelled requirement ends as Close even if an earlier check
            // matched. For example, require 10, cancel 10 and allotted 0 first set RequireAudit,
            // which this overrides. Negative allotted with zero finish matches none of the checks
            // and leaves the state unchanged.
            if (requireQty == cancelQty)//需求数量就等取消数量的时候，状态需要关闭
                requirement.AllocateState = AllocateState.Close;
        }
        #endregion

        /// <summary>
        /// Returns true when the onhand row meets every constraint the requirement specifies. Each
        /// constraint is checked only when set (non-empty extension property, project or task
        /// number, positive location or lot id), and the first mismatch returns false. Item,
        /// storage area and LPN are not compared here. String values are compared with
        /// string.Equals, so case must match.
        /// </summary>
        public virtual bool CheckBillDetail(PackingOnhandView pkgOnhand, Requirement dtl)
        {
            if (!dtl.ItemExtProp.IsNullOrEmpty() && !dtl.ItemExtProp.Equals(pkgOnhand.ItemExtProp))
            {
                return false;
            }

            if (dtl.AppointLocationId > 0 && dtl.AppointLocationId != pkgOnhand.StorageLocationId)
            {
                return false;
            }

            // The lot is compared by code, because the onhand view carries the lot code rather
            // than its id.
            if (dtl.LotId > 0 && dtl.Lot.Code != pkgOnhand.Lot)
            {
                return false;
            }

            if (!dtl.Project.IsNullOrEmpty() && !dtl.Project.Equals(pkgOnhand.ProjectNo))
            {
                return false;
            }
            if (!dtl.AppointTaskNo.IsNullOrEmpty() && !dtl.AppointTaskNo.Equals(pkgOnhand.TaskNo))
            {
                return false;
            }
            return true;
        }
        private InventoryAllocateDetail CreateAssignDetails(InventoryAllocate bill, Requirement dtl, LotLpnOnhand onhand, AssignPackageData labelAssignData, decimal availableQty, EntityList<InventoryAllocateDetail> allocateDtlList)
        {
            InventoryAllocateDetail allocateDtl = null;
            // An existing bill detail on the same onhand row is reused and its quantity increased.
            // Only bill.InventoryAllocateDetailList is searched, not allocateDtlList.
            if (bill.InventoryAllocateDetailList.Any(p => p.LotLpnOnhandId == onhand.Id && p.InventoryAllocateId == bill.Id))
            {
                allocateDtl = bill.InventoryAllocateDetailList.FirstOrDefault(p => p.LotLpnOnhandId == onhand.Id && p.InventoryAllocateId == bill.Id);
                allocateDtl.AssignQty += labelAssignData.AssignQty;
            }
            else
            {
                // Line numbers are parsed as integers, so a non-numeric LineNo on an existing
                // detail makes int.Parse throw.
                var lineNo = bill.InventoryAllocateDetailList.Count > 0 ? bill.InventoryAllocateDetailList.Max(a => int.Parse(a.LineNo)) : 0;
                allocateDtl = new InventoryAllocateDetail();
                lineNo = lineNo + allocateDtlList.Count();
                allocateDtl.AllocateState = AllocateState.Create;
                allocateDtl.RequirementId = dtl.Id;
                allocateDtl.InventoryAllocateId = bill.Id;
                allocateDtl.ItemId = dtl.ItemId;
                allocateDtl.ItemExtProp = dtl.ItemExtProp;
                allocateDtl.ItemExtPropName = dtl.ItemExtPropName;

                allocateDtl.AllocateState = AllocateState.Create;
                allocateDtl.RequirementId = dtl.Id;
                allocateDtl.InventoryAllocateId = bill.Id;
                allocateDtl.ItemId = dtl.ItemId;
                // The line number is stored as text, matching how it is parsed above.
                allocateDtl.LineNo = (lineNo + 1).ToString();
                allocateDtl.Lpn = onhand.Lpn;
                allocateDtl.LotId = onhand.LotId;
                allocateDtl.ProjectNo = onhand.ProjectNo;
                allocateDtl.TaskNo = onhand.TaskNo;
                allocateDtl.StorerCode = onhand.StorerCode;
                allocateDtl.OnhandState = onhand.State;
                allocateDtl.AssignQty = labelAssignData.AssignQty;
                allocateDtl.LotLpnOnhandId = onhand.Id;
                allocateDtl.AvailableQty = availableQty;
                allocateDtl.SourceStorageLocationId = onhand.StorageLocationId;
                // The extension property and its name end up with the onhand row's values, because
                // these assignments come after the ones copied from the requirement.
                allocateDtl.ItemExtProp = onhand.ItemExtProp;
                allocateDtl.ItemExtPropName = onhand.ItemExtPropName;
                // Only newly created details go into allocateDtlList. A reused detail is changed
                // in place and is not added again.
                allocateDtlList.Add(allocateDtl);
            }

            // The caller receives either the reused bill detail or the new one.
            return allocateDtl;
        }
    }
}
