/*
 * Fills in bill data for patrol (in-process) inspection bills: display names for key processes,
 * bill numbers, inspection-group query filters, detail and value rows, and pass/fail judgement.
 * GetPatrolInspBillDetails rebuilds a bill's details from its standard and the patrol value
 * config. SaveInPatrolInspBill saves a bill, links its work orders and processes, and then calls
 * GetPatrolInspBillDetails. SubmitAddPatrolInspBill saves the bill and its defect records in one
 * transaction. For a failed bill it also creates a failed-list audit and a PDCA report, and starts
 * the audit workflow after commit. MatchInspectionResult judges each detail from its limits;
 * MatchBillResult then combines the detail results into the bill result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.PDCA;
using CYVIVO.Items;
using CYVIVO.PQC.Common;
using CYVIVO.PQC.Configs;
using CYVIVO.PQC.PatrolInspBills;
using CYVIVO.QMS;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.WorkFlow.Base;
using CYVIVO.Core.Inspections;

namespace CYVIVO.PQC.PatrolInspBills
{
    public partial class PatrolInspBillController : BillController, IInspBillInterface
    {
        private void SetProcessName(EntityList<PatrolInspBill> list)
        {
            var patrolInspBills = list.Where(p => p.Process.IsNotEmpty());
            if (!patrolInspBills.Any())
            {
                return;
            }

            // Bills with an empty Process were filtered out above, so each bill here contributes
            // at least one token.
            var processIds = patrolInspBills.SelectMany(p => p.Process.Split(','))
                                            .Distinct()
                                            .ToList();

            //处理关键工序显示名称
            var processIdConvert = processIds?.ConvertAll(p => Convert.ToDouble(p));
            if (processIds?.Count > 0)
            {
                var processes = AppService.Resolve<ProcessController>().GetProcessByIds(processIdConvert);
                if (processes?.Count > 0)
                {
                    foreach (var patrolInspBill in patrolInspBills)
                    {
                        if (patrolInspBill.Process.IsNullOrEmpty()) continue;
                        var ids = patrolInspBill.Process.Split(',');
                        if (ids.IsNullOrEmpty())
                        {
                            continue;
                        }

                        var sb = new StringBuilder();
                        foreach (var id in ids)
                        {
                            // Names are matched by comparing the id's string form to the token,
                            // and they keep the bill's own id order. For example, Process "3,7"
                            // with no process 7 found gives just the name of process 3.
                            var process = processes.FirstOrDefault(p => p.Id.ToString() == id);
                            if (process != null)
                                sb.Append(process.Name + ",");
                        }

                        // Each name is appended with a trailing comma, which is trimmed here; if
                        // no id matched, the display name becomes an empty string.
                        patrolInspBill.JoinDisplayProcessName = sb.ToString().Trim(',');
                    }
                }
            }
        }

        /// <summary>
        /// Single-bill variant: it joins the names in the order the lookup returns them rather than
        /// walking the bill's ids, and it leaves JoinDisplayProcessName untouched when nothing is
        /// found.
        /// </summary>
        private void SetProcessName(PatrolInspBill bill)
        {
            if (bill.Process.IsNullOrEmpty()) return;
            //处理关键工序显示名称
            var ids = bill.Process.Split(',').ToList();
            var processIdConvert = ids?.ConvertAll(p => Convert.ToDouble(p));
            if (processIdConvert?.Count > 0)
            {
                var processes = AppService.Resolve<ProcessController>().GetProcessByIds(processIdConvert);
                if (processes?.Count > 0)
                {
                    bill.JoinDisplayProcessName = string.Join(",", processes.Select(p => p.Name));
                }
            }
        }

        /// <summary>
        /// Restricts the query to bills whose item category belongs to an inspection group of the
        /// given type that includes the current user.
        /// </summary>
        private void QueryByInspectionGroup(ref IEntityQueryer<PatrolInspBill> query, EntityList<InspectGroupUser> groupUsers, InspectionType inspType)
        {
            var groups = groupUsers.Select(f => f.InspectionGroup)
                                   .Where(g => g.InspectionType == inspType);

            // The check runs against the groupUsers passed in, before any join is added, so a user
            // with no group of this type gets a validation error instead of an empty result.
            if (groups?.Count() == 0) throw new ValidationException("未找到与当前用户关联的检验类型为[{0}]的检验组".L10nFormat(inspType.ToLabel()));

            // Join chain: bill to item, item to category relation, relation to category, category
            // to group-category link, link to group, group to group user. A bill whose item falls
            // in several matching categories or groups can match more than once.
            query.Join<Item>((bill, it) => bill.ItemId == it.Id)
                               .Join<Item, ItemCategoryRelation>((it, icRelation) => it.Id == icRelation.ItemId)
                               .Join<ItemCategoryRelation, ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
                               .Join<ItemCategory, InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
                               .Join<InspectGroupItemCategory, InspectionGroup>((groupItemRelation, group) => groupItemRelation.InspectionGroupId == group.Id)
                               .Join<InspectionGroup, InspectGroupUser>((group, groupUser) => group.Id == groupUser.InspectionGroupId)
                               .Where<InspectGroupUser, InspectionGroup>((bill, groupUser, group) => groupUser.UsersId == AppRuntime.IdentityId &&
                                                                  group.InspectionType == inspType
                                );
        }

        #region 巡检单单号生成
        /// <summary>
        /// The numbering rule comes from the NoConfig registered for PatrolInspBill. One segment is
        /// generated and its first value is returned, or null if the generator returns none.
        /// </summary>
        public virtual string GetPatrolInspBillNo()
        {
            var config = ConfigService.GetConfig(new NoConfig(), typeof(PatrolInspBill));

            if (config == null || config.BacodeRule == null)
                throw new ValidationException(@"未找到PQC巡检单号生成规则，请检查规则配置".L10N());

            return AppService.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
        }
        #endregion
        /// <summary>
        /// 根据生成的巡检单，查询检验项目
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual PatrolInspBill GetPatrolInspBillDetails(PatrolInspBill bill)
        {
            using (var tran = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                // The bill is reloaded from the database by id; the argument only supplies the Id
                // and an optional Process override.
                var model = GetById<PatrolInspBill>(bill.Id);
                // A bill that already has an item or category standard has been built before. For
                // such a bill, key details with no entered value get their result cleared, and the
                // bill is returned unchanged unless it is still awaiting inspection. That early
                // return does not save the cleared fields.
                if (model.ItemStandardId != null || model.CategoryStandardId != null)
                {
                    ClearValue(model);
                    if (model.InspectionStatus != InspectionStatus.待检验) return model;
                }

                SetInitStandardVer(model, null);

                if (!string.IsNullOrEmpty(bill.Process))
                {
                    model.Process = bill.Process;
                }

                // Details are rebuilt from the (possibly overridden) process list and replace the
                // existing ones completely.
                var details = BuildDetails(model, model.Process);
                model.DetailList.Clear();
                model.DetailList.AddRange(details);
                //巡检数值配置
                var valueConfig = ConfigService.GetConfig<PatrolInspValueConfigValue>(new PatrolInspValueConfig(), typeof(PatrolInspBill));

                // Value rows are added after the new details are in place, so each detail gets the
                // row count from the patrol value config.
                DealDtlsAndBuildValList(model, valueConfig);
                RepositoryFactory.Save(model);
                // Completing the scope is what commits the rebuild and save; an exception before
                // this point leaves the scope without completing.
                tran.Complete();
                return model;
            }
        }

        public virtual PatrolInspBill SaveInPatrolInspBill(PatrolInspBill bill)
        {
            // The bill is saved first so that bill.Id is available to the work-order and process
            // links below.
            SavePatrolInspBill(bill);

            // This task runs after the save above and is waited on, so an exception rethrown
            // here reaches the caller.
            Task.Run(() =>
            {
                try
                {
                    SaveWoNoInPatrolInspBill(bill.WorkOrderNo, bill.Id);
                    SaveProcessInPatrolInspBill(bill.Process, bill.Id);
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e);
                    throw;
                }
            }).GetAwaiter().GetResult();

            // Details are built only after the links above exist; it reloads the saved bill and
            // uses bill.Process as the process override.
            var model = GetPatrolInspBillDetails(bill);

            return model;
        }

        private void ClearValue(PatrolInspBill bill)
        {
            foreach (var dtl in bill.DetailList)
            {
                // Only key details in which every value row lacks a CheckValue are reset; a single
                // entered value keeps DefectQty and InspectionResult.
                if (dtl.ValueList.All(p => !p.CheckValue.HasValue) && dtl.CheckTag == CheckTag.Key)
                {
                    dtl.DefectQty = null;
                    dtl.InspectionResult = null;
                }
            }
        }

        //处理明细和value生成
        private void DealDtlsAndBuildValList(PatrolInspBill bill, ValueConfigValue config)
        {
            // IsEnable is set to match IsSuitable for every detail, optional ones included.
            foreach (PatrolInspBillDetail dtl in bill.BillDetails)
            {
                if (dtl.IsSuitable)
                    dtl.IsEnable = true;

                if (!dtl.IsSuitable)
                    dtl.IsEnable = false;

                // Optional details get no value rows. Other details get config.Qty.Value rows, so
                // a config with a null Qty throws InvalidOperationException.
                if (dtl.CheckTag == CheckTag.Optional) continue;
                dtl.ValueList.AddRange(BuildPqcValues(config.Qty.Value));
            }
        }

        /// <summary>
        /// 提交单据
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual PatrolInspBill SubmitAddPatrolInspBill(PatrolInspBill bill)
        {
            using (var tran = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                try
                {
                    using (DebugTrace.Start("巡检提交单据耗时："))
                    {
                        // The status is set before saving, whatever the result; if a validation
                        // error follows, the catch below sets it back to 检验中 on the in-memory
                        // bill.
                        bill.InspectionStatus = InspectionStatus.合格;
                        // The end time comes from the database clock and is used later to date the
                        // defect records.
                        bill.InspectDateEnd = (bill.GetRepository() as EntityRepository).GetDbTime();
                        bill.InspectorId = AppRuntime.IdentityId;
                        var fixBill = RF.GetById<PatrolInspBill>(bill.Id, new EagerLoadOptions().LoadWith(PatrolInspBill.DetailListProperty));
                        // With no stored copy, the bill and all its details are marked New so that
                        // the save inserts them.
                        if (fixBill == null)
                        {
                            foreach (var billDtl in bill.DetailList)
                                billDtl.PersistenceStatus = PersistenceStatus.New;
                            bill.PersistenceStatus = PersistenceStatus.New;
                        }
                        else
                        {
                            // For a bill already stored, value indexes are recomputed. Each detail
                            // and value that is not New is marked Modified so the save updates it
                            // while new rows are still inserted.
                            bill = ComputeValueIndex(bill);
                            foreach (var billDtl in bill.DetailList)
                            {
                                if (billDtl.PersistenceStatus != PersistenceStatus.New) billDtl.PersistenceStatus = PersistenceStatus.Modified;
                                // A detail with a DefectQty of zero must not keep a defect
                                // description.
                                if (billDtl.DefectQty == 0) billDtl.DefectDescription = null;

                                foreach (var val in billDtl.ValueList)
                                {
                                    if (val.PersistenceStatus != PersistenceStatus.New) val.PersistenceStatus = PersistenceStatus.Modified;
                                }
                            }
                            bill.PersistenceStatus = PersistenceStatus.Modified;
                        }

                        if (bill.InspectionResult == InspectionResult.Fail)
                        {
                            // The failed-list audit is created before the save so its id is stored
                            // on the bill in the same save.
                            bill.FailedListAuditId = AddFailedListAudit(bill, null, bill.FactoryId);
                        }
                        RepositoryFactory.Save(bill);

                        // This check runs after the save but inside the transaction, so throwing
                        // here leaves the scope without completing.
                        if (bill.Item != null && bill.DetailList.Count < 1)
                        {
                            throw new ValidationException("未找到产品：{0} 对应的检验项目".L10nFormat(bill.Item.Name));
                        }
                    }

                    using (DebugTrace.Start("巡检提交单据推送数据耗时："))
                    {
                        // Defect rows must be written before the PDCA report, since
                        // CreatePdcaReportSubmittedEvent reads them back by bill id.
                        RecordDefectsToDetails(bill);
                        if (bill.InspectionResult == InspectionResult.Fail)
                        {
                            BillInspSubmitted(bill);
                        }
                    }
                    tran.Complete();
                }
                catch (Exception e)
                {
                    // GetBaseException unwraps nested exceptions, so a validation error wrapped by
                    // another layer also resets the status.
                    if (e.GetBaseException() is ValidationException)
                    {
                        bill.InspectionStatus = InspectionStatus.检验中;
                    }
                    throw;
                }
            }

            try
            {
                // The workflow for a failed bill starts only after the transaction has been
                // completed and disposed, so it runs outside it.
                if (bill.InspectionResult == InspectionResult.Fail)
                {
                    StartFailedAuditWorkFlow(bill);
                }
                return bill;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes one DefectsInPatrolBillDtls row for each comma-separated defect id on each
        /// detail. For example, DefectCodes "12,15" gives two rows with the same date parts.
        /// InspectDateEnd must already be set, as SubmitAddPatrolInspBill does.
        /// </summary>
        private void RecordDefectsToDetails(PatrolInspBill bill)
        {
            foreach (var dtl in bill.DetailList)
            {
                if (dtl.DefectCodes.IsNotEmpty())
                {
                    var year = bill.InspectDateEnd.Value.Year;
                    var month = bill.InspectDateEnd.Value.Month;
                    var day = bill.InspectDateEnd.Value.Day;
                    var week = GetWeekOfYear(bill.InspectDateEnd.Value);
                    var date = bill.InspectDateEnd.Value.Date;
                    foreach (var chr in dtl.DefectCodes.Split(','))
                    {
                        var defId = Convert.ToDouble(chr);

                        var defectsInPatrolBillInfo = new DefectsInPatrolBillDtls
                        {
                            Year = year,
                            Month = month,
                            Day = day,
                            Week = week,
                            InspectionDate = date,
                            BillId = bill.Id,
                            ItemId = bill.ItemId,
                            WorkShopId = bill.WorkShopId,
                            BillDetailId = dtl.Id,
                            DefectId = defId,
                        };
                        defectsInPatrolBillInfo.GenerateId();
                        RepositoryFactory.Save(defectsInPatrolBillInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the PDCA event from the bill's recorded defects and hands it to the
        /// ICreatePdcaReportEvent service.
        /// </summary>
        private void BillInspSubmitted(PatrolInspBill bill)
        {
            var evt = CreatePdcaReportSubmittedEvent(bill);
            AppService.Resolve<ICreatePdcaReportEvent>().GeneratePdcaReport(evt);
        }

        private CreatePdcaReportEvent CreatePdcaReportSubmittedEvent(PatrolInspBill bill)
        {
            // Defects are found through the rows saved by RecordDefectsToDetails for this bill.
            // Distinct lists a defect once even if several details recorded it.
            var defectList = Query<Defect>()
                .Join<Defect, DefectsInPatrolBillDtls>((it, p) => it.Id == p.DefectId && p.BillId == bill.Id)
                 .Distinct()
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var evt = CreatePdcaEventInfo(bill, defectList);
            evt.FactoryId = bill.FactoryId;
            evt.WorkShopId = bill.WorkShopId;
            evt.LineId = bill.LineId;
            evt.WorkGroupId = bill.WorkGroupId;

            return evt;
        }

        /// <summary>
        /// 根据检验值与标准进行判定
        /// </summary>
        /// <param name="bill">PatrolInspBill</param>
        [IgnoreProxy]
        public virtual void MatchBillResult(PatrolInspBill bill)
        {
            if (bill == null) throw new ArgumentNullException(nameof(bill));
            if (bill.DetailList.Count > 0)
            {
                //没有填写值带来的判定影响
                var flagRestultNull = bill.DetailList.All(p => p.InspectionResult == null);
                var flagIsSuitableNotNull = bill.DetailList.Any(p => p.IsEnable);
                if (flagRestultNull && flagIsSuitableNotNull) bill.InspectionResult = null;

                else if (bill.DetailList.Any(p => p.IsEnable == true && p.InspectionResult == InspectionResult.Fail))
                {
                    bill.InspectionResult = InspectionResult.Fail;
                }
                else
                {
                    bill.InspectionResult = InspectionResult.Pass;
                }

            }
        }

        /// <summary>
        /// Judges one detail from its value rows and limits, and then sets its result from
        /// DefectQty.
        /// </summary>
        [IgnoreProxy]
        public virtual void MatchInspectionResult(PatrolInspBillDetail detail)
        {
            if (detail == null)
                throw new ArgumentNullException(nameof(detail));

            // A disabled detail keeps its previous DefectQty and result.
            if (!detail.IsEnable) return;

            //单据明细关联的值
            if (detail.CheckTag == CheckTag.Key && detail.ValueList.Any(p => p.CheckValue != null))
            {
                var flagLimitLowNotNull = detail.LimitLow != null;
                var limitLowCompareValue = detail.LimitLowCompare;
                var flagLimitMaxNotNull = detail.LimitMax != null;
                var limitMaxCompareValue = detail.LimitMaxCompare;
                //最大值非空  最小值非空
                //下面是两个值的情况
                if (flagLimitLowNotNull && flagLimitMaxNotNull)
                {
                    // With both limits, counting is handed to CalDefectQty with both compare
                    // types.
                    CalDefectQty(detail, limitLowCompareValue, limitMaxCompareValue);
                }
                //最小值有值
                else if (flagLimitLowNotNull && !flagLimitMaxNotNull)
                {
                    CalDefectQty(detail, limitLowCompareValue);
                }
                else if (!flagLimitLowNotNull && flagLimitMaxNotNull)
                {
                    CalculateDefectQty(detail, limitMaxCompareValue);//小于最大值只有最大值
                }

            }
            //明细定义是否有假
            if (detail.DefectQty > 0)
                detail.InspectionResult = InspectionResult.Fail;
            else if (detail.DefectQty == 0)
                detail.InspectionResult = InspectionResult.Pass;
            else
                detail.InspectionResult = null;
        }

        /// <summary>
        /// Counts values that break an upper-only limit, reading LimitMax through each value's
        /// PatrolInspBillDetail. For example, LimitMax 10 with Less and values 9, 10, 11 gives 2
        /// defects, while LessEqual gives 1. A null CheckValue never counts, and any other compare
        /// type leaves DefectQty unchanged.
        /// </summary>
        private void CalculateDefectQty(PatrolInspBillDetail detail, CompareType? limitMaxCompareValue)
        {
            if (limitMaxCompareValue == CompareType.Less)
                detail.DefectQty = detail.ValueList.Count(f => f.PatrolInspBillDetail.LimitMax != null && f.CheckValue >= f.PatrolInspBillDetail.LimitMax);
            else if (limitMaxCompareValue == CompareType.LessEqual)
                detail.DefectQty = detail.ValueList.Count(f => f.PatrolInspBillDetail.LimitMax != null && f.CheckValue > f.PatrolInspBillDetail.LimitMax);
        }
        /// <summary>
        /// Counts values that break a lower-only limit. For example, LimitLow 5 with More and
        /// values 5, 6 gives 1 defect, while MoreEqual gives 0. Null values never count, and any
        /// other compare type leaves DefectQty unchanged.
        /// </summary>
        private void CalDefectQty(PatrolInspBillDetail detail, CompareType? limitLowCompareValue)
        {
            if (limitLowCompareValue == CompareType.More)
                detail.DefectQty = detail.ValueList.Count(f => f.PatrolInspBillDetail.LimitLow != null && f.CheckValue <= f.PatrolInspBillDetail.LimitLow);

            else if (limitLowCompareValue == CompareType.MoreEqual)
                detail.DefectQty = detail.ValueList.Count(f => f.PatrolInspBillDetail.LimitLow != null && f.CheckValue < f.PatrolInspBillDetail.LimitLow);
        }
    }
}
