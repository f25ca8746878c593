/*
 * Manages production raw-material inspection bills. It creates them from warehouse or MES
 * requests, loads inspection standards and builds detail lines, and syncs measured values. It also
 * saves, submits, scraps and changes the transfer warehouse. Submission runs a state machine keyed
 * on inspection category (inbound or outbound), inspection result and the production usage plan.
 * An inbound bill that reaches Inspectioned writes its result to item and packing labels and
 * creates an allocation transfer. An outbound bill counted as accepted goes to the inventory
 * frozen controller. Detail building runs GetMaterialInspBillDetails, then SetInitStandardVer,
 * BuildDetails (CreateDetail, GeneralMaterialInspBillDetail, CheckDetail) and
 * DealDtlsAndBuildValList. Most writes run in one transaction scope per call that is completed
 * only after every step, so a thrown ValidationException skips Complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using CYVIVO.Domain.Validation;
using CYVIVO.PQC.MaterialInspBills.Enum;
using InspectionCategory = CYVIVO.PQC.MaterialInspBills.Enum.InspectionCategory;
using CYVIVO.PQC.Common;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.DataAuth;
using CYVIVO.Defects;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Common;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.PatrolInspBills;
using CYVIVO.EventMessages.PQC;
using CYVIVO.Core.Inspections;
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.Common.NumberRules;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.PQC.MaterialInspBills.Configs;
using CYVIVO.PQC.PatrolInspBills;
using CYVIVO.WMS.Common;
using CYVIVO.QMS;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.Standards;
using CYVIVO.WMS.INV.Interfaces;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Tech.Processs;
using CYVIVO.Utils;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.Services;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;
using System.Data;

namespace CYVIVO.PQC.MaterialInspBills
{
    public partial class MaterialInspBillController : BillController, IMaterialInspBill
    {
        /// <summary>
        /// 生产原料检验-复测-一键检验合格
        /// </summary>
        /// <param name="materialReInspectDetails"></param>
        /// <exception cref="ValidationException"></exception>
        public virtual void OneKeyOkMaterialInspReInspect(EntityList<MaterialReInspectDetail> materialReInspectDetails)
        {
            // An empty list yields null and is rejected below. The whole list is then treated as
            // details of this one bill, because only the first element's bill id is used for the
            // bill-level update.
            double? specialCheckBillId = materialReInspectDetails.FirstOrDefault()?.MaterialInspBillId;
            if (specialCheckBillId == null)
            {
                throw new ValidationException("【复测明细】没有数据".L10N());
            }
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                foreach (MaterialReInspectDetail item in materialReInspectDetails)
                {
                    // Only text-type items are forced to Accepted and enabled. Numeric items keep
                    // whatever result they already hold, so a rejected numeric item still blocks
                    // the bill-level pass below.
                    if (item.CheckTag == CheckTag.Text)
                    {
                        item.InspectionResult = InspectionResult.Accepted;
                        item.IsEnable = true;
                    }
                }
                // Persists the forced detail results in the same transaction as the bill update
                // that follows, so both are committed together or not at all.
                RepositoryFactory.Save(materialReInspectDetails);
                //根据标准训条配置确定训条结果是否合格
                var list = materialReInspectDetails.Where(p => p.IsEnable).ToList();
                // The bill passes only if at least one enabled detail exists and every enabled one
                // is Accepted; disabled details are ignored. For example, two enabled text items
                // plus one enabled numeric item marked Rejected leave the bill untouched.
                if (list.Count > 0 && list.All(p => p.InspectionResult == InspectionResult.Accepted))
                {
                    var materialInspBillId = specialCheckBillId.Value;
                    // A pass sets ReInspectionResult and also wipes the defect summary fields, the
                    // production usage plan and the responsible party, so no earlier rejection
                    // data stays on the bill.
                    DB.Update<MaterialInspBill>()
                        .Set(p => p.ReInspectionResult, InspectionResult.Accepted)
                        //缺陷信息清空
                        .Set(p => p.DefectCodes, p => null)
                        .Set(p => p.JoinDefectCodes, p => null)
                        .Set(p => p.JoinDefectDesc, p => null)
                        .Set(p => p.DefectDescription, p => null)
                        .Set(p => p.JoinDefectCategoryDesc, p => null)
                        //复测后确定的生产用料方案
                        .Set(p => p.ProductionUsagePlanId, p => null)
                        .Set(p => p.JoinResponsible, p => null)
                        .Where(p => p.Id == materialInspBillId)
                        .Execute();
                }
                // Reached only when no exception occurred, so the detail save and the bill update
                // are committed together.
                scope.Complete();
            }
        }

        /// <summary>
        /// 生产原料检验-检验-一键检验合格
        /// </summary>
        /// <param name="materialInspBillDetails"></param>
        /// <exception cref="ValidationException"></exception>
        public virtual void OneKeyOkMaterialInspWritingReport(EntityList<MaterialInspBillDetail> materialInspBillDetails)
        {
            // Same flow as the re-inspection variant above, but over first-inspection details. On
            // a pass it sets InspectionResult instead of ReInspectionResult.
            double? specialCheckBillId = materialInspBillDetails.FirstOrDefault()?.MaterialInspBillId;
            if (specialCheckBillId == null)
            {
                throw new ValidationException("【检验明细】没有数据".L10N());
            }
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                foreach (MaterialInspBillDetail item in materialInspBillDetails)
                {
                    // Numeric items are left as they are and can still keep the bill from passing.
                    if (item.CheckTag == CheckTag.Text)
                    {
                        item.InspectionResult = InspectionResult.Accepted;
                        item.IsEnable = true;
                    }
                }
                RepositoryFactory.Save(materialInspBillDetails);
                //根据标准训条配置确定训条结果是否合格
                var list = materialInspBillDetails.Where(p => p.IsEnable).ToList();
                // Example: all enabled details are text items that were just forced to Accepted,
                // so the bill's InspectionResult becomes Accepted and its defect fields are
                // cleared.
                if (list.Count > 0 && list.All(p => p.InspectionResult == InspectionResult.Accepted))
                {
                    var materialInspBillId = specialCheckBillId.Value;
                    DB.Update<MaterialInspBill>()
                        .Set(p => p.InspectionResult, InspectionResult.Accepted)
                        //缺陷信息清空
                        .Set(p => p.DefectCodes, p => null)
                        .Set(p => p.JoinDefectCodes, p => null)
                        .Set(p => p.JoinDefectDesc, p => null)
                        .Set(p => p.DefectDescription, p => null)
                        .Set(p => p.JoinDefectCategoryDesc, p => null)
                        //检验后确定的生产用料方案
                        .Set(p => p.ProductionUsagePlanId, p => null)
                        .Set(p => p.JoinResponsible, p => null)
                        .Where(p => p.Id == materialInspBillId)
                        .Execute();
                }
                // Commits the detail save and the bill update together.
                scope.Complete();
            }
        }

        /// <summary>
        /// 生产原料检验【一键检验合格】
        /// </summary>
        /// <param name="ids"></param>
        /// <exception cref="ValidationException"></exception>
        public virtual void OneClickPass(List<double> ids)
        {
            // The database clock is read once, so every selected bill gets the same begin and end
            // timestamp, taken from the database rather than the application server.
            DateTime now = RepositoryFactory.Find<MaterialInspBill>().GetDbTime();
            double identityId = AppRuntime.IdentityId;
            // A null or empty selection is rejected before any query runs.
            if (ids == null || !(ids.Count > 0))
            {
                throw new ValidationException("请选择【生产原料检验】单据".L10N());
            }

            var bills = this.Query<MaterialInspBill>().Where(p => ids.Contains(p.Id)).ToList();
            if (!(bills.Count > 0))
            {
                throw new ValidationException("没有查询到【生产原料检验】单据".L10N());
            }

            // One already-inspected bill aborts the whole batch, so no bill is changed. The update
            // below does not touch InspectionState; it sets only the result, the inspector and the
            // two dates.
            if (bills.Any(p => p.InspectionState == InspectionState.Inspectioned))
            {
                throw new ValidationException("存在【检验状态】是【已检】的检验单据".L10N());
            }

            // The filter uses the requested ids, not the loaded bills, so ids with no matching row
            // simply update nothing.
            DB.Update<MaterialInspBill>()
                .Set(p => p.InspectionResult, InspectionResult.Accepted)
                .Set(p => p.InspectorId, identityId)
                .Set(p => p.InspectDateBegin, now)
                .Set(p => p.InspectDateEnd, now)
                .Where(p => ids.Contains(p.Id))
                .Execute();
        }

        /// <summary>
        /// 校验修改信息
        /// </summary>
        public virtual void ValidationMaterialInspBill(List<MaterialInspBill> bills)
        {
            // All bills are fetched in one query and then matched in memory per submitted bill.
            // This avoids one round trip per bill.
            var ids = bills.Select(x => x.Id).Distinct().ToList();
            var allHaveModifiedBills = this.Query<MaterialInspBill>().Where(p => ids.Contains(p.Id)).ToList();
            foreach (var bill in bills)
            {
                var haveBill = allHaveModifiedBills.Where(p => p.Id == bill.Id).FirstOrDefault();
                // A submitted bill whose id has no database row stops validation with an error.
                if (haveBill == null)
                {
                    throw new ValidationException("数据库获取数据失败！".L10N());
                }
                // This check looks at the state read from the database, which the message also
                // shows.
                if (haveBill.InspectionState == InspectionState.Inspectioned)
                {
                    throw new ValidationException("该检验单的【检验状态】是【{0}】，不能进行修改，请刷新".L10nFormat(haveBill.InspectionState.ToLabel()));
                }
                // The defect code and defect description are required only for a rejected first
                // inspection that has no re-inspection result yet. Once ReInspectionResult has a
                // value, this check is skipped. The submitted values are checked, not the database
                // copy.
                if (bill.InspectionResult == InspectionResult.Rejected && !bill.ReInspectionResult.HasValue)
                {
                    if (bill.JoinDefectCodes.IsNullOrEmpty())
                    {
                        throw new ValidationException("【检验结果】是【不合格】时，【缺陷代码】不能为空！".L10N());
                    }
                    if (bill.DefectDescription.IsNullOrEmpty())
                    {
                        throw new ValidationException("【检验结果】是【不合格】时，【缺陷描述】不能为空！".L10N());
                    }
                }
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public virtual void SaveMaterialInspBills(EntityList<MaterialInspBill> bills)
        {
            // The new inspection state comes from the production usage plan. A bill with no plan,
            // or with a plan type that matches none of the branches, keeps its state and is still
            // saved.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                foreach (var bill in bills)
                {
                    // A ReInspect plan moves the bill to WaitReInspection whatever its inspection
                    // category.
                    if (bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.ReInspect)
                    {
                        bill.InspectionState = InspectionState.WaitReInspection;
                    }
                    else if (bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.DirectUse && bill.InspectionCategory == InspectionCategory.Inbound)
                    {
                        // Inbound direct use completes the bill and moves the labelled material to
                        // the transfer warehouse. A missing transfer warehouse throws after the
                        // state was set in memory and before any transfer is created.
                        bill.InspectionState = InspectionState.Inspectioned;
                        if (!bill.AlloteWarehouseId.HasValue)
                        {
                            throw new ValidationException("调拨仓库不能为空！".L10N());
                        }
                        // This reads the ItemLabel and ProductionNote navigation properties, so
                        // both must be present on the bill.
                        AppRuntime.Service.Resolve<InventoryAllocateController>().CreatetFinInAllocate4Inspection(bill.ItemLabel.Label, bill.AlloteWarehouseId.Value, bill.ProductionNote.ProcessId, bill.No, bill.ProductionNote.No);
                    }
                    else if (bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.DirectUse && bill.InspectionCategory == InspectionCategory.Outbound)
                    {
                        // Outbound direct use completes the bill and sends a frozen-inventory
                        // request for the on-hand row referenced by the bill.
                        bill.InspectionState = InspectionState.Inspectioned;
                        if (bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.DirectUse)
                        {
                            // TransferLineNo holds the on-hand row id as text. A null or
                            // non-numeric value makes double.Parse throw before the lookup.
                            LotLpnOnhand lotLpnOnhand = RF.GetById<LotLpnOnhand>(double.Parse(bill.TransferLineNo), new EagerLoadOptions().LoadWithViewProperty());
                            if (lotLpnOnhand == null)
                            {
                                throw new ValidationException("找不到库存ID[{0}]！".L10nFormat(bill.TransferLineNo));
                            }
                            // 获取冻结、解冻的事务原因
                            Reason reason = AppRuntime.Service.Resolve<ReasonController>().GetReasons(ReasonType.Inspection).FirstOrDefault();
                            if (reason == null)
                            {
                                throw new ValidationException("未找到冻结、解冻的事务原因!".L10N());
                            }
                            
                            // The request takes the warehouse, location and LPN from the on-hand
                            // row and the quantity from the bill. A null bill Qty makes Qty.Value
                            // throw. The serial number list is empty, and the returned value is
                            // not used.
                            SubmitInvFrozneData submitInvFrozneData = new SubmitInvFrozneData();
                            submitInvFrozneData.WarehouseId = lotLpnOnhand.WarehouseId;
                            submitInvFrozneData.LotLpnOnhandId = lotLpnOnhand.Id;
                            submitInvFrozneData.Qty = bill.Qty.Value;
                            submitInvFrozneData.LocCode = lotLpnOnhand.StorageLocationCode;
                            submitInvFrozneData.Lpn = lotLpnOnhand.Lpn;
                            submitInvFrozneData.ReasonId = reason.Id;
                            submitInvFrozneData.OrderType = 190;
                            submitInvFrozneData.Sns = new List<string>();
                            double i = AppRuntime.Service.Resolve<InvFrozenController>().SubmitFrozen(submitInvFrozneData);
                        }
                    }
                    // Each bill is saved inside the loop, so an exception on a later bill still
                    // happens before Complete.
                    RepositoryFactory.Save(bill);
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// 提交
        /// </summary>
        public virtual void SubmitMaterialInspBills(List<MaterialInspBill> bills, SubmitSource submitSource)
        {
            // One database timestamp is shared by every bill's SubmitDate. This scope is opened on
            // the QMS connection name, while the save methods use the PQC one.
            var now = RepositoryFactory.Find<MaterialInspBill>().GetDbTime();
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName))
            {
                foreach (var bill in bills)
                {
                    // Inside each category, the else-if order decides the outcome: the first
                    // matching branch wins. Because Accepted is tested first, an accepted bill in
                    // any state is handled by the first branch.
                    if (bill.InspectionCategory == InspectionCategory.Inbound)
                    {
                        // This flag marks bills that reached Inspectioned in this call and
                        // therefore need the allocation transfer further down.
                        var hasInspectioned = false;
                        if (bill.InspectionResult == InspectionResult.Accepted)
                        {
                            bill.InspectionState = InspectionState.Inspectioned;
                            hasInspectioned = true;
                            //直接反写到加工批信息
                            DB.Update<ItemLabel>()
                                .Set(p => p.InspectionResult, bill.InspectionResult)
                                .Where(p => p.Label == bill.ItemLabel.Label)
                                .Execute();
                            DB.Update<PackingLabelEx>()
                                .Set(p => p.InspectionResult, bill.InspectionResult)
                                .Where(p => p.No == bill.ItemLabel.Label)
                                .Execute();
                        }
                        else if (bill.InspectionResult == InspectionResult.Rejected && (bill.InspectionState == InspectionState.WaitInspection || bill.InspectionState == InspectionState.Inspecting) && bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.DirectUse)
                        {
                            // 若【检验结果】是[不合格]，且【检验状态】是[检验中，待检]，且【生产用料方案】是[直接使用]，则【检验状态】更新为[已检]
                            bill.InspectionState = InspectionState.Inspectioned;
                            // Unlike the accepted branch, the rejected branches also write the
                            // plan type into HandleScheme on both label tables.
                            hasInspectioned = true;
                            //直接反写到加工批信息
                            DB.Update<ItemLabel>()
                            .Set(p => p.InspectionResult, bill.InspectionResult)
                            .Set(p => p.HandleScheme, bill.ProductionUsagePlan?.PlanSolutionType)
                            .Where(p => p.Label == bill.ItemLabel.Label)
                            .Execute();
                            // The packing label gets the same result and HandleScheme as the item
                            // label above.
                            DB.Update<PackingLabelEx>()
                            .Set(p => p.InspectionResult, bill.InspectionResult)
                            .Set(p => p.HandleScheme, bill.ProductionUsagePlan?.PlanSolutionType)
                            .Where(p => p.No == bill.ItemLabel.Label)
                            .Execute();
                        }
                        else if (bill.InspectionResult == InspectionResult.Rejected && (bill.InspectionState == InspectionState.WaitInspection || bill.InspectionState == InspectionState.Inspecting) && bill.ProductionUsagePlan?.PlanSolutionType == null)
                        {
                            // 若【检验结果】是[不合格]，且【检验状态】是[检验中，待检]，且【生产用料方案】为空，则【检验状态】更新为[待会审]
                            bill.InspectionState = InspectionState.PendingReview;
                        }
                        else if (bill.InspectionState == InspectionState.PendingReview && bill.InspectionResult == InspectionResult.Rejected && (bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.ReInspect || bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.DirectUse))
                        {
                            // 若【检验结果】是[不合格]，且【检验状态】是[待会审]，且【生产用料方案】是[复检]，则【检验状态】更新为[待复检]
                            // 若【检验结果】是[不合格]，且【检验状态】是[待会审]，且【生产用料方案】是[直接使用]，则【检验状态】更新为[已检]
                            bill.InspectionState = InspectionState.WaitReInspection;
                            // The state is first set to WaitReInspection and overwritten only for
                            // DirectUse. Example: PendingReview, Rejected and ReInspect give
                            // WaitReInspection, with labels updated to HandleScheme ReInspect and
                            // no transfer. With DirectUse instead, the bill becomes Inspectioned
                            // and a transfer is created.
                            if (bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.DirectUse)
                            {
                                bill.InspectionState = InspectionState.Inspectioned;
                                hasInspectioned = true;
                            }
                            //直接反写到加工批信息
                            DB.Update<ItemLabel>()
                            .Set(p => p.InspectionResult, bill.InspectionResult)
                            .Set(p => p.HandleScheme, bill.ProductionUsagePlan?.PlanSolutionType)
                            .Where(p => p.Label == bill.ItemLabel.Label)
                            .Execute();
                            DB.Update<PackingLabelEx>()
                            .Set(p => p.InspectionResult, bill.InspectionResult)
                            .Set(p => p.HandleScheme, bill.ProductionUsagePlan?.PlanSolutionType)
                            .Where(p => p.No == bill.ItemLabel.Label)
                            .Execute();
                        }
                        else if (bill.InspectionState == InspectionState.WaitReInspection)
                        {
                            //若【检验状态】是[待复检]），则【检验状态】更新为[已检]
                            bill.InspectionState = InspectionState.Inspectioned;
                            // This branch is reached only when the result is not Accepted, since
                            // Accepted is caught first. So it writes the bill's current result,
                            // for example Rejected, to the labels and still completes the bill
                            // with a transfer.
                            hasInspectioned = true;
                            //直接反写到加工批信息
                            DB.Update<ItemLabel>()
                            .Set(p => p.InspectionResult, bill.InspectionResult)
                            .Where(p => p.Label == bill.ItemLabel.Label)
                            .Execute();
                            DB.Update<PackingLabelEx>()
                            .Set(p => p.InspectionResult, bill.InspectionResult)
                            .Where(p => p.No == bill.ItemLabel.Label)
                            .Execute();
                        }
                        else
                        {
                            // Fallback. Example: Rejected, WaitInspection and a ReInspect plan
                            // match none of the branches above and move to WaitReInspection here,
                            // but only when submitted from the report. Submitted from the list,
                            // the same bill keeps its state.
                            if (submitSource == SubmitSource.WritingReport && bill.InspectionResult == InspectionResult.Rejected && bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.ReInspect)
                            {
                                //若【来源】是[检验]，且【检验结果】是[不合格]，且【生产通知单】对应【生产用料方案】是[复检] ，则【检验状态】更新为[待复检]
                                bill.InspectionState = InspectionState.WaitReInspection;
                            }
                        }
                        // Every completed inbound bill needs a transfer warehouse. The check runs
                        // after the label updates but inside the transaction.
                        if (hasInspectioned)
                        {
                            if (!bill.AlloteWarehouseId.HasValue)
                            {
                                throw new ValidationException("调拨仓库不能为空！".L10N());
                            }
                            // A fixed warehouse code is looked up. If the bill's transfer
                            // warehouse is that warehouse and ProcessCodeView is "SM" or "ML", no
                            // transfer is created, although the bill stays Inspectioned.
                            var warehouse = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseByCode("M101");
                            if (warehouse != null && warehouse.Id == Convert.ToDouble(bill.AlloteWarehouseId) && (bill.ProcessCodeView == "SM" || bill.ProcessCodeView == "ML"))
                            {
                                hasInspectioned = false;
                            }
                            if (hasInspectioned)
                            {
                                // Creates the allocation transfer from the item label into the
                                // transfer warehouse, passing the production note's process and
                                // both bill numbers.
                                AppRuntime.Service.Resolve<InventoryAllocateController>().CreatetFinInAllocate4Inspection(bill.ItemLabel.Label, bill.AlloteWarehouseId.Value, bill.ProductionNote.ProcessId, bill.No, bill.ProductionNote.No);
                            }
                        }
                    }
                    else if (bill.InspectionCategory == InspectionCategory.Outbound)
                    {
                        // For outbound bills this value decides the inventory call below. Only
                        // Accepted triggers it, and null means no call.
                        InspectionResult? unFrozenResult = null;
                        if (bill.InspectionResult == InspectionResult.Accepted)
                        {
                            bill.InspectionState = InspectionState.Inspectioned;
                            unFrozenResult = InspectionResult.Accepted;
                        }
                        else if (bill.InspectionResult == InspectionResult.Rejected && (bill.InspectionState == InspectionState.WaitInspection || bill.InspectionState == InspectionState.Inspecting) && bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.DirectUse)
                        {
                            // 若【检验结果】是[不合格]，且【检验状态】是[检验中，待检]，且【生产用料方案】是[直接使用]，则【检验状态】更新为[已检]
                            bill.InspectionState = InspectionState.Inspectioned;
                            // Rejected material used directly counts as accepted here, so its
                            // inventory is released like a passed bill.
                            unFrozenResult = InspectionResult.Accepted;
                        }
                        else if (bill.InspectionResult == InspectionResult.Rejected && (bill.InspectionState == InspectionState.WaitInspection || bill.InspectionState == InspectionState.Inspecting) && bill.ProductionUsagePlan?.PlanSolutionType == null)
                        {
                            // 若【检验结果】是[不合格]，且【检验状态】是[检验中，待检]，且【生产用料方案】为空，则【检验状态】更新为[待会审]
                            bill.InspectionState = InspectionState.PendingReview;
                        }
                        else if (bill.InspectionState == InspectionState.PendingReview && bill.InspectionResult == InspectionResult.Rejected && (bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.ReInspect || bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.DirectUse))
                        {
                            // 若【检验结果】是[不合格]，且【检验状态】是[待会审]，且【生产用料方案】是[复检]，则【检验状态】更新为[待复检]
                            // 若【检验结果】是[不合格]，且【检验状态】是[待会审]，且【生产用料方案】是[直接使用]，则【检验状态】更新为[已检]
                            bill.InspectionState = InspectionState.WaitReInspection;
                            if (bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.DirectUse)
                            {
                                bill.InspectionState = InspectionState.Inspectioned;
                                unFrozenResult = InspectionResult.Accepted;
                            }
                        }
                        else if (bill.InspectionState == InspectionState.WaitReInspection)
                        {
                            //若【检验状态】是[待复检]），则【检验状态】更新为[已检]
                            bill.InspectionState = InspectionState.Inspectioned;
                            // The bill's own result is copied. Accepted bills never reach this
                            // branch, so the value copied here is not Accepted and does not
                            // trigger the inventory call below.
                            unFrozenResult = bill.InspectionResult;
                        }
                        else
                        {
                            if (submitSource == SubmitSource.WritingReport && bill.InspectionResult == InspectionResult.Rejected && bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.ReInspect)
                            {
                                //若【来源】是[检验]，且【检验结果】是[不合格]，且【生产通知单】对应【生产用料方案】是[复检] ，则【检验状态】更新为[待复检]
                                bill.InspectionState = InspectionState.WaitReInspection;
                            }
                        }

                        // 检验通过时解冻库存
                        if (unFrozenResult == InspectionResult.Accepted)
                        {
                            // Same on-hand lookup as in SaveMaterialInspBills: TransferLineNo must
                            // parse as a number and match an existing row.
                            LotLpnOnhand lotLpnOnhand = RF.GetById<LotLpnOnhand>(double.Parse(bill.TransferLineNo), new EagerLoadOptions().LoadWithViewProperty());
                            if (lotLpnOnhand == null)
                            {
                                throw new ValidationException("找不到库存ID[{0}]！".L10nFormat(bill.TransferLineNo));
                            }
                            // 获取冻结、解冻的事务原因
                            Reason reason = AppRuntime.Service.Resolve<ReasonController>().GetReasons(ReasonType.Inspection).FirstOrDefault();
                            if (reason == null)
                            {
                                throw new ValidationException("未找到冻结、解冻的事务原因!".L10N());
                            }

                            // The request is built from the on-hand row's warehouse, location and
                            // LPN, with the bill quantity and the fixed order type. The returned
                            // value is not used.
                            SubmitInvFrozneData submitInvFrozneData = new SubmitInvFrozneData();
                            submitInvFrozneData.WarehouseId = lotLpnOnhand.WarehouseId;
                            submitInvFrozneData.LotLpnOnhandId = lotLpnOnhand.Id;
                            submitInvFrozneData.Qty = bill.Qty.Value;
                            submitInvFrozneData.LocCode = lotLpnOnhand.StorageLocationCode;
                            submitInvFrozneData.Lpn = lotLpnOnhand.Lpn;
                            submitInvFrozneData.ReasonId = reason.Id;
                            submitInvFrozneData.OrderType = 190;
                            submitInvFrozneData.Sns = new List<string>();
                            double i = AppRuntime.Service.Resolve<InvFrozenController>().SubmitFrozen(submitInvFrozneData);
                        }
                    }

                    // Submitter and date are set for every bill, including bills whose state did
                    // not change in any branch.
                    bill.SubmitById = AppRuntime.IdentityId;
                    bill.SubmitDate = now;
                    // The defect fields are recomputed on the in-memory bill before the save
                    // below, so they are persisted in the same write.
                    UpdateMaterialInspBillDefect(bill, submitSource);
                    // Each bill is saved separately. A later failure still happens before
                    // Complete.
                    RepositoryFactory.Save(bill);
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// 当检验或复检结果为合格时，清空掉缺陷描述、缺陷类别、缺陷描述，否者缺陷从明细上获取
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="submitSource"></param>
        public virtual void UpdateMaterialInspBillDefect(MaterialInspBill bill, SubmitSource submitSource)
        {
            // Only a report submission with InspectionResult Accepted, or a re-inspection
            // submission with ReInspectionResult Accepted, counts as a pass. List submissions
            // never set this value.
            InspectionResult? inspectionResult = null;
            if (submitSource == SubmitSource.WritingReport && bill.InspectionResult == InspectionResult.Accepted)
            {
                inspectionResult = InspectionResult.Accepted;
            }
            else if (submitSource == SubmitSource.ReInspect && bill.ReInspectionResult == InspectionResult.Accepted)
            {
                inspectionResult = InspectionResult.Accepted;
            }

            // 更新检验单缺陷描述、缺陷类别、缺陷描述
            if (inspectionResult != null && inspectionResult == InspectionResult.Accepted)
            {
                bill.DefectCodes = null;
                bill.JoinDefectCodes = null;
                bill.JoinDefectDesc = null;
                bill.DefectDescription = null;
                bill.JoinDefectCategoryDesc = null;
            }
            else
            {
                // A list submission that did not pass leaves the defect fields as they are, so in
                // practice list submissions never change defects.
                if (submitSource == SubmitSource.List)
                {
                    return;
                }
                List<string> defectCodeIds = new List<string>();
                List<string> defectInfos = new List<string>();
                if (submitSource == SubmitSource.WritingReport)
                {
                    // Detail DefectCodes hold comma-separated defect ids, which are merged and
                    // deduplicated across details. Example: details "3,5" and "5,8" give
                    // ["3","5","8"]. Descriptions are deduplicated as whole strings.
                    defectCodeIds = bill.DetailList.Where(p => p.DefectCodes.IsNotEmpty()).SelectMany(p => p.DefectCodes.Split(',')).Distinct().ToList();
                    defectInfos = bill.DetailList.Where(p => p.DefectDescription.IsNotEmpty()).Select(p => p.DefectDescription).Distinct().ToList();
                }
                else if (submitSource == SubmitSource.ReInspect)
                {
                    // Re-inspection submissions collect defects from the re-inspection details
                    // instead of the first-inspection details.
                    defectCodeIds = bill.ReDetailList.Where(p => p.DefectCodes.IsNotEmpty()).SelectMany(p => p.DefectCodes.Split(',')).Distinct().ToList();
                    defectInfos = bill.ReDetailList.Where(p => p.DefectDescription.IsNotEmpty()).Select(p => p.DefectDescription).Distinct().ToList();
                }
                DefectController defectController = AppRuntime.Service.Resolve<DefectController>();
                List<double> ids = defectCodeIds.ConvertAll(Convert.ToDouble);
                // The defects are sorted by Code. The joined codes, descriptions and category
                // descriptions therefore follow code order, not the order of the ids.
                List<Defect> defects = defectController.GetDefectsByIds(ids).OrderBy(p => p.Code).ToList();
                string joinDefectCodes = string.Join(",", defects.Select(p => p.Code).ToList().Distinct().ToList());
                string joinDefectDesc = null;
                string joinDefectCategoryDesc = null;
                List<string> descList = new List<string>();
                List<string> categoryDescList = new List<string>();
                // Descriptions and category descriptions keep their first occurrence in code
                // order. Empty values are skipped.
                foreach (Defect defect in defects)
                {
                    if (!defect.Description.IsNullOrEmpty() && !descList.Contains(defect.Description!))
                    {
                        descList.Add(defect.Description);
                    }
                    if (!defect.CategoryDescription.IsNullOrEmpty() && !categoryDescList.Contains(defect.CategoryDescription!))
                    {
                        categoryDescList.Add(defect.CategoryDescription);
                    }
                }
                // With no descriptions, the joined field stays null instead of becoming an empty
                // string.
                if (descList.Count > 0)
                {
                    joinDefectDesc = string.Join(",", descList);
                }
                if (categoryDescList.Count > 0)
                {
                    joinDefectCategoryDesc = string.Join(",", categoryDescList);
                }
                string defectDescription = null;
                if (defectInfos.Count > 0)
                {
                    defectDescription = string.Join(",", defectInfos);
                }

                // DefectCodes keeps the ids in the order they were collected, while
                // JoinDefectCodes holds the sorted codes. With no ids at all, DefectCodes becomes
                // an empty string and the joined fields become null.
                bill.DefectCodes = string.Join(",", defectCodeIds.Distinct());
                bill.JoinDefectCodes = joinDefectCodes;
                bill.JoinDefectDesc = joinDefectDesc;
                bill.DefectDescription = defectDescription;
                bill.JoinDefectCategoryDesc = joinDefectCategoryDesc;
            }
        }

        /// <summary>
        /// 根据Id获取生产原料检验单
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual MaterialInspBill GetMaterialInspBillById(double id)
        {
            // Returns null when no bill matches. View properties are loaded, but detail lists are
            // not.
            MaterialInspBill bill = this.Query<MaterialInspBill>().Where(p => p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return bill;
        }

        /// <summary>
        /// 报检信息反写
        /// </summary>
        public virtual void OpenWritingMaterialInspBill(MaterialInspBill bill)
        {
            // Sets the flag on the passed object and on the database row, so the caller's copy
            // matches without a reload. Only this column is written.
            bill.IsWritingReport = YesNo.Yes;
            DB.Update<MaterialInspBill>()
                .Set(p => p.IsWritingReport, YesNo.Yes)
                .Where(p => p.Id == bill.Id)
                .Execute();
        }

        /// <summary>
        /// 加载生产原料检验单
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        public virtual MaterialInspBill GetOrCreateMaterialInspBill(double billId)
        {
            // Both the first-inspection and the re-inspection detail lists are loaded eagerly,
            // together with the view properties.
            EagerLoadOptions options = new EagerLoadOptions();
            options.LoadWith(MaterialInspBill.DetailListProperty);
            options.LoadWith(MaterialInspBill.ReDetailListProperty);
            options.LoadWithViewProperty();

            var bill = this.Query<MaterialInspBill>().Where(p => p.Id == billId).FirstOrDefault(options);
            if (bill == null) throw new ValidationException("没有找到Id为[{0}]的【生产原料检验】".L10nFormat(billId));

            // Loads only: no bill is created here. The item lookup only checks that the bill's
            // item exists and is not attached to the result.
            double itemId = bill.ItemId;
            Item item = RF.GetById<Item>(itemId, null);
            if (item == null) throw new ValidationException("没有找到Id为[{0}]的物料".L10nFormat(itemId));
            return bill;
        }

        /// <summary>
        /// 生成生产原料检验单头的单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetMaterialInspBillNo()
        {
            // Fails early when the number rule is not configured.
            MaterialInspBillNoConfigValue? config = ConfigService.GetConfig(new MaterialInspBillNoConfig(), typeof(MaterialInspBill));
            if (config == null || config.NumberRuleId == null) throw new ValidationException("未找到生产原料检验单号生成规则,请检查生产原料检验的配置项".L10N());
            // Requests one segment from the configured rule and returns the first. If the
            // generator returns nothing, the bill number is null.
            string no = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.NumberRule.Id, 1).FirstOrDefault();
            return no;
        }

        /// <summary>
        /// 按照产品获取检验项目明细
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        public virtual MaterialInspBill GetMaterialInspBillDetails(MaterialInspBill bill)
        {
            // The row's UpdateDate is written before the read, so the row is written inside this
            // transaction before its standards and details are rebuilt. ScrapMaterialInspBills
            // uses the same pattern and its comment names it as locking the bill. The value is
            // application time.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                DB.Update<MaterialInspBill>().Where(p => p.Id == bill.Id).Set(p => p.UpdateDate, DateTime.Now).Execute();
                // The bill is re-read from the database. The caller's object contributes only Id,
                // Process and ProcessId.
                MaterialInspBill materialInspBill = GetById<MaterialInspBill>(bill.Id);
                // if 手工修改工序重新获取检验标准
                if (materialInspBill.ItemStandardId != null || materialInspBill.CategoryStandardId != null || materialInspBill.ModelStandardId != null)
                {
                    // Numeric items that have no recorded values get their defect count and result
                    // reset. For bills not in WaitInspection, the method then returns without
                    // saving, so these resets show only on the returned object.
                    ClearValue(materialInspBill);
                    if (materialInspBill.InspectionState != InspectionState.WaitInspection) // 待检可修改其他状态不能修改检验标准
                    {
                        return materialInspBill;
                    }
                }

                // Standards are resolved again from the item and inspection type. This throws when
                // neither an item standard nor a model standard exists.
                SetInitStandardVer(materialInspBill);
                // The caller's Process is set on the reloaded bill; the caller's ProcessId drives
                // the filtering in BuildDetails.
                materialInspBill.Process = bill.Process;
                List<MaterialInspBillDetail> details = BuildDetails(materialInspBill, bill.ProcessId);
                // The existing detail list is replaced wholesale by the rebuilt lines.
                materialInspBill.DetailList.Clear();
                materialInspBill.DetailList.AddRange(details);
                // With a count of 1, each numeric item gets one blank value row.
                DealDtlsAndBuildValList(materialInspBill, 1);
                RepositoryFactory.Save(materialInspBill);
                scope.Complete();
                return materialInspBill;
            }
        }

        /// <summary>
        /// IsEnable mirrors IsSuitable for every detail. Text items get no value rows; numeric
        /// items get qty blank value rows each.
        /// </summary>
        private void DealDtlsAndBuildValList(MaterialInspBill bill, int qty)
        {
            foreach (MaterialInspBillDetail billDetail in bill.BillDetails)
            {
                if (billDetail.IsSuitable) billDetail.IsEnable = true;
                if (!billDetail.IsSuitable) billDetail.IsEnable = false;

                if (billDetail.CheckTag == CheckTag.Text) continue;

                // 测量的检验项目初始化训条
                billDetail.ValueList.AddRange(BuildPqcValues(qty));
            }
        }

        /// <summary>
        /// 批次生成num检验项目明细训条
        /// </summary>
        public virtual EntityList<MaterialInspVal> BuildPqcValues(int num)
        {
            // A num of zero or less returns an empty list.
            EntityList<MaterialInspVal> list = new EntityList<MaterialInspVal>();
            for (int i = 0; i < num; i++)
            {
                list.Add(new MaterialInspVal());
            }
            return list;
        }

        /// <summary>
        /// 批次生成行
        /// </summary>
        public virtual List<MaterialInspBillDetail> BuildDetails(MaterialInspBill bill, double processId)
        {
            // Both flags are passed as false into GetStandardDetails.
            bool careVol = false;
            bool hasStandard = false;
            List<double> processIdList = new List<double> { processId };
            var itemDetails = GetStandardDetails(bill, careVol, hasStandard);
            // This throws only when the Item is loaded. With no Item, an empty list passes on to
            // CheckDetail, which chooses its message from other fields.
            if (bill.Item != null && itemDetails.Count < 1)
            {
                throw new ValidationException("{0}单据{1}产品未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name));
            }
            // The list holds just the given process, so CreateDetail keeps only standard lines for
            // that process.
            var detailList = CreateDetail(itemDetails, processIdList, bill); // 过滤出符合当前投料工序的检验项目 这不包含训条

            CheckDetail(detailList, processId, bill);
            foreach (var item in detailList)
            {
                // IsEnable mirrors IsSuitable here as well, before the value rows are built.
                if (item.IsSuitable) item.IsEnable = true;
                if (!item.IsSuitable) item.IsEnable = false;
            }
            return detailList;
        }

        /// <summary>
        /// 校验是否找到检验项目
        /// </summary>
        /// <param name="detailList"></param>
        /// <param name="processId"></param>
        /// <param name="bill"></param>
        /// <exception cref="ValidationException"></exception>
        public virtual void CheckDetail(List<MaterialInspBillDetail> detailList, double processId, MaterialInspBill bill)
        {
            // processName is null when the process id has no row.
            Process currentProcess = RF.GetById<Process>(processId, null);
            string processName = currentProcess?.Name;
            // With no lines, the checks run in order and the first that applies throws. If the
            // bill has no Process, no process name and no Item, none applies and the method
            // returns normally.
            if (detailList.Count < 1)
            {
                if (bill.Process != null)
                {
                    throw new ValidationException("{0}单据 {1}产品 工序:{2} 均未找到检验项目，至少要维护一个工序的检验项目，请检查".L10nFormat(bill.No, bill.Item.Name, processName));
                }
                if (!processName.IsNullOrWhiteSpace()) throw new ValidationException("{0}单据 {1}产品 工序:{2} 均未找到检验项目，至少要维护一个工序的检验项目，请检查".L10nFormat(bill.No, bill.Item.Name, processName));
                if (bill.Item != null && bill.InspectionMode != null) throw new ValidationException("{0}单据 {1}产品 {2}检验方式未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name, bill.InspectionMode.Name));
                if (bill.Item != null) throw new ValidationException("{0}单据 {1}产品未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name));
            }
            else if (detailList.Count > 0 && (processName.IsNullOrEmpty() || processName.IsNullOrWhiteSpace()))
            {
                // Lines exist but no process name was resolved, so the lines are checked against
                // the processes of the bill's work orders. WorkOrderNo is read as comma-separated
                // numeric ids, for example "12,15" gives [12, 15]; a non-numeric part throws.
                List<double> workOrderIds = new List<double>();
                foreach (string workOrderId in bill.WorkOrderNo.Split(',')) workOrderIds.Add(Convert.ToDouble(workOrderId));
                List<double> processIds = AppRuntime.Service.Resolve<IPatrolInspBillEvent>().GetProcessList(workOrderIds);
                if (processIds.Count > 0)
                {
                    EntityList<Process> processes = AppRuntime.Service.Resolve<ProcessController>().GetProcessByIds(processIds);
                    if (processes.Count > 0)
                    {
                        StringBuilder processNameBuilder = new StringBuilder();
                        foreach (Process process in processes) processNameBuilder.Append(process.Name + ",");
                        // Names are joined with a trailing comma that is then trimmed: "A,B,"
                        // becomes "A,B".
                        string processNames = string.IsNullOrEmpty(processNameBuilder.ToString()) ? "" : processNameBuilder.ToString().Trim(',');
                        // Throws only when no line's ProcessId is among the work orders'
                        // processes. If no processes are found, nothing is checked.
                        bool notFound = detailList.All(p => !processIds.Contains(p.ProcessId.Value));
                        if (notFound) throw new ValidationException("{0}单据 {1}产品 工单:{2} 工序:{3} 均未找到检验项目，至少要维护一个工序的检验项目，请检查".L10N().FormatArgs(bill.No, bill.ItemName, bill.WorkOrderNo, processNames));
                    }
                }
            }
        }

        /// <summary>
        /// 生成批次的检验单行等制检验项目等
        /// </summary>
        public virtual List<MaterialInspBillDetail> CreateDetail(IList<InspectionStandardDetailBase> itemDetails, List<double> processIdList, MaterialInspBill bill)
        {
            // An empty process list disables filtering. Example: with [7], a line for process 7 is
            // kept, while lines for process 9 or with no process are skipped.
            var parrelItems = processIdList.Count < 1;
            var detailList = new List<MaterialInspBillDetail>();
            foreach (InspectionStandardDetailBase item in itemDetails)
            {
                // 初始化时检验项目对象中待检项目时被补充的工序Id
                double processId = -1;
                decimal? standardVal = 0m;
                // The exact runtime type is compared, so a subclass of these types gets the
                // default values as well.
                if (item.GetType() == typeof(ItemInspectionStandardDetail))
                {
                    var materialItem = item as ItemInspectionStandardDetail;
                    if (materialItem!.ProcessId == null)
                    {
                        continue;
                    }
                    processId = materialItem.ProcessId!.Value;
                    if (!(parrelItems || processIdList.Contains(materialItem.ProcessId!.Value)))
                    {
                        continue;
                    }
                    standardVal = materialItem.StandardVal;
                }

                // Category lines supply only a process. Their standard value stays at 0.
                if (item.GetType() == typeof(CategoryInspectionDetail))
                {
                    var careVolItem = item as CategoryInspectionDetail;
                    if (careVolItem!.ProcessId == null)
                    {
                        continue;
                    }
                    processId = careVolItem.ProcessId!.Value;
                    if (!(parrelItems || processIdList.Contains(careVolItem.ProcessId!.Value)))
                    {
                        continue;
                    }
                }

                if (item.GetType() == typeof(ModelInspectionStandardDetail))
                {
                    var leafItem = item as ModelInspectionStandardDetail;
                    if (leafItem!.ProcessId == null)
                    {
                        continue;
                    }
                    processId = leafItem.ProcessId!.Value;
                    if (!(parrelItems || processIdList.Contains(leafItem.ProcessId!.Value)))
                    {
                        continue;
                    }
                    standardVal = leafItem.StandardVal;
                }

                // The detail is built first; its ProcessId is then overwritten with the value
                // chosen above.
                MaterialInspBillDetail detail = GeneralMaterialInspBillDetail(bill, item, standardVal);
                detail.ProcessId = processId;
                detailList.Add(detail);
            }
            return detailList;
        }

        /// <summary>
        /// 生产行
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="item"></param>
        /// <param name="standardVal">检验标准标准值</param>
        /// <returns></returns>
        public virtual MaterialInspBillDetail GeneralMaterialInspBillDetail(MaterialInspBill bill, InspectionStandardDetailBase item, decimal? standardVal)
        {
            // Re is set this far above Ac in the report sampling case.
            int qty = 1; //数量勾选后训条数量
            // The new detail is created through the repository of the bill's detail type, attached
            // to the bill, and given an id at once.
            var detail = RepositoryFactory.Find(bill.BillDetails.EntityType).New() as MaterialInspBillDetail;
            detail!.SetParentEntity(bill);
            detail.GenerateId();
            detail.StandardVal = standardVal;

            detail.InspectItemClasses = item.Category;
            detail.InspectItemName = item.Name;
            detail.TestTool = item.TestTool;
            detail.CheckTag = item.CheckTag;

            detail.InspectionBasis = item.InspectionBasis;
            detail.DefectGrade = item.DefectGrade;
            detail.TechnicalRequirements = item.TechnicalRequirements;
            detail.IsSuitable = item.IsSuitable;
            detail.LimitLowCompare = item.LimitLowCompare;
            detail.LimitMaxCompare = item.LimitMaxCompare;
            detail.LimitLow = item.LimitLow;
            detail.LimitMax = item.LimitMax;
            detail.Unit = item.Unit;
            detail.StandardInspectItemId = item.Id;

            detail.SamplingStepId = item.SamplingStepId;
            // For report sampling, the accept and reject numbers come from the bill quantity.
            // Without a reject scale and with Qty 50: Ac 50, Re 51. With scale 10 and Qty 45: Re =
            // ceil(10 × 0.01 × 45) = ceil(4.5) = 5, so Ac is 4.
            if (item.SamplingStep.SamplingMethod == SamplingMethod.Report)
            {
                if (item.SamplingStep.RefuseInspFailScale == null)
                {
                    detail.Ac = bill.Qty;
                    detail.Re = detail.Ac + qty;
                }
                else
                {
                    // A null bill Qty counts as 0 here, giving Re 0 and Ac -1.
                    detail.Re = Math.Ceiling(item.SamplingStep.RefuseInspFailScale.Value * 0.01m * bill.Qty.GetValueOrDefault());
                    detail.Ac = detail.Re - qty;
                }
            }
            else
            {
                // Other sampling methods copy Ac and Re from the sampling step as they are.
                detail.Ac = item.SamplingStep.Ac;
                detail.Re = item.SamplingStep.Re;
            }
            // Every generated detail starts with averaging off and value checking on.
            detail.IsAvgResult = false;
            detail.IsCheckValue = true;
            return detail;
        }

        /// <summary>
        /// 获取卷烟检验标准
        /// </summary>
        public virtual void SetInitStandardVer(MaterialInspBill bill, double? customerId = default)
        {
            // The highest item standard version is taken for the item, inspection type and
            // customer, and the model standard for type and customer. The category standard id is
            // not set here.
            StandardsController standardsController = AppRuntime.Service.Resolve<StandardsController>();
            ItemInspectionStandard itemInspectionStandard = standardsController.GetHighestVersionDoc(bill.ItemId, bill.InspectionType, customerId);
            ModelInspectionStandard modelInspectionStandard = standardsController.GetModelVersionDoc(bill.InspectionType, customerId);

            bill.ItemStandardId = itemInspectionStandard?.Id;
            bill.ProductStandardVer = itemInspectionStandard?.Version;
            bill.ModelStandardId = modelInspectionStandard?.Id;
            bill.ModelStandardVer = modelInspectionStandard?.Version;
            // Either standard alone is enough; only a bill with neither throws.
            if (bill.ItemStandardId == null && bill.ModelStandardId == null) throw new ValidationException("单据：{0}，未维护{1}标准".L10nFormat(bill.No, bill.InspectionType.EnumToLabel()));
        }

        /// <summary>
        /// 值清空
        /// </summary>
        /// <param name="bill"></param>
        private void ClearValue(MaterialInspBill bill)
        {
            // Only numeric items with no recorded value are reset. All on an empty ValueList is
            // true, so a numeric item with no value rows is reset too.
            foreach (MaterialInspBillDetail item in bill.DetailList)
            {
                // 尚未检验时重置缺陷数和检验结果
                if (item.ValueList.All(p => p.CheckValue == null) && item.CheckTag == CheckTag.Numberic)
                {
                    item.DefectQty = null;
                    item.InspectionResult = null;
                }
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        public virtual MaterialInspBill SaveBill(MaterialInspBill bill, bool isReInspect)
        {
            // The detail list matching the mode must be non-empty before anything is written.
            if (!isReInspect && bill.DetailList.Count < 1) throw new ValidationException("未找到产品：{0} 对应的检验项目".L10nFormat(bill.Item.Name));
            if (isReInspect && bill.ReDetailList.Count < 1) throw new ValidationException("未找到产品：{0} 对应的检验项目".L10nFormat(bill.Item.Name));

            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                // The UpdateDate of the PatrolInspBill row that has this bill's Id is touched at
                // the start of the transaction.
                DB.Update<PatrolInspBill>().Where(p => p.Id == bill.Id).Set(p => p.UpdateDate, DateTime.Now).Execute();
                // A new bill with its Item loaded is saved as it is. Any other bill first has its
                // check values synced into value rows, then is marked Modified so that existing
                // details and the header are written.
                if (!(bill.PersistenceStatus == PersistenceStatus.New && bill.Item != null)) // 拷贝数据来的检验单整体走下面的逻辑
                {
                    bill = ComputeValueIndex(bill, isReInspect);
                    foreach (var detail in bill.DetailList)
                    {
                        if (detail.PersistenceStatus != PersistenceStatus.New)
                            detail.PersistenceStatus = PersistenceStatus.Modified;
                    }
                    if (bill.PersistenceStatus != PersistenceStatus.New)
                        bill.PersistenceStatus = PersistenceStatus.Modified;
                }
                RepositoryFactory.Save(bill);

                // The result is read back after the save. A single enabled Rejected detail forces
                // Rejected; otherwise the bill keeps its current result and is not forced to
                // Accepted.
                InspectionResult? inspectionResult = bill.InspectionResult;

                if (!isReInspect)
                {
                    // The query runs after the save, so it sees the persisted IsEnable flags and
                    // results.
                    EntityList<MaterialInspBillDetail> billDetails = this.Query<MaterialInspBillDetail>().Where(p => p.MaterialInspBillId == bill.Id && p.IsEnable).ToList();
                    if (billDetails.Count > 0 && billDetails.Any(p => p.InspectionResult == InspectionResult.Rejected))
                    {
                        inspectionResult = InspectionResult.Rejected;
                    }
                    bill.InspectionResult = inspectionResult;
                    RepositoryFactory.Save(bill);
                }
                else if (isReInspect) // 复检检验项目明细检验结果不合格时
                {
                    // Enabled re-inspection details are aggregated the same way, and the outcome
                    // is written to the bill's InspectionResult before a second save.
                    EntityList<MaterialReInspectDetail> entityList = this.Query<MaterialReInspectDetail>().Where(p => p.MaterialInspBillId == bill.Id && p.IsEnable).ToList();
                    if (entityList.Count > 0 && entityList.Any(p => p.InspectionResult == InspectionResult.Rejected))
                    {
                        inspectionResult = InspectionResult.Rejected;
                    }
                    bill.InspectionResult = inspectionResult;
                    RepositoryFactory.Save(bill);
                }
                scope.Complete();
            }
            return bill;
        }

        /// <summary>
        /// Applies the production usage plan to a single bill, with the same state and inventory
        /// rules as SaveMaterialInspBills, touching the PatrolInspBill row with the same Id first.
        /// </summary>
        public virtual MaterialInspBill SaveBillProcessMode(MaterialInspBill bill)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                DB.Update<PatrolInspBill>().Where(p => p.Id == bill.Id).Set(p => p.UpdateDate, DateTime.Now).Execute();
                if (bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.ReInspect)
                {
                    bill.InspectionState = InspectionState.WaitReInspection;
                }
                else if (bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.DirectUse && bill.InspectionCategory == InspectionCategory.Inbound)
                {
                    bill.InspectionState = InspectionState.Inspectioned;
                    // A missing transfer warehouse throws inside the transaction, after the state
                    // change and before any transfer.
                    if (!bill.AlloteWarehouseId.HasValue)
                    {
                        throw new ValidationException("调拨仓库不能为空！".L10N());
                    }
                    AppRuntime.Service.Resolve<InventoryAllocateController>().CreatetFinInAllocate4Inspection(bill.ItemLabel.Label, bill.AlloteWarehouseId.Value, bill.ProductionNote.ProcessId, bill.No, bill.ProductionNote.No);
                }
                else if (bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.DirectUse && bill.InspectionCategory == InspectionCategory.Outbound)
                {
                    bill.InspectionState = InspectionState.Inspectioned;
                    if (bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.DirectUse)
                    {
                        // The on-hand row id is parsed from TransferLineNo, so non-numeric text
                        // throws.
                        LotLpnOnhand lotLpnOnhand = RF.GetById<LotLpnOnhand>(double.Parse(bill.TransferLineNo), new EagerLoadOptions().LoadWithViewProperty());
                        if (lotLpnOnhand == null)
                        {
                            throw new ValidationException("找不到库存ID[{0}]！".L10nFormat(bill.TransferLineNo));
                        }
                        // 获取冻结、解冻的事务原因
                        Reason reason = AppRuntime.Service.Resolve<ReasonController>().GetReasons(ReasonType.Inspection).FirstOrDefault();
                        if (reason == null)
                        {
                            throw new ValidationException("未找到冻结、解冻的事务原因!".L10N());
                        }
                        // The request is built from the on-hand row and the bill quantity, as in
                        // the other methods.
                        SubmitInvFrozneData submitInvFrozneData = new SubmitInvFrozneData();
                        submitInvFrozneData.WarehouseId = lotLpnOnhand.WarehouseId;
                        submitInvFrozneData.LotLpnOnhandId = lotLpnOnhand.Id;
                        submitInvFrozneData.Qty = bill.Qty.Value;
                        submitInvFrozneData.LocCode = lotLpnOnhand.StorageLocationCode;
                        submitInvFrozneData.Lpn = lotLpnOnhand.Lpn;
                        submitInvFrozneData.ReasonId = reason.Id;
                        submitInvFrozneData.OrderType = 190;
                        submitInvFrozneData.Sns = new List<string>();
                        double i = AppRuntime.Service.Resolve<InvFrozenController>().SubmitFrozen(submitInvFrozneData);
                    }
                }
                RepositoryFactory.Save(bill);
                scope.Complete();
            }
            return bill;
        }

        /// <summary>
        /// Syncs the check values in place and returns the same instance.
        /// </summary>
        public virtual MaterialInspBill ComputeValueIndex(MaterialInspBill entity, bool isReInspect)
        {
            ConvertCheckValues(entity, isReInspect);
            return entity;
        }
        /// <summary>
        /// CheckValues is free text, and full-width commas are turned into ASCII commas first.
        /// Example: "1.2，1.5,,2" becomes "1.2,1.5,,2", then [1.2, 1.5, 2] after empty parts are
        /// dropped. Convert.ToDecimal throws on non-numeric parts.
        /// </summary>
        private void ConvertCheckValues(MaterialInspBill entity, bool isReInspect)
        {
            if (!isReInspect)
            {
                MaterialInspBill thisBill = RF.GetById<MaterialInspBill>(entity.Id, new EagerLoadOptions().LoadWith(MaterialInspBill.DetailListProperty));
                if (thisBill == null) return;
                foreach (var billDetail in entity.DetailList)
                {
                    string checkValue = "";
                    if (billDetail.CheckValues.IsNotEmpty())
                    {
                        checkValue = billDetail.CheckValues.Replace('，', ',');
                        billDetail.CheckValues = checkValue;
                    }
                    var valueStrList = checkValue.Split(',').Where(x => x.IsNotEmpty());
                    var valueList = valueStrList.Select(Convert.ToDecimal).ToList();

                    // The stored value rows are sorted by Index. A detail with no stored rows is
                    // skipped, so new values are never added to it.
                    var oldDetail = thisBill.DetailList.FirstOrDefault(p => p.Id == billDetail.Id);
                    var oldValueList = (oldDetail?.ValueList ?? new EntityList<MaterialInspVal>()).OrderBy(p => p.Index).ToList().AsEntityList();
                    if (oldValueList == null || oldValueList.Count <= 0) continue;
                    // Existing rows and new values are aligned by position. Example: 3 stored rows
                    // and 2 new values update rows 0 and 1 and remove row 2. 2 stored rows with
                    // Index 1 and 2 and 4 new values update both and add rows with Index 3 and 4.
                    for (int i = Math.Max(valueList.Count, oldValueList.Count), j = 0; j < i; j++)
                    {
                        var existOld = oldValueList.Count > j;
                        var existNew = valueList.Count > j;
                        // 修改训条
                        if (existOld && existNew)
                        {
                            oldValueList[j].CheckValue = valueList[j];
                        }
                        // 删除训条
                        else if (existOld && !existNew)
                        {
                            oldValueList[j].PersistenceStatus = PersistenceStatus.Removed;
                        }
                        // 新增训条
                        else if (!existOld && existNew)
                        {
                            var val = new MaterialInspVal();
                            val.GenerateId();
                            val.MaterialInspBillDetailId = billDetail.Id;
                            val.CheckValue = valueList[j];
                            // Because empty lists were skipped above, j is never 0 here, so each
                            // new row takes the previous row's Index plus one, including rows just
                            // added.
                            val.Index = j == 0 ? 1 : oldValueList[j - 1].Index + 1;
                            oldValueList.Add(val);
                        }
                    }
                    // Updated, removed and new rows are saved in one call for each detail.
                    RepositoryFactory.Save(oldValueList);
                }
            }
            else if (isReInspect)
            {
                // Same alignment for re-inspection details, using the stored re-inspection value
                // list and its Index order.
                MaterialInspBill thisBill = RF.GetById<MaterialInspBill>(entity.Id, new EagerLoadOptions().LoadWith(MaterialInspBill.ReDetailListProperty));
                if (thisBill == null) return;
                foreach (var reBillDetail in entity.ReDetailList)
                {
                    string checkValue = "";
                    if (reBillDetail.CheckValues.IsNotEmpty())
                    {
                        checkValue = reBillDetail.CheckValues.Replace('，', ',');
                        reBillDetail.CheckValues = checkValue;
                    }
                    var valueStrList = checkValue.Split(',').Where(x => x.IsNotEmpty());
                    var valueList = valueStrList.Select(Convert.ToDecimal).ToList();

                    var oldReDetail = thisBill.ReDetailList.FirstOrDefault(p => p.Id == reBillDetail.Id);
                    var oldReValueList = (oldReDetail?.ReValueList ?? new EntityList<MaterialReInspVal>()).OrderBy(p => p.Index).ToList().AsEntityList();
                    if (oldReValueList == null || oldReValueList.Count <= 0) continue;
                    for (int i = Math.Max(valueList.Count, oldReValueList.Count), j = 0; j < i; j++)
                    {
                        var existOld = oldReValueList.Count > j;
                        var existNew = valueList.Count > j;
                        // 修改训条
                        if (existOld && existNew)
                        {
                            oldReValueList[j].CheckValue = valueList[j];
                        }
                        // 删除训条
                        else if (existOld && !existNew)
                        {
                            oldReValueList[j].PersistenceStatus = PersistenceStatus.Removed;
                        }
                        // 新增训条
                        else if (!existOld && existNew)
                        {
                            var val = new MaterialInspVal();
                            val.GenerateId();
                            val.MaterialInspBillDetailId = reBillDetail.Id;
                            val.CheckValue = valueList[j];
                            val.Index = j == 0 ? 1 : oldReValueList[j - 1].Index + 1;
                            oldReValueList.Add(val);
                        }
                    }
                    RepositoryFactory.Save(oldReValueList);
                }
            }
        }

        /// <summary>
        /// 作废
        /// </summary>
        /// <param name="billIds"></param>
        /// <exception cref="ValidationException"></exception>
        public virtual void ScrapMaterialInspBills(List<double> billIds)
        {

            // 锁单，发起事务
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName))
            {
                // The UpdateDate of every selected bill is written before the read, so the states
                // checked below are read after the rows were written in this transaction.
                billIds.SplitDataExecute(splitIds =>
                {
                    DB.Update<MaterialInspBill>().Where(p => splitIds.Contains(p.Id)).Set(p => p.UpdateDate, DateTime.Now).Execute();
                });
                EntityList<MaterialInspBill> bills = billIds.SplitContains<MaterialInspBill, double>(splitIds =>
                {
                    // Only the number and the inspection state are selected, which is all the
                    // check needs.
                    return this.Query<MaterialInspBill>().Where(p => splitIds.Contains(p.Id)).Select(p => new { NO = p.No, INSPECTION_STATE = p.InspectionState }).ToList();
                });
                // Any bill not in WaitInspection aborts the batch, and all offending numbers are
                // listed in one message. Nothing is scrapped.
                List<string> nos = bills.Where(p => p.InspectionState != InspectionState.WaitInspection).Select(p => p.No).ToList();
                if (nos.Count > 0)
                {
                    throw new ValidationException("单据[{0}]非[待检]状态，不能作废。".L10nFormat(string.Join(",", nos)));
                }
                // The final update uses database time, while the earlier touch used application
                // time.
                var now = RepositoryFactory.Find<MaterialInspBill>().GetDbTime();
                billIds.SplitDataExecute(splitIds =>
                {
                    DB.Update<MaterialInspBill>().Where(p => splitIds.Contains(p.Id))
                    .Set(p => p.InspectionState, InspectionState.Scrap).Set(p => p.UpdateDate, now).Execute();
                });

                scope.Complete();
            }
        }

        /// <summary>
        /// 修改调拨仓
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="alloteWarehouseId"></param>
        /// <exception cref="ValidationException"></exception>
        public virtual void ModifyMaterialInspBillWh(double billId, double alloteWarehouseId)
        {

            // The UpdateDate touch happens before the read, as in ScrapMaterialInspBills.
            using (var scope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName))
            {
                DB.Update<MaterialInspBill>().Where(p => billId == p.Id).Set(p => p.UpdateDate, DateTime.Now).Execute();
                MaterialInspBill? bill = this.Query<MaterialInspBill>().Where(p => billId == p.Id).Select(p => new { NO = p.No, INSPECTION_STATE = p.InspectionState }).FirstOrDefault();
                // Only bills still waiting for inspection may change their transfer warehouse.
                if (bill.InspectionState != InspectionState.WaitInspection) throw new ValidationException("单据[{0}]非[待检]状态，不能修改仓库。".L10nFormat(bill.No));
                // The same-warehouse check runs before the zero check. An id of 0 is treated as an
                // empty warehouse.
                if (bill.AlloteWarehouseId == alloteWarehouseId) throw new ValidationException("仓库没有发生变化，请确认。".L10N());
                if (alloteWarehouseId == 0) throw new ValidationException("调拨仓不能为空，请确认。".L10N());
                var now = RepositoryFactory.Find<MaterialInspBill>().GetDbTime();
                DB.Update<MaterialInspBill>().Where(p => billId == p.Id)
                    .Set(p => p.AlloteWarehouseId, alloteWarehouseId).Set(p => p.UpdateDate, now).Execute();
                scope.Complete();
            }
        }

        /// <summary>
        /// Creates a bill from a warehouse request. InspectionCategory 1 is outbound and 0 is
        /// inbound.
        /// </summary>
        public void CreateMaterialInspBill(MaterialInspModel inspModel)
        {
            if (inspModel.InspectionCategory == 1)
            {
                // An outbound request is refused while a bill with the same transfer number and
                // line is still open, meaning neither Inspectioned nor Scrap. Inbound requests are
                // not checked.
                var data = this.Query<CYVIVO.PQC.MaterialInspBills.MaterialInspBill>().Where(p => p.TransferNo == inspModel.TransferNo && p.TransferLineNo == inspModel.TransferLineNo && p.InspectionState != InspectionState.Inspectioned && p.InspectionState != InspectionState.Scrap).FirstOrDefault();
                if (data != null)
                {
                    throw new ValidationException("已经存在检验单据，不能重复执行".L10N());
                }
            }
            // The bill is saved inside a transaction scope opened with AutonomousTransactionScope
            // on the "WMS" connection name.
            using (var ts = DbAccesserFactory.AutonomousTransactionScope("WMS"))
            {
                var bill = new CYVIVO.PQC.MaterialInspBills.MaterialInspBill();
                bill.No = GetMaterialInspBillNo();
                Item item;

                // Without a production note, the process is chosen from the item's group code, and
                // an unlisted group throws. With a note, the process comes from the note's
                // SilkWOProdNote link.
                if (inspModel.ProductionNoteNo.IsNullOrEmpty())
                {
                    bill.ProductionNoteId = null;
                    bill.WorkOrderId = null;
                    item = RF.GetById<Item>(inspModel.ItemId, new EagerLoadOptions().LoadWithViewProperty());
                    if (item.ItemGroup.Code == "YF00025")
                    {
                        Process process = AppRuntime.Service.Resolve<ProcessController>().GetProcess(ProcessNameEnum.MaterialsStore);
                        bill.ProcessId = process.Id;
                    }
                    else if (item.ItemGroup.Code == "S000005" || item.ItemGroup.Code == "S000004" || item.ItemGroup.Code == "YF00017")
                    {
                        Process process = AppRuntime.Service.Resolve<ProcessController>().GetProcess(ProcessNameEnum.Silk);
                        bill.ProcessId = process.Id;
                    }
                    else
                    {
                        throw new ValidationException("没找到对应工序");
                    }
                }
                else
                {
                    // The link is found by production note number. Without a link the request
                    // fails; the note must also have a process, because ProcessId is read with
                    // Value.
                    SilkWOProdNote warehouseNote = this.Query<SilkWOProdNote>().Where(p => p.ProductionNote.No == inspModel.ProductionNoteNo).FirstOrDefault();
                    if (warehouseNote == null) throw new ValidationException("没找到草丝生产通知单关系".L10nFormat(inspModel.ProductionNoteNo));
                    bill.ProductionNoteId = warehouseNote.ProductionNoteId;
                    bill.WorkOrderId = warehouseNote.WorkOrderId;
                    bill.ProcessId = warehouseNote.ProductionNote.ProcessId!.Value;
                    bill.ColorMasterBatch = warehouseNote.ProductionNote.ColorMasterBatch;
                }
                bill.InspectionState = InspectionState.WaitInspection;
                bill.ItemId = inspModel.ItemId;
                bill.TransferNo = inspModel.TransferNo;
                bill.TransferLineNo = inspModel.TransferLineNo;
                bill.Qty = inspModel.Qty;
                bill.BatchNo = inspModel.BatchNo;
                bill.InspectionType = InspectionType.Incoming;

                // Any other category value leaves the bill's default category.
                if (inspModel.InspectionCategory == 0) bill.InspectionCategory = InspectionCategory.Inbound;
                else if (inspModel.InspectionCategory == 1) bill.InspectionCategory = InspectionCategory.Outbound;
                // The shift comes from the application server's local hour. Hours 7 to 19
                // inclusive are MornOrEvenShift, so 19:45 is still that shift and 20:00 is
                // NightShift.
                if (DateTime.Now.Hour >= 7 && DateTime.Now.Hour <= 19) bill.WorkShift = WorkShift.MornOrEvenShift;
                else bill.WorkShift = WorkShift.NightShift;
                // An inspection mode with this exact name must exist for its Id to be read.
                InspectionMode inspectionMode = this.Query<InspectionMode>().Where(p => p.Name == "正常").FirstOrDefault();
                bill.InspectionModeId = inspectionMode.Id;
                RepositoryFactory.Save(bill);
                ts.Complete();
            }

        }

        /// <summary>
        /// MES产生检验单
        /// </summary>
        /// <param name="inspModel"></param>
        public void MesCreateMaterialInsp(MaterialInspModel inspModel)
        {
            // Builds a bill from the MES request as given, with no duplicate check. The inspection
            // category and transfer fields are not set here.
            var bill = new CYVIVO.PQC.MaterialInspBills.MaterialInspBill();
            bill.No = GetMaterialInspBillNo();
            bill.InspectionState = InspectionState.WaitInspection;
            // The factory comes from the current inventory organization and is null when none is
            // found.
            bill.FactoryId = AppRuntime.Service.Resolve<EnterpriseController>().GetFactoryByCurrentInv()?.Id;

            bill.ItemLabelId = inspModel.ItemLabelId;
            bill.ProductionNoteId = inspModel.ProductionNoteId;
            bill.BatchNo = inspModel.BatchNo;
            bill.WorkGroupId = inspModel.WorkGroupId;
            bill.Qty = inspModel.Qty;
            bill.Model = inspModel.Model;
            bill.SilkModel = inspModel.SilkModel;

            bill.AlloteWarehouseId = inspModel.AlloteWarehouseId;
            bill.ItemId = inspModel.ItemId;
            bill.WorkOrderId = inspModel.WorkOrderId;
            bill.ProcessId = inspModel.ProcessId;
            bill.VolumeNoSortie = inspModel.Sorties;
            bill.InspectionType = inspModel.InspectionType;
            bill.AlloteWarehouseId = inspModel.AlloteWarehouseId;
            bill.WorkShift = inspModel.WorkShift;
            bill.InspectionModeId = inspModel.InspectionModeId;
            bill.ColorMasterBatch = inspModel.ColorMasterBatch;
            // The save runs in whatever transaction the caller holds; this method opens no scope
            // of its own.
            RepositoryFactory.Save(bill);
        }
    }
}
