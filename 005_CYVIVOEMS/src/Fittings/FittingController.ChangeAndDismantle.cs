/*
 * Records fittings being swapped on or taken off equipment. SubmitChangeFitting takes the pending
 * change bill for one piece of equipment and marks its new fittings as in use and its old ones as
 * dismantled. It writes a history record for each fitting it finds and adds any missing item rows
 * to the equipment's units, saving everything in one transaction. GetDismantleFittingInfo looks up
 * a fitting and its open install record so the dismantle screen can show them.
 * ConfirmDismantleFitting closes that install record and adds a detail line to a change bill,
 * creating the bill if needed. When the bill comes from a repair or maintenance plan, it links the
 * bill back to that document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;
using CYVIVO.EMS.Equipments;
using CYVIVO.EMS.Fittings;
using CYVIVO.EMS.Fittings.Manages;
using CYVIVO.EMS.Fittings.Changes;
using CYVIVO.EMS.Repairs.Manages;
using CYVIVO.EMS.Maintains.Plans;
using CYVIVO.EMS.Equipments.Accounts;

namespace CYVIVO.EMS.Fittings
{
    public partial class FittingController : DomainController
    {
        /// <summary>
        /// 提交配件更换
        /// </summary>
        /// <param name="equipId">设备id</param>
        [ApiService("提交配件更换")]
        public virtual void SubmitChangeFitting([ApiParameter("设备id")] double equipId)
        {
            // Eager-loading DetailList brings the detail lines in with the bill, so the later
            // DetailList.ToList() already has them.
            var ebl =new EagerLoadOptions().LoadWith(FittingChange.DetailListProperty);
            // Only a bill that is not yet submitted and comes from the change path
            // (ChangeFrom.Change) for this equipment qualifies; if several match, FirstOrDefault
            // takes one.
            var billfittingChange = this.Query<FittingChange>().Where(p => p.EquipAccountId == equipId && p.BillState == FittingChangeBillState.NotSubmitted && p.ChangeFrom == ChangeFrom.Change)
                   .FirstOrDefault(ebl);

            // No pending bill means nothing is left to submit, so the message reports it as
            // already submitted.
            if (billfittingChange == null)
            {
                throw new ValidationException("该设备更换已提交完成，请勿重复提交".L10N());
            }
            // The new state is set only in memory here; it is stored by the save inside the
            // transaction at the end.
            billfittingChange.BillState = FittingChangeBillState.Submitted;
            var details = billfittingChange.DetailList.ToList();

            // 新的配件列表
            var newFittingListNos = details.Select(p => p.FittingNo).Distinct().ToList();
            // After Distinct there is at most one null, so one Remove drops every detail line that
            // has no new fitting number.
            newFittingListNos.Remove(null);
            // Old numbers come through OldFittingChangeRecord; on lines with no dismantled part
            // the ?. yields null, which is removed on the next line.
            var oldFittingListNos = details.Select(p => p.OldFittingChangeRecord?.FittingNo).Distinct().ToList();
            oldFittingListNos.Remove(null);
            // 配件履历
            var logList = new EntityList<FittingRecord>();
            // 新配件
            var newFittingList = this.Query<FittingManage>().Where(p => newFittingListNos.Contains(p.FittingNo)).ToList();
            // Each found fitting gets Using state and one install history entry. Unit and
            // equipment are copied from the first detail with that number; if that detail has no
            // FittingChangeRecord, both stay null.
            newFittingList.ForEach(e =>
            {
                e.FittingState = FittingState.Using;
                var fcdR = details.FirstOrDefault(p => p.FittingNo == e.FittingNo)?.FittingChangeRecord;
                var log = new FittingRecord
                {
                    UnitId = fcdR?.UnitId,
                    ActionStep = "配件更换(安装)",
                    ActionTime = DateTime.Now,
                    FittingManageId = e.Id,
                    EquipAccountId=fcdR?.EquipAccountId
                };
                logList.Add(log);
            });
            var oldFittingList = this.Query<FittingManage>().Where(p => oldFittingListNos.Contains(p.FittingNo)).ToList();
            // This mirrors the new-fitting loop for removed parts, matching through
            // OldFittingChangeRecord and logging a dismantle step instead.
            oldFittingList.ForEach(e =>
            {
                e.FittingState = FittingState.Dismantled;
                var fcdR = details.FirstOrDefault(p => p.OldFittingChangeRecord?.FittingNo == e.FittingNo)?.OldFittingChangeRecord;
                var log = new FittingRecord
                {
                    UnitId = fcdR?.UnitId,
                    ActionStep = "配件更换（拆卸）",
                    ActionTime = DateTime.Now,
                    FittingManageId = e.Id,
                    EquipAccountId=fcdR?.EquipAccountId
                };
                logList.Add(log);
            });

            // Both lists are loaded once, so the grouping loop below checks against memory instead
            // of querying per group.
            var itembom = this.Query<EquipAccountUnitItem>().Where(p => p.Unit.EquipAccountId == equipId).ToList();
            var equipAccountBOM = this.Query<EquipAccountUnit>().Where(p => p.EquipAccountId == equipId).ToList();

            var itembomList = new EntityList<EquipAccountUnitItem>();
            // Grouping by item, equipment and unit gives one row per combination. Example: details
            // for item A on unit 1, item A on unit 1, and item B on unit 1 form two groups, so at
            // most two new rows.
            details.Where(p=>p.FittingChangeRecordId.HasValue).GroupBy(p => new { p.FittingChangeRecord.ItemId, AccountId = p.FittingChangeRecord.EquipAccountId, p.FittingChangeRecord.UnitId }).ForEach(e =>
            {
                // Combinations already present on the equipment's units are skipped, so existing
                // item rows are never duplicated.
                if (!(itembom.Any(p => p.ItemId == e.Key.ItemId && p.Unit.EquipAccountId == e.Key.AccountId&&p.UnitId==e.Key.UnitId)))
                {
                    var db = new EquipAccountUnitItem()
                    {
                        ItemId = e.Key.ItemId,
                        Unit = equipAccountBOM.FirstOrDefault(p => p.EquipAccountId == e.Key.AccountId && p.Id == e.Key.UnitId)
                    };
                    itembomList.Add(db);
                }
            });

            // All five saves share one "EMS" transaction; an exception before Complete leaves none
            // of them committed.
            using (var ts = DbAccesserFactory.TransactionScope("EMS"))
            {
                RepositoryFactory.Save(billfittingChange);
                RepositoryFactory.Save(newFittingList);
                RepositoryFactory.Save(oldFittingList);
                RepositoryFactory.Save(logList);
                RepositoryFactory.Save(itembomList);
                ts.Complete();
            }
        }

        /// <summary>
        /// 获取拆卸配件信息
        /// </summary>
        /// <param name="fittingNo">配件序列号</param>
        /// <returns>配件更换记录 FittingRecordInfo</returns>
        [ApiService("获取拆卸配件信息")]
        [return: ApiReturn("配件更换记录 FittingRecordInfo")]
        public virtual ApiModels.FittingRecordInfo GetDismantleFittingInfo([ApiParameter("配件序列号")]string fittingNo)
        {
            // Input made only of spaces trims to empty and is rejected by the next check.
            fittingNo = fittingNo.Trim();
            if (fittingNo.IsNullOrEmpty()) throw new ValidationException("配件序列号不能为空".L10N());
            // Both lookups must return a result before the response is built; otherwise a
            // validation error stops the call.
            var fittingManage = GetFittingManage(fittingNo);
            if (fittingManage == null) throw new ValidationException("找不到该配件！请联系管理员处理！".L10N());
            var fcr = GetUnTeardownFittingChangeRecord(fittingNo);
            if (fcr == null) throw new ValidationException("找不到该配件安装记录".L10N());

            var info = new ApiModels.FittingRecordInfo
            {
                FittingChangeRecordId = fcr.Id,
                FittingId = fittingManage.Id,
                EquipAccountId = fcr.EquipAccountId,
                EquipAccountCode = fcr.EquipAccount.Code + " " + fcr.EquipAccount.Name,
                FittingNo = fcr.FittingNo,
                ItemCode = fcr.Item.Code,
                ItemName = fcr.Item.Name,
                Qty = 1
            };
            // Unit fields are filled only when the install record names a unit; EquipUnit?. leaves
            // code and name null if the unit has none.
            if (fcr.UnitId.HasValue)
            {
                var unit = AppRuntime.Service.Resolve<EquipController>().GetEquipAccountUnitById(fcr.UnitId.Value);
                info.AccountUnitId = fcr.UnitId;
                info.AccountUnitCode = unit.EquipUnit?.Code;
                info.AccountUnitName = unit.EquipUnit?.Name;
            }
            return info;
        }

        /// <summary>
        /// 确认拆卸配件
        /// </summary>
        /// <param name="dismantleInfo">配件拆卸信息</param>
        /// <returns>配件更换记录 FittingRecordInfo</returns>
        [ApiService("确认拆卸配件")]
        [return: ApiReturn("配件更换记录 FittingRecordInfo")]
        public virtual ApiModels.FittingRecordInfo ConfirmDismantleFitting([ApiParameter("配件拆卸信息")]ApiModels.FittingDismantleInfo dismantleInfo)
        {
            var equipId = dismantleInfo.EquipId;
            var fittingNo = dismantleInfo.FittingNo;
            var type = dismantleInfo.Type;
            var billId = dismantleInfo.BillId;
            var useTime = dismantleInfo.UseTime;
            var reason = dismantleInfo.Reason;

            // A department is required on every call, even when a bill already exists; it is only
            // used when a new bill is created.
            var department = AppRuntime.Service.Resolve<EnterpriseController>().GetEmployeeDepartment(AppRuntime.IdentityId);
            if (department == null)
            {
                throw new ValidationException("请在组织架构中维护员工与部门关系".L10N());
            }

            FittingChange billfittingChange = null;
            // type picks the bill: 2 takes the maintenance plan's bill, 3 the repair's, and any
            // other value reuses this equipment's pending disassemble bill. Any of these can be
            // null, which leads to a new bill below.
            if (type == 2)
            {
                billfittingChange = GetById<MaintainPlan>(billId).FittingChange;
            }
            else if (type == 3)
            {
                billfittingChange = GetById<Repair>(billId).FittingChange;
            }
            else
            {
                billfittingChange = this.Query<FittingChange>().Where(p => p.EquipAccountId == equipId && p.BillState == FittingChangeBillState.NotSubmitted && p.ChangeFrom == ChangeFrom.Disassemble)
                                            .FirstOrDefault();
            }
            if (billfittingChange == null)
            {
                var no = AppRuntime.Service.Resolve<FittingController>().GetFittingChangeNo();
                var account = this.GetById<EquipAccount>(equipId);
                // ChangeFrom is cast straight from type. The equipment's WorkShopId and ProcessId
                // must be set, or .Value throws.
                billfittingChange = new FittingChange()
                {
                    No = no,
                    ChangeFrom = (ChangeFrom)type,
                    ApplyTime = DateTime.Now,
                    ProposerId = AppRuntime.IdentityId,
                    DepartmentId = department.Id,
                    EquipAccountId = account.Id,
                    EquipUseDeptId = account.WorkShopId.Value,
                    ProcessId = account.ProcessId.Value,
                    BillState = FittingChangeBillState.NotSubmitted
                };
                // Giving the bill its Id up front lets that Id be written onto the repair or plan
                // in the transaction.
                billfittingChange.GenerateId();
            }
            var fittingManage = this.Query<FittingManage>().Where(p => p.FittingNo == fittingNo).FirstOrDefault();
            if (fittingManage == null)
            {
                throw new ValidationException("找不到该配件！请联系管理员处理！".L10N());
            }
            // An open install record has an InstallTime and no RemoveTime; if several match, one
            // is taken.
            var record = this.Query<FittingChangeRecord>().Where(p => p.FittingNo == fittingNo && p.InstallTime != null && p.RemoveTime == null).FirstOrDefault();

            if (record == null)
            {
                throw new ValidationException("找不到该配件按照记录".L10N());
            }

            // Setting RemoveTime closes the record, so later searches for an open install record
            // no longer find this one.
            record.RemoveTime = DateTime.Now;
            // Stores the whole hours of the elapsed time, as text; a span of 1 day 3
            // hours gives "27".
            record.TimeLeng = ((int)(record.RemoveTime - record.InstallTime).Value.TotalHours).ToString();
            var fittingmanage = this.Query<FittingManage>().Where(p => p.FittingNo == fittingNo).FirstOrDefault();
            if (fittingmanage == null)
            {
                throw new ValidationException("找不到该配件".L10N());
            }
            // The detail carries no new FittingNo, only a link to the closed install record, so it
            // counts as a removal with no replacement.
            var detail = new FittingChangeDetail()
            {
                Reason = reason,
                UseTime = useTime,
                State = State.Normal,
                OldFittingChangeRecordId = record.Id
            };
            //只用于配件拆卸界面显示
            detail.OldFittingChangeRecordId = record.Id;
            // The detail is saved together with its bill in the transaction below.
            billfittingChange.DetailList.Add(detail);


            // The bill, the closed record and any link to a source document commit together or not
            // at all.
            using (var ts = DbAccesserFactory.TransactionScope("EMS"))
            {
                RepositoryFactory.Save(billfittingChange);
                RepositoryFactory.Save(record);

                // Writing the bill id onto the repair or plan lets later calls with the same
                // billId find this bill through FittingChange and add to it.
                if (type == 3)
                {
                    var repair = this.GetById<Repair>(billId);
                    repair.FittingChangeId = billfittingChange.Id;
                    RepositoryFactory.Save(repair);
                }
                if (type == 2)
                {
                    var maintainPlan = this.GetById<MaintainPlan>(billId);
                    maintainPlan.FittingChangeId = billfittingChange.Id;
                    RepositoryFactory.Save(maintainPlan);
                }

                ts.Complete();
            }
            // Unlike GetDismantleFittingInfo, the response fills AccountUnitId but leaves the unit
            // code and name empty.
            var info = new ApiModels.FittingRecordInfo
            {
                FittingChangeRecordId = record.Id,
                FittingId = fittingManage.Id,
                EquipAccountId = record.EquipAccountId,
                EquipAccountCode = record.EquipAccount.Code + " " + record.EquipAccount.Name,
                AccountUnitId = record.UnitId,
                FittingNo = record.FittingNo,
                ItemCode = record.Item.Code,
                ItemName = record.Item.Name,
                Qty = 1
            };

            return info;
        }
    }
}
