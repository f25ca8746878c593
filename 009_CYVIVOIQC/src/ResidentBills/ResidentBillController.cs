/*
 * Manages resident inspection bills from listing to submission: it filters bills for the current
 * user's inspection groups, prepares detail rows and blank value rows for a report, scores entered
 * check values against limits and the Ac/Re counts, and submits, merges or un-merges bills. A
 * typical flow is WritingReport to build details, SaveReport while inspecting,
 * MatchInspectionResult and MatchBillResult to score, then Sumbit. Sumbit folds in database rows
 * via GetAllBillInfo, records defect statistics, copies the outcome to child bills and starts a
 * failed-audit workflow after commit. Merging creates a new master bill whose sources carry its Id
 * in MasterBillId. Write operations run in a transaction scope on the IQC connection that is
 * completed only after all saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Core.Common;
using CYVIVO.Core.Inspections;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.Standards;

namespace CYVIVO.IQC.ResidentBills
{
    public class ResidentBillController : CYVIVO.IQC.Common.BillController
    {
        /// <summary>
        /// Builds one query from the criteria, adding a filter only for each criterion that is set,
        /// then narrows it by the current user's inspection groups and pages it. A null criteria
        /// raises ArgumentNullException.
        /// </summary>
        public virtual EntityList<ResidentBill> GetResidentBill(ResidentBillCriteria criteria)
        {
            if (criteria == null) throw new ArgumentNullException("criteria");
            IEntityQueryer<ResidentBill> q = this.Query<ResidentBill>();
            // Collects item ids for the final Contains filter. It starts with the criteria item,
            // so that item stays in the allowed set when group items are appended below.
            List<double> ItemIdList = new List<double>();

            // Text fields match by substring, so a No of "12" also finds "A123".
            if (criteria.No.IsNotEmpty()) q.Where(p => p.No.Contains(criteria.No));
            if (criteria.AsnNo.IsNotEmpty()) q.Where(p => p.AsnNo.Contains(criteria.AsnNo));
            if (criteria.ItemId > 0) { q.Where(p => p.ItemId == criteria.ItemId); ItemIdList.Add(criteria.ItemId.Value); }
            if (criteria.SupplierId > 0) q.Where(p => p.SupplierId == criteria.SupplierId);
            if (criteria.InspectionStatus != null) q.Where(p => p.InspectionStatus == (InspectionStatus)criteria.InspectionStatus);
            if (criteria.InspectionResult != null) q.Where(p => p.InspectionResult == criteria.InspectionResult);
            if (criteria.InspectorId != null) q.Where(p => p.InspectorId == criteria.InspectorId);
            // Both date bounds are inclusive, and either may be set alone.
            if (criteria.CreateDate.BeginValue != null) q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue != null) q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            if (criteria.MergeState != null)
            {
                if (criteria.MergeState == MergeState.UnMerged) q.Where(p => p.MergeState == MergeState.UnMerged);
                if (criteria.MergeState == MergeState.Merged) q.Where(p => p.MergeState == MergeState.Merged);
            }
            // Unless a specific number is searched or merged bills are asked for, bills with
            // IsMerge set are left out. For example, an empty No with MergeState UnMerged adds the
            // !IsMerge filter as well as the UnMerged one.
            if (criteria.No.IsNullOrEmpty() && criteria.MergeState != MergeState.Merged) q.Where(p => !p.IsMerge);

            var inspectionGroupController = AppRuntime.Service.Resolve<InspectionGroupController>();
            var groupUserList = inspectionGroupController.GetInspectionGroups(AppRuntime.IdentityId);
            // Group membership restricts the list only when the user belongs to at least one
            // group. With no groups, no item restriction is applied.
            if (groupUserList?.Count() > 0)
            {
                // A user who has groups, but none of type Resident, gets a ValidationException
                // rather than an empty list.
                var Groups = groupUserList.Select(f => f.InspectionGroup).Where(f => f.InspectionType == InspectionType.Resident);
                if (Groups?.Count() == 0)
                    throw new ValidationException("未找到与当前用户关联的检验类型为[{0}]的检验组".L10nFormat(InspectionType.Resident.ToLabel()));
                // The ids returned for the user's whole group list, not only the Resident groups,
                // are appended. With a criteria ItemId of 5 and returned ids 7 and 9, the list is
                // 5, 7, 9, and the earlier ItemId == 5 filter still applies.
                ItemIdList.AddRange(inspectionGroupController.GetGroupLinkItemIds(groupUserList));
                if (ItemIdList.Count > 0)
                {
                    // Builds a predicate matching bills whose ItemId is in the list. An empty list
                    // adds no item filter.
                    var predicateA = ExpressionEx.CreateContainsExpression<ResidentBill>(ItemIdList, "x", "ItemId");
                    q.Where(predicateA);
                }
            }
            // Ordering is applied only when order info is given. Results honour the paging info
            // and load view properties eagerly.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0) q.OrderBy(criteria.OrderInfoList);
            return q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Returns only the failed detail rows of one bill.
        /// </summary>
        public virtual EntityList<ResidentBillDetail> GetResidentInspBillFailDetails(double billId)
        {
            IEntityQueryer<ResidentBillDetail> q = Query<ResidentBillDetail>().Where(p => p.ResidentBillId == billId);
            q.Where(p => p.InspectionResult == InspectionResult.Fail);
            return q.ToList();
        }

        /// <summary>
        /// Loads the value rows of one bill by joining through its details. Only values of ordinary
        /// (UsualItem) details are kept, so defect-item details contribute nothing.
        /// </summary>
        public virtual EntityList<ResidentValue> GetResidentValueList(double billId)
        {
            return this.Query<ResidentValue>()
                .Join<ResidentBillDetail>((v, d) => v.ResidentBillDetailId == d.Id)
                .Join<ResidentBillDetail, ResidentBill>((d, b) => d.ResidentBillId == b.Id && b.Id == billId)
                .Where<ResidentBillDetail>((v, d) => d.CheckTag == CheckTag.UsualItem)
                .ToList();
        }

        /// <summary>
        /// Fills the display-only joined fields of each detail in place and returns the same detail
        /// objects in a new list. DefectCodes holds comma-separated defect Ids, and all referenced
        /// defects are fetched in one call up front. Details without defect codes pass through
        /// unchanged.
        /// </summary>
        private EntityList<ResidentBillDetail> GetDetailList(IList<ResidentBillDetail> list)
        {
            EntityList<ResidentBillDetail> rlist = new EntityList<ResidentBillDetail>();
            List<double> ids = GetDefectIds(list);
            var defects = AppRuntime.Service.Resolve<DefectController>().GetDefectList(ids);
            foreach (var detail in list)
            {
                if (!detail.DefectCodes.IsNullOrEmpty())
                {
                    List<string> codes = new List<string>();
                    codes.AddRange(detail.DefectCodes.Split(',').ToList());
                    // Each code is matched to a defect by comparing its Id as text, in the order
                    // the codes are stored. Codes with no matching defect are dropped: codes "3,8"
                    // with only defect 3 found give JoinDefectCodes equal to that defect's Code
                    // alone.
                    var joindefectlist = codes.Select(p => defects.FirstOrDefault(k => k.Id.ToString() == p)).Where(p => p != null);
                    detail.JoinDefectCodes = String.Join(",", joindefectlist.Select(p => p.Code));
                    detail.JoinDefectCodeDescriptions = String.Join(",", joindefectlist.Select(p => p.Description));

                    // Once the bill has Qualify status, entered values for which
                    // MatchInspectValueResult returns false are listed comma-separated in
                    // JoinCheckValues. Null values are ignored, and the field is left untouched
                    // when none remain.
                    if (detail.ResidentBill.InspectionStatus == InspectionStatus.Qualify)
                    {
                        List<decimal?> listcheckvalues = detail.ValueList.Where(p => p.CheckValue != null && !MatchInspectValueResult(p.CheckValue, detail)).Select(p => p.CheckValue).ToList();
                        if (listcheckvalues.Count > 0)
                            detail.JoinCheckValues = String.Join(",", listcheckvalues);
                    }
                }
                rlist.Add(detail);
            }
            return rlist;
        }

        private List<double> GetDefectIds(IList<ResidentBillDetail> details)
        {
            List<string> ids = new List<string>();
            if (details?.Count > 0)
            {
                foreach (ResidentBillDetail p in details)
                {
                    if (p == null || p.DefectCodes.IsNullOrEmpty()) continue;
                    var item = p.DefectCodes.Split(',');
                    ids = ids.Union(item).ToList();
                }
            }
            List<double> codelist = ids.ConvertAll(p => Convert.ToDouble(p));
            return codelist;
        }

        /// <summary>
        /// Feeds the bill's current detail list through GetDetailList for viewing.
        /// </summary>
        public virtual EntityList<ResidentBillDetail> GetViewInspBillDetails(ResidentBill bill)
        {
            List<ResidentBillDetail> details = bill.DetailList.ToList();
            EntityList<ResidentBillDetail> rlist = GetDetailList(details);
            return rlist;
        }

        /// <summary>
        /// Applies the same enrichment as GetViewInspBillDetails to any list, then sets the list's
        /// total count to its own row count.
        /// </summary>
        public virtual EntityList<ResidentBillDetail> GetWritingReportDetails(IList<ResidentBillDetail> list)
        {
            EntityList<ResidentBillDetail> rlist = GetDetailList(list);
            rlist.SetTotalCount(rlist.Count);
            return rlist;
        }

        /// <summary>
        /// Generates one number from the number rule configured for ResidentBill. A missing config
        /// or rule raises a ValidationException, and the result is null if the generator yields
        /// nothing.
        /// </summary>
        public virtual string GetResidentBillNo()
        {
            var config = ConfigService.GetConfig(new NoConfig(), typeof(ResidentBill));
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到驻厂检验单号生成规则，请检查规则配置".L10N());
            return AppRuntime.Service.
                Resolve<CYVIVO.Common.NumberRules.NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// Prepares a bill for entering results inside one transaction. A bill that already has a
        /// standard linked gets its blank results cleared and, unless it is still UnInspected, is
        /// returned at once. Otherwise standard versions are initialised, details are rebuilt, and
        /// each ordinary detail without value rows gets blank ones before everything is saved.
        /// </summary>
        public virtual ResidentBill WritingReport(double billId)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName))
            {
                ResidentBill bill = this.GetById<ResidentBill>(billId);

                if (bill.ItemStandardId != null || bill.CategoryStandardId != null)
                {
                    foreach (ResidentBillDetail p in bill.DetailList)
                    {
                        // An ordinary detail whose value rows are all empty loses its defect count
                        // and result. This also holds when it has no rows, since All is true on an
                        // empty list.
                        if (p.ValueList.All(f => f.CheckValue == null) && p.CheckTag == CheckTag.UsualItem)
                        {
                            p.DefectQty = null;
                            p.InspectionResult = null;
                        }
                    }
                    // Bills already being inspected or submitted stop here. The clearing above
                    // stays in memory only, because nothing is saved and the scope is not
                    // completed.
                    if (bill.InspectionStatus != InspectionStatus.UnInspected)
                        return bill;
                }

                // This point is reached only for bills without a linked standard, or still
                // UnInspected. Their versions are reset and status set to UnInspected before
                // details are rebuilt.
                SetInitStandardVer(bill, null, false);
                bill.InspectionStatus = InspectionStatus.UnInspected;
                BillBase billBase = GetBillDetail(bill);
                // The value config decides how many value rows each detail gets. Without it, the
                // transaction is abandoned with a ValidationException.
                ValueConfigValue configValue = ConfigService.GetConfig(new ValueConfig(), typeof(ResidentBill));
                if (configValue == null)
                    throw new ValidationException("未配置是否生成驻厂检验值，请检查规则配置".L10N());

                foreach (ResidentBillDetail detail in billBase.BillDetails)
                {
                    // IsEnable mirrors IsSuitable, so unsuitable items are skipped by
                    // MatchInspectionResult and ignored as failures by MatchBillResult.
                    if (detail.IsSuitable)
                        detail.IsEnable = true;
                    if (!detail.IsSuitable)
                        detail.IsEnable = false;

                    // Row count is the smaller of the sampling quantity and the configured
                    // quantity: SamplingQty 8 with Qty 5 gives 5 blank rows. Details that already
                    // have values, and defect items, get none.
                    if (detail.ValueList.Count == 0 && detail.CheckTag == CheckTag.UsualItem)
                        detail.ValueList.AddRange(BuildResidentValues(Math.Min((int)detail.SamplingQty, (int)configValue.Qty)));
                }
                RepositoryFactory.Save(billBase);
                scope.Complete();
                return bill;
            }
        }

        /// <summary>
        /// Creates num empty value rows. Zero or a negative num gives an empty list.
        /// </summary>
        private EntityList<ResidentValue> BuildResidentValues(int num)
        {
            EntityList<ResidentValue> list = new EntityList<ResidentValue>();
            for (int i = 0; i < num; i++)
            {
                list.Add(new ResidentValue());
            }
            return list;
        }

        /// <summary>
        /// Scores one detail in memory, without saving. A null DefectQty first clears the result,
        /// and disabled details then stop. For ordinary items the defect count is recomputed from
        /// the value rows according to which limits exist; the count is then judged against Re and
        /// Ac.
        /// </summary>
        [IgnoreProxy]
        public virtual void MatchInspectionResult(ResidentBillDetail detail)
        {
            if (detail == null) throw new ArgumentNullException("detail");
            if (detail.DefectQty == null) detail.InspectionResult = null;
            if (!detail.IsEnable) return;
            if (detail.CheckTag == CheckTag.UsualItem)
            {
                bool hasLimitLow = detail.LimitLow != null;
                CompareType? limitLowCompareValue = detail.LimitLowCompare;
                bool hasLimitMax = detail.LimitMax != null;
                CompareType? limitMaxCompareValue = detail.LimitMaxCompare;
                // With both limits the two-sided overload runs, with only the low limit the low
                // check, and with only the high limit the high check. With neither limit,
                // DefectQty is left as it is.
                if (hasLimitLow && hasLimitMax)
                {
                    CalDefectQty(detail, limitLowCompareValue, limitMaxCompareValue);
                }
                else if (hasLimitLow && !hasLimitMax)
                {
                    CalDefectQty(detail, limitLowCompareValue);
                }
                else if (!hasLimitLow && hasLimitMax)
                {
                    CalculateDefectQty(detail, limitMaxCompareValue);
                }
            }
            // Example with Ac 1 and Re 2: a count of 2 or more fails, and 0 or 1 qualifies. A
            // count strictly between Ac and Re leaves no result. A null DefectQty matches none of
            // the lifted comparisons, so the result stays null.
            if (detail.DefectQty >= detail.Re)
                detail.InspectionResult = InspectionResult.Fail;
            else if (detail.DefectQty <= detail.Ac)
                detail.InspectionResult = InspectionResult.Qualified;
            else if (detail.DefectQty > detail.Ac && detail.DefectQty < detail.Re)
                detail.InspectionResult = null;
        }

        /// <summary>
        /// Counts values that break an upper-only limit. With LessThan, a value equal to LimitMax
        /// is a defect; with LessOrEqual, only larger values are. With LimitMax 10, values 9, 10,
        /// 11 give 2 and 1 respectively. Null values never count, all-empty values give a null
        /// count, and any other compare type leaves DefectQty unchanged.
        /// </summary>
        private void CalculateDefectQty(ResidentBillDetail detail, CompareType? limitMaxCompareValue)
        {
            if (detail.ValueList.All(p => p.CheckValue == null))
                detail.DefectQty = null;
            else if (limitMaxCompareValue == CompareType.LessThan)
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue >= f.ResidentBillDetail.LimitMax);
            else if (limitMaxCompareValue == CompareType.LessOrEqual)
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue > f.ResidentBillDetail.LimitMax);
        }
        /// <summary>
        /// Lower-only counterpart: GreaterThan treats a value equal to LimitLow as a defect, while
        /// GreaterOrEqual counts only smaller values. With LimitLow 5, values 4, 5, 6 give 2 and 1.
        /// The same rules for nulls and other compare types apply.
        /// </summary>
        private void CalDefectQty(ResidentBillDetail detail, CompareType? limitLowCompareValue)
        {
            if (detail.ValueList.All(p => p.CheckValue == null))
                detail.DefectQty = null;
            else if (limitLowCompareValue == CompareType.GreaterThan)
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue <= f.ResidentBillDetail.LimitLow);
            else if (limitLowCompareValue == CompareType.GreaterOrEqual)
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue < f.ResidentBillDetail.LimitLow);
        }

        /// <summary>
        /// Two-sided check covering the four mixes of strict and inclusive bounds; a value outside
        /// either bound counts once. With range 5 to 10 and values 4, 5, 10, 11, both-inclusive
        /// gives 2 and both-strict gives 4. Any other combination leaves DefectQty unchanged.
        /// </summary>
        private void CalDefectQty(ResidentBillDetail detail, CompareType? limitLowCompareValue, CompareType? limitMaxCompareValue)
        {
            if (detail.ValueList.All(p => p.CheckValue == null))
                detail.DefectQty = null;
            else if (limitLowCompareValue == CompareType.GreaterOrEqual && limitMaxCompareValue == CompareType.LessOrEqual)
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue < f.ResidentBillDetail.LimitLow
                    || f.CheckValue > f.ResidentBillDetail.LimitMax);
            else if (limitLowCompareValue == CompareType.GreaterThan && limitMaxCompareValue == CompareType.LessThan)
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue <= f.ResidentBillDetail.LimitLow
                    || f.CheckValue >= f.ResidentBillDetail.LimitMax);
            else if (limitLowCompareValue == CompareType.GreaterThan && limitMaxCompareValue == CompareType.LessOrEqual)
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue <= f.ResidentBillDetail.LimitLow
                    || f.CheckValue > f.ResidentBillDetail.LimitMax);
            else if (limitLowCompareValue == CompareType.GreaterOrEqual && limitMaxCompareValue == CompareType.LessThan)
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue < f.ResidentBillDetail.LimitLow
                    || f.CheckValue >= f.ResidentBillDetail.LimitMax);
        }

        /// <summary>
        /// Derives the bill result from its details in memory. Merged bills and bills with no
        /// details are left untouched. If no detail has a result and at least one is enabled, the
        /// bill has no result. Otherwise any enabled failed detail fails the bill, and anything
        /// else qualifies it, including the case where every detail is disabled.
        /// </summary>
        [IgnoreProxy]
        public virtual void MatchBillResult(ResidentBill bill)
        {
            if (bill == null) throw new ArgumentNullException("bill");
            if (bill.MergeState == MergeState.Merged) return;
            if (bill.DetailList.Count > 0)
            {
                // A bill that has a master and IsMerge set keeps its current result.
                if (bill.MasterBillId != null && bill.IsMerge) return;
                bool noDetailResult = bill.DetailList.All(p => p.InspectionResult == null);
                bool anyDetailEnabled = bill.DetailList.Any(p => p.IsEnable);
                if (noDetailResult && anyDetailEnabled)
                    bill.InspectionResult = null;
                else if (bill.DetailList.Any(p => p.IsEnable && p.InspectionResult == InspectionResult.Fail))
                {
                    bill.InspectionResult = InspectionResult.Fail;
                }
                else
                {
                    bill.InspectionResult = InspectionResult.Qualified;
                }
            }
        }


        /// <summary>
        /// Submits a bill inside one transaction. It folds in the database copy, stamps dates and
        /// inspector, sets Qualify, opens a failed-list audit on a Fail result, saves, copies the
        /// outcome to child bills and writes defect statistics. The failed-audit workflow starts
        /// only after the scope has been completed and disposed.
        /// </summary>
        public virtual ResidentBill Sumbit(ResidentBill bill)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName))
            {
                try
                {
                    // GetAllBillInfo adds value rows and details that exist in the database but
                    // are absent from the incoming graph, so the save below keeps them.
                    bill = GetAllBillInfo(bill);
                    EntityRepository repository = bill.GetRepository() as EntityRepository;

                    // A begin time set earlier by SaveReport is kept. It is filled from the
                    // database clock only when missing.
                    if (bill.InspectDateBegin == null)
                        bill.InspectDateBegin = repository.GetDbTime();

                    // Qualify is the submitted status, separate from InspectionResult.
                    // GetDetailList and ChangeAllStandardVersion test for it.
                    bill.InspectionStatus = InspectionStatus.Qualify;
                    bill.InspectDateEnd = repository.GetDbTime();
                    bill.InspectorId = AppRuntime.IdentityId;

                    RecordRuleStage(bill);

                    // The audit Id is stored on the bill before saving, so SubmitChildBillsValue
                    // can pass it to the child bills.
                    if (bill.InspectionResult == InspectionResult.Fail)
                    {
                        bill.FailedListAuditId = AddFailedListAudit(bill, bill.WarehouseId);
                    }

                    foreach (ResidentBillDetail detail in bill.DetailList)
                    {
                        // Every value row that is not new is marked Modified, so the save writes
                        // all of them.
                        foreach (ResidentValue value in detail.ValueList)
                        {
                            if (value.PersistenceStatus != PersistenceStatus.New)
                                value.PersistenceStatus = PersistenceStatus.Modified;
                        }
                    }
                    RepositoryFactory.Save(bill);
                    // Children and defect rows are written after the bill save and use the
                    // InspectDateEnd and FailedListAuditId set above.
                    SubmitChildBillsValue(bill);
                    RecordDefectsToDetails(bill);
                    scope.Complete();
                }
                catch (Exception e)
                {
                    // On a validation failure, the in-memory status goes back to Inspecting.
                    // Complete is never reached, so the transaction is not committed, and the
                    // exception is rethrown in every case.
                    if (e.GetBaseException() is ValidationException)
                    {
                        bill.InspectionStatus = InspectionStatus.Inspecting;
                    }
                    throw;
                }
            }
            if (bill.InspectionResult == InspectionResult.Fail)
            {
                //创建相应的工作流
                StartFailedAuditWorkFlow(bill);
            }
            return bill;
        }


        private void RecordDefectsToDetails(ResidentBill bill)
        {
            foreach (ResidentBillDetail detail in bill.DetailList)
            {
                if (detail.DefectCodes.IsNotEmpty())
                {
                    var iyear = bill.InspectDateEnd.Value.Year;
                    var imonth = bill.InspectDateEnd.Value.Month;
                    var iday = bill.InspectDateEnd.Value.Day;
                    var iweek = GetWeekOfYear(bill.InspectDateEnd.Value);
                    var idate = bill.InspectDateEnd.Value.Date;
                    foreach (var defectid in detail.DefectCodes.Split(','))
                    {
                        //创建缺陷统计实体
                        double iddefectid = Convert.ToDouble(defectid);
                        DefectsInResBillDtls detailsitem = new DefectsInResBillDtls();
                        detailsitem.GenerateId();
                        detailsitem.Year = iyear;
                        detailsitem.Month = imonth;
                        detailsitem.Day = iday;
                        detailsitem.Week = iweek;
                        detailsitem.InspectionDate = idate;
                        detailsitem.BillId = bill.Id;
                        detailsitem.ItemId = bill.ItemId;
                        detailsitem.SupplierId = bill.SupplierId;
                        detailsitem.BillDetailId = detail.Id;
                        detailsitem.DefectId = iddefectid;
                        RepositoryFactory.Save(detailsitem);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the master's outcome to every child bill and saves each one: result, Qualify
        /// status, current user as inspector, end date and audit Id.
        /// </summary>
        private void SubmitChildBillsValue(ResidentBill resBill)
        {
            if (resBill.ResidentChildBillList.Count > 0)
                resBill.ResidentChildBillList.ForEach(a =>
                {
                    a.InspectionResult = resBill.InspectionResult;
                    a.InspectionStatus = InspectionStatus.Qualify;
                    a.InspectorId = AppRuntime.IdentityId;
                    a.InspectDateEnd = resBill.InspectDateEnd;
                    a.FailedListAuditId = resBill.FailedListAuditId;
                    RepositoryFactory.Save(a);
                });
        }

        /// <summary>
        /// Starts inspection on child bills. Only children still UnInspected take the bill's
        /// status, inspector and begin date, so a child already in progress keeps its own values.
        /// </summary>
        public virtual void SaveChildrenValue(ResidentBill bill)
        {
            if (!(bill.ResidentChildBillList.Count > 0)) return;
            foreach (ResidentBill child in bill.ResidentChildBillList)
            {
                if (child.InspectionStatus != InspectionStatus.UnInspected)
                    continue;
                child.InspectionStatus = bill.InspectionStatus;
                child.InspectorId = bill.InspectorId;
                child.InspectDateBegin = bill.InspectDateBegin;
                RepositoryFactory.Save(child);
            }
        }

        /// <summary>
        /// Links each bill to the master by Id and marks it merged. The master must already have
        /// its Id, which MergeBill generates before calling this.
        /// </summary>
        public virtual void MergeMethod(List<ResidentBill> data, ResidentBill tempEntity)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName))
            {
                foreach (ResidentBill bill in data)
                {
                    bill.MasterBillId = tempEntity.Id;
                    bill.IsMerge = true;
                    bill.MergeState = MergeState.Merged;
                    RepositoryFactory.Save(bill);
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// Dissolves whole merges given master bills. Only if none of the bills has a MasterBillId
        /// are all their children reset to UnMerged and UnInspected and each master deleted. If any
        /// bill in the list is itself a child, nothing changes, though the scope still completes.
        /// </summary>
        public virtual void CancelMergeMethod(List<ResidentBill> data)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName))
            {
                if (data.All(p => p.MasterBillId == null))
                {
                    foreach (ResidentBill bill in data)
                    {
                        EntityList<ResidentBill> childBills = GetChildBills(bill.Id);
                        childBills.ForEach(p =>
                        {
                            p.MasterBillId = null;
                            p.IsMerge = false;
                            p.MergeState = MergeState.UnMerged;
                            p.InspectionStatus = InspectionStatus.UnInspected;
                        });
                        // The master is deleted and its children saved within the same
                        // transaction.
                        bill.PersistenceStatus = PersistenceStatus.Deleted;
                        RepositoryFactory.Save(bill);
                        RepositoryFactory.Save(childBills);
                    }
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// Removes one child from its merge; the bill must have a master. Its link is cleared and
        /// saved first, so the query below returns only the remaining children.
        /// </summary>
        public virtual void CancelMergeMethod(ResidentBill bill)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName))
            {
                var masterBillId = bill.MasterBillId;
                ResidentBill masterBill = RF.GetById<ResidentBill>(masterBillId);
                bill.IsMerge = false;
                bill.MasterBillId = null;
                bill.MergeState = MergeState.UnMerged;
                RepositoryFactory.Save(bill);

                EntityList<ResidentBill> childBills = GetChildBills(masterBill.Id);
                // With one child or none left, the merge is dissolved. The remaining child is
                // reset to UnMerged and UnInspected, and the master is marked Deleted, which the
                // save below applies.
                if (childBills.Count <= 1)
                {
                    childBills.ForEach(p =>
                    {
                        p.MasterBillId = null;
                        p.IsMerge = false;
                        p.MergeState = MergeState.UnMerged;
                        p.InspectionStatus = InspectionStatus.UnInspected;
                    });
                    masterBill.PersistenceStatus = PersistenceStatus.Deleted;
                    RepositoryFactory.Save(childBills);
                }
                else
                {
                    // Otherwise the master shrinks: its Qty drops by the removed bill's Qty, and
                    // AsnNo and BatchNo are rebuilt from the remaining children. Children of 100,
                    // 150 and 50 make a master of 300; removing the 50 leaves 250.
                    masterBill.Qty = masterBill.Qty - bill.Qty;
                    masterBill.AsnNo = String.Join(",",
                        childBills.Where(p => p.AsnNo.IsNotEmpty()).Select(p => p.AsnNo).Distinct());
                    masterBill.BatchNo = String.Join(",",
                        childBills.Where(p => p.BatchNo.IsNotEmpty()).Select(p => p.BatchNo).Distinct());
                }
                RepositoryFactory.Save(masterBill);
                scope.Complete();
            }
        }

        /// <summary>
        /// Returns the bills linked to the given master Id.
        /// </summary>
        public virtual EntityList<ResidentBill> GetChildBills(double? id)
        {
            return this.Query<ResidentBill>().Where(p => p.MasterBillId == id).ToList();
        }
        /// <summary>
        /// True when any of the given bills is the master of another bill. All bills that have any
        /// master are loaded once and searched in memory.
        /// </summary>
        public virtual bool HasChildBill(List<ResidentBill> dataList)
        {
            IEnumerable<double> idList = dataList.Select(q => q.Id);
            EntityList<ResidentBill> list = Query<ResidentBill>().Where(p => p.MasterBillId != null).ToList();
            if (list.Count == 0)
                return false;
            foreach (var id in idList)
            {
                if (list.Any(p => p.MasterBillId == id))
                    return true;
            }
            return false;
        }

        public virtual EntityList<ResidentBill> ResidentBillHasItem(double itemId)
        {
            return this.Query<ResidentBill>().Where(
                p => p.ItemId == itemId).ToList();
        }

        public virtual EntityList<ResidentBill> ResidentBillHasSupplier(double supplierId)
        {
            return this.Query<ResidentBill>().Where(
                p => p.SupplierId == supplierId).ToList();
        } 

        /// <summary>
        /// Uses a count query to tell whether any bill uses the inspection mode.
        /// </summary>
        public virtual bool ResidentBillHasInspectionMode(double modeId)
        {
            var q = Query<ResidentBill>();
            q.Where(p => p.InspectionModeId == modeId);
            return q.Count() > 0;
        }

        /// <summary>
        /// Merges the database copy of a bill into the edited graph and returns the edited bill
        /// itself. A database row is added only when the graph neither holds it nor lists it as
        /// deleted, so edits and deletions in the graph take precedence. A bill not found in the
        /// database is returned unchanged.
        /// </summary>
        public virtual ResidentBill GetAllBillInfo(ResidentBill bill)
        {
            ResidentBill AllBill = RF.GetById<ResidentBill>(bill.Id,
                new EagerLoadOptions().LoadWith(ResidentBill.DetailListProperty).LoadWith(ResidentBillDetail.ValueListProperty));
            if (AllBill == null) return bill;

            foreach (ResidentBillDetail billDetail in bill.DetailList)
            {
                if (billDetail.CheckTag == CheckTag.UsualItem)
                {
                    ResidentBillDetail dbBillDetail = AllBill.DetailList.FirstOrDefault(p => p.Id == billDetail.Id);
                    if (dbBillDetail != null)
                    {
                        foreach (ResidentValue srcValue in dbBillDetail.ValueList)
                        {
                            if (billDetail.ValueList.All(p => p.Id != srcValue.Id) && billDetail.ValueList.DeletedList.All(p => Convert.ToDouble(p.GetId()) != srcValue.Id))
                                billDetail.ValueList.Add(srcValue);
                        }
                    }
                    // Value rows of each ordinary detail are renumbered 1..n in their current
                    // Index order, so Index values 2, 5, 7 become 1, 2, 3.
                    var sortlist = billDetail.ValueList.ToList();
                    sortlist.Sort((x, y) => x.Index.CompareTo(y.Index));
                    for (int i = 0; i < sortlist.Count; i++)
                    {
                        sortlist[i].Index = i + 1;
                    }
                }
            }

            // Database details that are neither in the graph nor deleted from it are appended,
            // defect items included.
            foreach (ResidentBillDetail srcBillDetail in AllBill.DetailList)
            {
                if (bill.DetailList.All(x => x.Id != srcBillDetail.Id) && bill.DetailList.DeletedList.All(x => Convert.ToDouble(x.GetId()) != srcBillDetail.Id))
                    bill.DetailList.Add(srcBillDetail);
            }
            return bill;
        }

        /// <summary>
        /// Rebuilds a bill that has not been submitted against new standard versions. It looks up
        /// the item standard for ProductStandardVer and the category standard for
        /// CategoryStandardVer, discards all details and values, regenerates the details and adds
        /// numbered blank value rows before saving. A submitted bill raises a ValidationException.
        /// </summary>
        public virtual ResidentBill ChangeAllStandardVersion(ResidentBill residentbill)
        {
            ResidentBill rsbillbase = RF.GetById<ResidentBill>(residentbill.Id);
            if (rsbillbase != null && rsbillbase.InspectionStatus == InspectionStatus.Qualify)
            {
                throw new ValidationException("该单据已被提交，请退出");
            }

            StandardsController stdcontroller = AppRuntime.Service.Resolve<StandardsController>();
            residentbill.ItemStandardId = stdcontroller.GetItemInspStandards(InspectionType.Resident, residentbill.ItemId, residentbill.ProductStandardVer).FirstOrDefault()?.Id;
            ItemCategoryRelation QualityItemCategory = AppRuntime.Service.Resolve<ItemController>().GetQualityCategory(residentbill.ItemId);
            // Without a quality category the call fails, except that a bill with no loaded Item
            // returns null without saving.
            if (QualityItemCategory == null || QualityItemCategory.ItemCategory == null)
            {
                if (residentbill.Item == null)
                    return null;
                throw new ValidationException("产品{0}[{1}]尚未维护质量分类".L10nFormat(residentbill.Item.Code, residentbill.Item.Name));
            }
            residentbill.CategoryStandardId = stdcontroller.GetCategoryInspStandards(QualityItemCategory.ItemCategoryId.Value, InspectionType.Resident, residentbill.CategoryStandardVer).FirstOrDefault()?.Id;

            // Values are cleared before their details. Because the list was just emptied, the
            // AddRange below always runs.
            residentbill.DetailList.ForEach(p => p.ValueList.Clear());
            residentbill.DetailList.Clear();

            var residetDetailList = GetBillDetail(residentbill).BillDetails.OfType<ResidentBillDetail>();
            if (residentbill.DetailList.Count == 0)
                residentbill.DetailList.AddRange(residetDetailList);

            ValueConfigValue configValue = ConfigService.GetConfig(new ValueConfig(), typeof(ResidentBill));

            foreach (ResidentBillDetail detail in residentbill.BillDetails)
            {
                int index = 1;
                if (detail.IsSuitable)
                    detail.IsEnable = true;
                if (!detail.IsSuitable)
                    detail.IsEnable = false;
                if (detail.CheckTag == CheckTag.DefectItem) continue;

                // Each ordinary detail gets the smaller of SamplingQty and the configured Qty in
                // blank rows, numbered from 1 per detail because index is reset on every pass.
                detail.ValueList.AddRange(BuildResidentValues(Math.Min((int)detail.SamplingQty, (int)configValue.Qty)));
                detail.ValueList.ForEach(a => a.Index = index++);

            }
            RepositoryFactory.Save(residentbill);
            return residentbill;
        }

        /// <summary>
        /// Merges the given bills into a new master bill. It loads them, validates the merge and
        /// builds the master from one loaded bill with a new number, summed Qty and joined batch
        /// and AsnNo values. One transaction then saves the master and links the sources to it. An
        /// empty id list applies no Id filter.
        /// </summary>
        public virtual ResidentBill MergeBill(List<double> ids)
        {
            IEntityQueryer<ResidentBill> residentController = this.Query<ResidentBill>();
            if (ids.Count > 0) residentController.Where(ExpressionEx.CreateContainsExpression<ResidentBill>(ids, "x", "Id"));
            EntityList<ResidentBill> resList = residentController.ToList();
            // Sorting by creation date lets MergeValidate compare the first and last dates.
            List<ResidentBill> orderList = resList.OrderBy(p => p.CreateDate).ToList();

            MergeValidate(orderList);
            ResidentBill temptEntity = new ResidentBill();
            // The clone source is the first bill in query order, not necessarily the earliest.
            // Fields that must differ are overwritten below.
            temptEntity.Clone(resList.FirstOrDefault());
            temptEntity.GenerateId();
            temptEntity.No = GetResidentBillNo();
            // Bills with Qty 100 and 50, each with BatchNo "B1", give Qty 150 and BatchNo "B1".
            // Empty values are skipped.
            temptEntity.Qty = orderList.Sum(p => p.Qty);
            temptEntity.BatchNo = string.Join(",", orderList.Where(p => p.BatchNo.IsNotEmpty()).Select(p => p.BatchNo).Distinct());
            temptEntity.AsnNo = string.Join(",", orderList.Where(p => p.AsnNo.IsNotEmpty()).Select(p => p.AsnNo).Distinct());
            temptEntity.IsMerge = false;
            // Standards and versions are cleared, so WritingReport initialises them for the
            // master.
            temptEntity.ItemStandardId = null;
            temptEntity.CategoryStandardId = null;
            temptEntity.ProductStandardVer = null;
            temptEntity.CategoryStandardVer = null;
            temptEntity.InspectionStatus = InspectionStatus.UnInspected;
            // RemergeBill marks the new master, while MergeMethod sets its sources to Merged.
            temptEntity.MergeState = MergeState.RemergeBill;
            temptEntity.PersistenceStatus = PersistenceStatus.New;
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName))
            {
                RepositoryFactory.Save(temptEntity);
                MergeMethod(orderList, temptEntity);
                scope.Complete();
            }
            return temptEntity;
        }
        /// <summary>
        /// Rejects a merge that spans too many days, mixes differing bills, or includes a bill that
        /// is already a master. With 3 days allowed, bills created on the 1st and the 5th differ by
        /// 4 days and fail. Only dates are compared, and the list must be non-empty and ordered by
        /// CreateDate.
        /// </summary>
        private void MergeValidate(List<ResidentBill> dataList)
        {
            int days = GetMergeBillsDays(typeof(ResidentBill));
            if ((dataList.LastOrDefault().CreateDate.Date - dataList.FirstOrDefault().CreateDate.Date) > new TimeSpan(days, 0, 0, 0))
                throw new ValidationException("合并的单据跨越天数不能大于{0}天".L10nFormat(days));

            // All bills must share BatchNo, ItemId, SupplierId and InspectionModeId. Anonymous
            // types compare by value, so more than one distinct entry means a mix.
            var compareItems = dataList.Select(p => new { p.BatchNo, p.ItemId, p.SupplierId, p.InspectionModeId }).Distinct().ToList();
            if (compareItems.Count > 1)
                throw new ValidationException("同供应商同物料的在不同检验方式或者不同批次时，不可合并检验单进行检验".L10N());
            if (HasChildBill(dataList))
                throw new ValidationException("合并的单据中存在子单据，请撤销后再执行合并单据操作".L10N());
        }

        /// <summary>
        /// Saves progress on a bill. The first save of an UnInspected bill moves it to Inspecting,
        /// records the current user and database time as start, and starts its untouched child
        /// bills the same way. Every save then folds in database rows and saves the bill.
        /// </summary>
        public virtual void SaveReport(ResidentBill bill)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName))
            {
                if (bill.InspectionStatus == InspectionStatus.UnInspected)
                {
                    bill.InspectionStatus = InspectionStatus.Inspecting;
                    bill.InspectorId = AppRuntime.IdentityId;
                    bill.InspectDateBegin = RepositoryFactory.Find(bill.GetType()).GetDbTime();
                    SaveChildrenValue(bill);
                }
                bill = GetAllBillInfo(bill);
                RepositoryFactory.Save(bill);
                scope.Complete();
            }

        }


        /// <summary>
        /// Handles the opinion-done event for Resident bills only and stores the opinion when the
        /// bill exists. Events for other inspection types, or for missing bills, are ignored.
        /// </summary>
        public virtual void ProcessingOpinionDoneHandle(CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit.ProcessingOpinionDoneEvent e)
        {
            if (e.InspectionType == InspectionType.Resident)
            {
                ResidentBill bill = RF.GetById<ResidentBill>(e.BillId);
                if (bill != null)
                {
                    //保存不合格处理意见
                    SaveAuditOpinion(e, bill);
                }
            }
        }

        /// <summary>
        /// For a Resident bill that exists, marks its FailedListAudit as Audited and saves that
        /// audit. The bill is expected to have a FailedListAudit.
        /// </summary>
        public virtual void FinishAuditDoneHandle(CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit.FinishAuditDoneEvent e)
        {
            if (e.InspectionType == InspectionType.Resident)
            {
                ResidentBill bill = RF.GetById<ResidentBill>(e.BillId);
                if (bill != null)
                {
                    //将不合格审理单的审理状态改为已审理
                    bill.FailedListAudit.AudittingState = AudittingState.Audited;
                    RepositoryFactory.Save(bill.FailedListAudit);
                }
            }
        }
    }
}
