/*
 * Carries process sampling inspection bills from creation to submission. It numbers bills from a
 * configured rule and builds each bill's detail rows and blank sample values from the item or
 * quality-category inspection standard. It judges details and the whole bill from measured values
 * against limits and the Re/Ac counts, and merges client edits with stored rows on save.
 * Submission stamps times, records defect rows and report tallies, and raises a failed-list audit
 * and PDCA event in one transaction scope; the audit workflow or a data-sync push runs only after
 * that scope completes. Other members serve group-restricted list queries, bulk sample updates,
 * and work-order checks that create bills, notify users or block on missing qualified bills.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Context;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.DataAuth;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.DataTrace.PushMsg.SamplingInspBill;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.PatrolInspBills;
using CYVIVO.EventMessages.PDCA;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.PQC.Common;
using CYVIVO.PQC.Configs;
using CYVIVO.PQC.Reports;
using CYVIVO.QMS.AuditFailedList;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.Standards;
using CYVIVO.Services;
using CYVIVO.Security;
using CYVIVO.Signature;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Core.FeiShu;
using CYVIVO.Core.Inspections;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.MED.Core.Signature;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Tech.Processs;
using static CYVIVO.Resources.Employees.Employee;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Organizations;
using OrganizationConfig = CYVIVO.Core.FeiShu.OrganizationConfig;

namespace CYVIVO.PQC.SamplingInspBills
{
    public partial class SamplingInspBillController : BillController, ISamplingInspBill
    {
        /// <summary>
        /// 产品未维护质量分类提示
        /// </summary>
        private const string itemNoQuality = "产品{0}[{1}]尚未维护质量分类";

        /// <summary>
        /// 获取InspBill单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetSamplingInspBillNo()
        {
            //专用规则配置查找
            NoConfigValue config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(),
                typeof(SamplingInspBill));
            // The rule config must exist and carry a BacodeRule; either one missing stops number
            // generation with a ValidationException instead of producing an empty number.
            if (config == null || config.BacodeRule == null)
            {
                throw new ValidationException("未找到PQC抽检单号生成规则，请检查规则配置".L10N());
            }
            else
            {
                // Requests a segment of exactly one number from the number rule service and takes
                // its first entry, which is null if the segment comes back empty.
                return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
            }
        }

        /// <summary>
        /// Each filter is added only when its criteria field is set, so an empty criteria returns
        /// every detail row, subject to paging; the item-name filter is a substring match.
        /// </summary>
        public virtual EntityList<SamplingInspBillDetail> GetSamplingInspDetails(SamplingInspBillDetailCriteria criteria, PagingInfo pagingInfo = null)
        {
            var query = Query<SamplingInspBillDetail>();
            query.WhereIf(criteria.SamplingInspBillId.HasValue, p => p.SamplingInspBillId == criteria.SamplingInspBillId);
            query.WhereIf(criteria.CheckTag.HasValue, p => p.CheckTag == criteria.CheckTag);
            query.WhereIf(criteria.InspectItemName.IsNotEmpty(), p => p.InspectItemName.Contains(criteria.InspectItemName));
            query.WhereIf(criteria.InspectionResult.HasValue, p => p.InspectionResult == criteria.InspectionResult);
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual SamplingInspBill WritingReport(double billId)
        {
            // Works in one transaction scope on the PQC connection. A bill that already has a
            // standard and has been started is only tidied and saved. Any other bill gets its
            // standard version initialised and its detail rows rebuilt from the standard.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                SamplingInspBill bill = GetById<SamplingInspBill>(billId);
                bill.IsShow = GetSamplingInspIsShowFillCommand();
                //查看判定标准不为空的时候直接回填返回数据
                if (bill.ItemStandardId != null || bill.CategoryStandardId != null)
                {
                    foreach (SamplingInspBillDetail item in bill.DetailList)
                    {
                        // Rows with CheckTag 0 whose samples all lack a check value have their
                        // defect count and result cleared, so a stale judgement does not survive
                        // when nothing was measured. A row with no sample values also matches,
                        // because All is true on an empty list.
                        if (item.ValueList.All(p => !p.CheckValue.HasValue) && item.CheckTag == 0)
                        {
                            item.DefectQty = null;
                            item.InspectionResult = null;
                        }
                    }
                    // Only bills past NotInsepcted return here. A bill that has a standard but was
                    // never started falls through, and its details are rebuilt below.
                    if (bill.InspectionStatus != InspectionStatus.NotInsepcted)
                    {
                        RF.Save(bill);
                        scope.Complete();
                        return bill;
                    }
                }
                SetInitStandardVer(bill);
                IList<InspectionStandardDetailBase> standardDetails = GetStandardDetails(bill);
                // The error carries the most specific context available: the process name first,
                // then the inspection mode name, then only the bill number and item.
                if (standardDetails.Count < 1)
                {
                    if (bill.ProcessId.HasValue)
                    {
                        throw new ValidationException("{0}单据 {1}产品 {2}工序未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name, bill.Process.Name));
                    }
                    else if (bill.InspectionMode != null)
                    {
                        throw new ValidationException("{0}单据 {1}产品 {2}检验方式未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name, bill.InspectionMode.Name));
                    }
                    else
                    {
                        throw new ValidationException("{0}单据{1}产品未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name));
                    }
                }

                // Clearing before adding makes a rebuild replace the rows instead of appending to
                // them. BuildDetails repeats the standard lookup and runs its own empty check
                // after filtering by process.
                bill.BillDetails.Clear();
                bill.BillDetails.AddRange(BuildDetails(bill));
                RF.Save(bill);
                scope.Complete();

                return bill;
            }
        }

        public virtual SamplingInspBill Submit(SamplingInspBill bill)
        {
            // Whether signing is needed is decided outside the transaction scope, keyed on this
            // entity type, the submit command name and platform 2.
            SignatureData data = new SignatureData()
            {
                EntityType = typeof(SamplingInspBill).FullName,
                ParentType = typeof(SamplingInspBill).FullName,
                CommandName = "提交",
                Platform = 2,
            };

            bool isNeedToSign = AppRuntime.Service.Resolve<SignCmdPermissionController>()
                                                  .CheckIsNeedToSign(data);
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                try
                {
                    // A signature record is written only when the command requires signing and the
                    // need-sign config is false; with that config true, nothing is saved here.
                    if (isNeedToSign && !GetSamplingInspBillNeedSign())
                    {
                        string moduleKey = typeof(SamplingInspBill).GetQualifiedName();
                        double[] ids = new double[] { bill.Id };
                        EntityList<SamplingInspBill> signedBills = new EntityList<SamplingInspBill>()
                        {
                            bill
                        };
                        SignatureInfo info = new SignatureInfo()
                        {
                            TraceId = LogContext.TraceId,
                            OperatorBy = AppRuntime.IdentityId,
                            SignatureBy = AppRuntime.IdentityId,
                            ModelType = moduleKey,
                            ModelName = "过程检验",
                            ModelIds = ids,
                            Models = signedBills,
                            SignatureType = LogContext.SignatureType,
                            CommandName = "提交",
                            CommandClass = "CYVIVO.Web.PQC.SamplingInspBills.Commands.SubmitSamplingInspBillCommand",
                            ModuleKey = moduleKey,
                            ScopeKey = moduleKey
                        };

                        AppRuntime.Service.Resolve<ISignatureService>().Save(info);
                    }
                    // GetAllBillInfo re-adds stored details and values that the client omitted but
                    // did not delete, so the qualitative check below sees the complete bill and
                    // not just the edited rows.
                    bill = GetAllBillInfo(bill);
                    foreach (SamplingInspBillDetail item in bill.DetailList.Where(p => p.CheckTag == CheckTag.Qualitative))
                    {
                        // Enabled qualitative items need QuaVal filled on every sample; a single
                        // blank aborts the whole submit.
                        if (item.IsEnable && item.ValueList.Any(p => !p.QuaVal.HasValue))
                        {
                            throw new ValidationException("定性检验项目{0}为必检，样本值必须全部填写后保存".L10nFormat(item.InspectItemName));
                        }
                    }
                    EntityRepository repository = bill.GetRepository() as EntityRepository;
                    // Times come from the database clock. A begin time set by an earlier save is
                    // kept, while the end time and inspector are overwritten on every submit.
                    if (!bill.InspectDateBegin.HasValue)
                    {
                        bill.InspectDateBegin = repository.GetDbTime();
                    }
                    bill.InspectionStatus = InspectionStatus.Done;
                    bill.InspectDateEnd = repository.GetDbTime();
                    bill.InspectorId = AppRuntime.IdentityId;

                    // 记录抽检规则的调用阶段
                    RecordRuleStage(bill);

                    // The audit id is assigned before the save so that it is stored with the bill.
                    if (bill.InspectionResult == InspectionResult.Unqualified)
                    {
                        bill.FailedListAuditId = AddFailedListAudit(bill, null, bill.FactoryId);
                    }
                    RF.Save(bill);
                    // Order matters here. The bill is saved first, then the report tally and
                    // defect rows are written. BillInspSubmitted reads those defect rows back by
                    // bill id to build the PDCA event.
                    PrepareDataForReport(bill);
                    RecordDefectsToDetails(bill);
                    if (bill.InspectionResult == InspectionResult.Unqualified)
                    {
                        BillInspSubmitted(bill);
                    }
                    scope.Complete();
                }
                catch (Exception ex)
                {
                    // When the root cause is a validation failure, the caller's bill object goes
                    // back to InProcess before the rethrow. The scope ends without Complete.
                    if (ex.GetBaseException() is ValidationException)
                    {
                        bill.InspectionStatus = InspectionStatus.InProcess;
                    }
                    throw;
                }
            }

            try
            {
                // These follow-ups run after the submit's scope has completed, so an exception
                // here reaches the caller after the bill was already saved. A qualified bill
                // without a work order triggers neither one.
                if (bill.InspectionResult == InspectionResult.Unqualified)
                {
                    //单据一旦不合格，立即启动不合格审理流程
                    StartFailedAuditWorkFlow(bill);
                }
                else if (bill.InspectionResult == InspectionResult.Qualified && bill.WorkOrderId.HasValue)
                {
                    AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(new SamplingInspBillMsg() { BillId = bill.Id, WorkOrderId = bill.WorkOrderId.Value });
                }
                return bill;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 检验不良记录达到抽样单[不良记录]页面
        /// </summary>
        /// <param name="bill"></param>
        protected virtual void RecordDefectsToDetails(SamplingInspBill bill)
        {
            // Needs InspectDateEnd to be set, which Submit does before calling it. Every detail
            // with defect codes produces one saved row per code, each carrying the same date
            // parts, week, and bill, item and workshop ids.
            foreach (var item in bill.DetailList)
            {
                if (item.DefectCodes.IsNotEmpty())
                {
                    int year = bill.InspectDateEnd.Value.Year;
                    int month = bill.InspectDateEnd.Value.Month;
                    int day = bill.InspectDateEnd.Value.Day;
                    int week = GetWeekOfYear(bill.InspectDateEnd.Value);
                    DateTime inspectDate = bill.InspectDateEnd.Value.Date;
                    foreach (var defectCode in item.DefectCodes.Split(','))
                    {
                        double defectId = Convert.ToDouble(defectCode);
                        DefectsInSamplBillDtls record = new DefectsInSamplBillDtls();
                        record.GenerateId();
                        record.Year = year;
                        record.Month = month;
                        record.Day = day;
                        record.Week = week;
                        record.InspectionDate = inspectDate;
                        record.BillId = bill.Id;
                        record.ItemId = bill.ItemId;
                        record.WorkShopId = bill.WorkShopId;
                        record.BillDetailId = item.Id;
                        record.DefectId = defectId;
                        RF.Save(record);
                    }
                }
            }
        }
        protected virtual void BillInspSubmitted(SamplingInspBill bill)
        {
            // Builds the event from the defects recorded for this bill and hands it to the PDCA
            // report service.
            CreatePdcaReportEvent ev = CreatePdcaReportSubmittedEvent(bill);
            AppRuntime.Service.Resolve<ICreatePdcaReportEvent>().GeneratePdcaReport(ev);
        }
        private CreatePdcaReportEvent CreatePdcaReportSubmittedEvent(SamplingInspBill bill)
        {
            // Defects are joined through DefectsInSamplBillDtls for this bill and made distinct,
            // so a defect recorded on several details appears once.
            EntityList<Defects.Defect> defects = Query<Defects.Defect>()
                .Join<DefectsInSamplBillDtls>((it, p) => it.Id == p.DefectId && p.BillId == bill.Id)
                .Distinct().ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            // CreatePdcaEventInfo fills the common fields first; the factory, workshop, line and
            // work group ids assigned afterwards replace anything it set for them.
            CreatePdcaReportEvent ev = CreatePdcaEventInfo(bill, defects);
            ev.FactoryId = bill.FactoryId;
            ev.WorkShopId = bill.WorkShopId;
            ev.LineId = bill.LineId;
            ev.WorkGroupId = bill.WorkGroupId;
            return ev;
        }
        protected virtual void PrepareDataForReport(SamplingInspBill bill)
        {
            // The tally needs the item's quality category plus a workshop, line and work group on
            // the bill; if any of them is missing, the bill is not counted at all.
            ItemCategoryRelation category = AppRuntime.Service.Resolve<ItemController>().GetQualityCategory(bill.ItemId, CategoryType.QualityCategory);

            if (category == null || !category.ItemCategoryId.HasValue || !bill.WorkShopId.HasValue || !bill.LineId.HasValue || !bill.WorkGroupId.HasValue) { return; }

            // Looks up the record for this bill's combination and today's date. When none exists,
            // a new row is saved and then filled by WriteReportData; otherwise UpdateReportData
            // only raises the counters.
            PrepareDataForSamplBillReport result = AppRuntime.Service.Resolve<PqcBillReportController>().GetReportRecord(bill, category.ItemCategoryId.Value, DateTime.Today);
            if (result == null)
            {
                PrepareDataForSamplBillReport prepareData = new PrepareDataForSamplBillReport();
                prepareData.ItemId = bill.ItemId;
                prepareData.ItemCategoryId = category.ItemCategoryId.Value;
                prepareData.WorkShopId = bill.WorkShopId.Value;
                prepareData.LineId = bill.LineId.Value;

                // The process is optional on the bill; without it, the new record's ProcessId
                // stays at its default.
                if (bill.ProcessId.HasValue)
                {
                    prepareData.ProcessId = bill.ProcessId.Value;
                }
                prepareData.WorkGroupId = bill.WorkGroupId.Value;

                RF.Save(prepareData);
                WriteReportData(bill, prepareData);
            }
            else
            {
                UpdateReportData(bill, result);
            }
        }

        private void WriteReportData(SamplingInspBill bill, PrepareDataForSamplBillReport report)
        {
            // A counter below 1 becomes 1 and any other increases by one, so TotalQty 0 gives 1
            // and 4 gives 5. Year, month, day, week and date are taken from InspectDateEnd.
            int totalQty = report.TotalQty < 1 ? 1 : report.TotalQty + 1;
            int year = bill.InspectDateEnd.Value.Year;
            int month = bill.InspectDateEnd.Value.Month;
            int day = bill.InspectDateEnd.Value.Day;
            int week = GetWeekOfYear(bill.InspectDateEnd.Value);
            DateTime inspectDate = bill.InspectDateEnd.Value.Date;
            var update = DB.Update<PrepareDataForSamplBillReport>()
                .Set(p => p.TotalQty, totalQty)
                .Set(p => p.Year, year)
                .Set(p => p.Month, month)
                .Set(p => p.Day, day)
                .Set(p => p.Week, week)
                .Set(p => p.InspectionDate, inspectDate);
            // Only the pass or fail counter that matches the result is raised; a bill with no
            // result adds to the total only.
            if (bill.InspectionResult == InspectionResult.Qualified)
            {
                int passQty = report.PassQty < 1 ? 1 : report.PassQty + 1;
                update.Set(p => p.PassQty, passQty);
            }
            else if (bill.InspectionResult == InspectionResult.Unqualified)
            {
                int failQty = report.FailQty < 1 ? 1 : report.FailQty + 1;
                update.Set(p => p.FailQty, failQty);
            }
            // Runs as a direct update statement on the record's id, separate from the entity
            // object passed in.
            update.Where(p => p.Id == report.Id).Execute();
        }

        private void UpdateReportData(SamplingInspBill bill, PrepareDataForSamplBillReport result)
        {
            // Counts the same way as WriteReportData but leaves the existing record's date fields
            // as they were.
            int totalQty = result.TotalQty < 1 ? 1 : result.TotalQty + 1;
            var update = DB.Update<PrepareDataForSamplBillReport>()
                .Set(p => p.TotalQty, totalQty);
            if (bill.InspectionResult == InspectionResult.Qualified)
            {
                int passQty = result.PassQty < 1 ? 1 : result.PassQty + 1;
                update.Set(p => p.PassQty, passQty);
            }
            else if (bill.InspectionResult == InspectionResult.Unqualified)
            {
                int failQty = result.FailQty < 1 ? 1 : result.FailQty + 1;
                update.Set(p => p.FailQty, failQty);
            }
            update.Where(p => p.Id == result.Id).Execute();
        }

        /// <summary>
        /// 自动比较检验单实测值和判定结果
        /// </summary>
        /// <param name="detail"></param>
        [IgnoreProxy]
        public virtual void MatchInspectionResult(SamplingInspBillDetail detail)
        {
            // Works in two steps: count the out-of-limit samples, then judge against Re and Ac.
            // With Ac 1 and Re 2, 3 defects gives Unqualified and 1 gives Qualified; with Ac 0 and
            // Re 2, 1 defect clears the result to null. A null DefectQty makes every comparison
            // false, so the result is left unchanged.
            if (detail == null)
            {
                throw new ArgumentNullException(nameof(detail));
            }
            // Defects are counted only for enabled quantitative items, and the limits present pick
            // the helper: both, low only, or high only. With neither limit, or for any other item,
            // DefectQty keeps its current value.
            if (detail.IsEnable && detail.CheckTag == CheckTag.Quantitative)
            {
                bool isOpenLowLimit = detail.LimitLow != null;
                CompareType? limitLowCompareValue = detail.LimitLowCompare;

                bool isOpenMaxLimit = detail.LimitMax != null;
                CompareType? limitMaxCompareValue = detail.LimitMaxCompare;
                // Each helper sets DefectQty to null when no sample has a check value yet, and
                // leaves it untouched for a compare type it does not handle.
                if (isOpenLowLimit && isOpenMaxLimit) CalDefectQty(detail, limitLowCompareValue, limitMaxCompareValue);
                else if (isOpenLowLimit && !isOpenMaxLimit) CalDefectQty(detail, limitLowCompareValue);
                else if (!isOpenLowLimit && isOpenMaxLimit) CalculateDefectQty(detail, limitMaxCompareValue);
            }

            //匹配出一个子单据的结果, 当不良数量达到退回数量时[无论是否合格],立刻判定为不合格
            if (detail.DefectQty >= detail.Re) detail.InspectionResult = InspectionResult.Unqualified;
            //当不良数量小于合格数量时,立刻判定为合格
            else if (detail.DefectQty <= detail.Ac) detail.InspectionResult = InspectionResult.Qualified;
            //当不良数量大于等于检验结果 并且小于不合格数量时  单据还没有足够的条件来判定检验结果
            else if (detail.DefectQty > detail.Ac && detail.DefectQty < detail.Re) detail.InspectionResult = null;
        }

        /// <summary>
        /// Upper limit only. Lte lets a value equal to LimitMax pass, while Lt counts it as a
        /// defect: with LimitMax 10 and values 9, 10, 11, Lte gives 1 and Lt gives 2. Samples
        /// without a value never count, because comparing null is false.
        /// </summary>
        private void CalculateDefectQty(SamplingInspBillDetail detail, CompareType? limitMaxCompareValue)
        {
            if (detail.ValueList.All(p => !p.CheckValue.HasValue))
            {
                detail.DefectQty = null;
            }
            else if (limitMaxCompareValue == CompareType.Lte)
            {
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue > f.SamplingInspBillDetail.LimitMax);
            }
            else if (limitMaxCompareValue == CompareType.Lt)
            {
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue >= f.SamplingInspBillDetail.LimitMax);
            }
        }

        /// <summary>
        /// Lower limit only, mirroring the upper case: with LimitLow 5 and values 4, 5, 6, Gte
        /// counts 1 defect and Gt counts 2.
        /// </summary>
        private void CalDefectQty(SamplingInspBillDetail detail, CompareType? limitLowCompareValue)
        {
            if (detail.ValueList.All(p => !p.CheckValue.HasValue))
            {
                detail.DefectQty = null;
            }
            else if (limitLowCompareValue == CompareType.Gte)
            {
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue < f.SamplingInspBillDetail.LimitLow);
            }
            else if (limitLowCompareValue == CompareType.Gt)
            {
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue <= f.SamplingInspBillDetail.LimitLow);
            }
        }
        /// <summary>
        /// Both limits: a sample counts once if it falls outside either side. Only the four Gt/Gte
        /// by Lt/Lte pairings are handled. With LimitLow 5 Gte, LimitMax 10 Lt and values 4, 7, 10,
        /// two defects are counted.
        /// </summary>
        private void CalDefectQty(SamplingInspBillDetail detail, CompareType? limitLowCompareValue, CompareType? limitMaxCompareValue)
        {
            if (detail.ValueList.All(p => !p.CheckValue.HasValue))
            {
                detail.DefectQty = null;
            }
            else if (limitLowCompareValue == CompareType.Gt && limitMaxCompareValue == CompareType.Lt)
            {
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue <= f.SamplingInspBillDetail.LimitLow || f.CheckValue >= f.SamplingInspBillDetail.LimitMax);
            }
            else if (limitLowCompareValue == CompareType.Gte && limitMaxCompareValue == CompareType.Lte)
            {
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue < f.SamplingInspBillDetail.LimitLow || f.CheckValue > f.SamplingInspBillDetail.LimitMax);
            }
            else if (limitLowCompareValue == CompareType.Gte && limitMaxCompareValue == CompareType.Lt)
            {
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue < f.SamplingInspBillDetail.LimitLow || f.CheckValue >= f.SamplingInspBillDetail.LimitMax);
            }
            else if (limitLowCompareValue == CompareType.Gt && limitMaxCompareValue == CompareType.Lte)
            {
                detail.DefectQty = detail.ValueList.Count(f => f.CheckValue <= f.SamplingInspBillDetail.LimitLow || f.CheckValue > f.SamplingInspBillDetail.LimitMax);
            }
        }

        /// <summary>
        /// 自动比较检验单实测值和判定结果
        /// </summary>
        /// <param name="bill"></param>
        [IgnoreProxy]
        public virtual void MatchBillResult(SamplingInspBill bill)
        {
            // Folds the detail results into the bill result; a bill with no details keeps its
            // current result.
            if (bill == null)
            {
                throw new ArgumentNullException(nameof(bill));
            }
            // 匹配整个单据 [有一个子单据的结果为unqualified, 全单为unqualified; 或 子单据不为空, 都为qualified则为qualified; 或 为null]
            if (bill.DetailList.Count > 0)
            {
                // 检验结果异常 or 不检验时
                bool allInspectionResultIsNull = bill.DetailList.All(p => !p.InspectionResult.HasValue);
                // When nothing has been judged yet and some item is enabled, the bill stays open
                // as null. If every detail is disabled and none is judged, the last branch yields
                // Qualified.
                bool isAnyEnable = bill.DetailList.Any(p => p.IsEnable);
                if (allInspectionResultIsNull && isAnyEnable)
                {
                    bill.InspectionResult = null;
                }
                // 归并检验结果
                else if (bill.DetailList.Any(p => p.InspectionResult == InspectionResult.Unqualified))
                {
                    bill.InspectionResult = InspectionResult.Unqualified;
                }
                else
                {
                    // Any Unqualified detail wins, whether or not it is enabled. Otherwise a
                    // single enabled detail without a result keeps the bill null: Qualified plus a
                    // null on a disabled item gives Qualified, but Qualified plus a null on an
                    // enabled item gives null.
                    bill.InspectionResult = bill.DetailList.Any(p => p.IsEnable && !p.InspectionResult.HasValue) ? (InspectionResult?)null : InspectionResult.Qualified;
                }
            }
        }

        /// <summary>
        /// 自动连接描述到检验单明细
        /// </summary>
        /// <param name="detail"></param>
        [IgnoreProxy]
        public virtual void JoinDefectDescription(SamplingInspBillDetail detail)
        {
            // Collects DefectDescription from the samples that the defect-count rules treat as out
            // of range and joins them with ';'. Qualitative items and unsupported compare types
            // leave the description untouched; when no sample is out of range, the array is empty
            // and the description becomes an empty string.
            if (detail == null)
            {
                throw new ArgumentNullException(nameof(detail));
            }
            if (detail.CheckTag == CheckTag.Qualitative)
            {
                return;
            }
            bool isOpenLowLimit = detail.LimitLow != null;
            CompareType? limitLowCompareValue = detail.LimitLowCompare;

            bool isOpenMaxLimit = detail.LimitMax != null;
            CompareType? limitMaxCompareValue = detail.LimitMaxCompare;
            string[] defectDescriptions = null;
            // The branch choice matches MatchInspectionResult; with no limit at all,
            // defectDescriptions stays null.
            if (isOpenLowLimit && isOpenMaxLimit)
            {
                defectDescriptions = JoinDefectDescription(detail, limitLowCompareValue, limitMaxCompareValue);
            }
            else if (isOpenLowLimit && !isOpenMaxLimit)
            {
                defectDescriptions = JoinDefectDescription(detail, limitLowCompareValue);
            }
            else if (!isOpenLowLimit && isOpenMaxLimit)
            {
                defectDescriptions = JoinDescription(detail, limitMaxCompareValue);
            }
            if (defectDescriptions == null)
            {
                return;
            }
            else
            {
                // 查看有几个错误 根据错误来拼接描述文字
                detail.DefectDescription = string.Join(";", defectDescriptions);
            }

        }

        /// <summary>
        /// Upper-limit counterpart of the defect count: with LimitMax 10 under Lte, a sample at 11
        /// contributes its description and one at 10 does not. Descriptions keep the order of the
        /// value list, and a null description is written as empty by string.Join.
        /// </summary>
        private string[] JoinDescription(SamplingInspBillDetail detail, CompareType? limitMaxCompareValue)
        {
            string[] previewValue = null;
            if (limitMaxCompareValue == CompareType.Lte)
            {
                previewValue = detail.ValueList.Where(f => f.CheckValue > f.SamplingInspBillDetail.LimitMax)
                  .Select((f, i) => f.DefectDescription).ToArray();
            }
            else if (limitMaxCompareValue == CompareType.Lt)
            {
                previewValue = detail.ValueList.Where(f => f.CheckValue >= f.SamplingInspBillDetail.LimitMax)
                  .Select((f, i) => f.DefectDescription).ToArray();
            }
            return previewValue;
        }
        /// <summary>
        /// Lower-limit counterpart; it returns null for any compare type other than Gte or Gt.
        /// </summary>
        private string[] JoinDefectDescription(SamplingInspBillDetail detail, CompareType? limitLowCompareValue)
        {
            string[] previewValue = null;
            if (limitLowCompareValue == CompareType.Gte)
            {
                previewValue = detail.ValueList.Where(f => f.CheckValue < f.SamplingInspBillDetail.LimitLow)
                  .Select((f, i) => f.DefectDescription).ToArray();
            }
            else if (limitLowCompareValue == CompareType.Gt)
            {

                previewValue = detail.ValueList.Where(f => f.CheckValue <= f.SamplingInspBillDetail.LimitLow)
                  .Select((f, i) => f.DefectDescription).ToArray();
            }
            return previewValue;
        }

        /// <summary>
        /// Two-sided counterpart that uses the same four pairings as the two-limit defect count, so
        /// the descriptions come from exactly the samples that were counted.
        /// </summary>
        private string[] JoinDefectDescription(SamplingInspBillDetail detail, CompareType? limitLowCompareValue, CompareType? limitMaxCompareValue)
        {
            string[] previewValue = null;
            if (limitLowCompareValue == CompareType.Gt && limitMaxCompareValue == CompareType.Lt)
            {
                previewValue = detail.ValueList.Where(f => f.CheckValue <= f.SamplingInspBillDetail.LimitLow || f.CheckValue >= f.SamplingInspBillDetail.LimitMax)
                .Select((f, i) => f.DefectDescription).ToArray();
            }
            else if (limitLowCompareValue == CompareType.Gte && limitMaxCompareValue == CompareType.Lte)
            {
                previewValue = detail.ValueList.Where(f => f.CheckValue < f.SamplingInspBillDetail.LimitLow || f.CheckValue > f.SamplingInspBillDetail.LimitMax)
                 .Select((f, i) => f.DefectDescription).ToArray();
            }
            else if (limitLowCompareValue == CompareType.Gte && limitMaxCompareValue == CompareType.Lt)
            {
                previewValue = detail.ValueList.Where(f => f.CheckValue < f.SamplingInspBillDetail.LimitLow || f.CheckValue >= f.SamplingInspBillDetail.LimitMax)
                   .Select((f, i) => f.DefectDescription).ToArray();
            }

            else if (limitLowCompareValue == CompareType.Gt && limitMaxCompareValue == CompareType.Lte)
            {
                previewValue = detail.ValueList.Where(f => f.CheckValue <= f.SamplingInspBillDetail.LimitLow || f.CheckValue > f.SamplingInspBillDetail.LimitMax)
                  .Select((f, i) => f.DefectDescription).ToArray();
            }
            return previewValue;
        }

        /// <summary>
        /// Each of these lookups returns every bill that references the given id, unpaged and
        /// without eager loading.
        /// </summary>
        public virtual EntityList<SamplingInspBill> SamplingInspBillHasWO(double workorderId)
        {
            return Query<SamplingInspBill>().Where(p => p.WorkOrderId == workorderId).ToList();
        }
        public virtual EntityList<SamplingInspBill> SamplingInspBillHasProcess(double processId)
        {
            return Query<SamplingInspBill>().Where(p => p.ProcessId == processId).ToList();
        }

        public virtual EntityList<SamplingInspBill> SamplingInspBillHasStation(double stationId)
        {
            return Query<SamplingInspBill>().Where(p => p.StationId == stationId).ToList();
        }

        public virtual EntityList<SamplingInspBill> SamplInspBillHasItem(double itemId)
        {
            return Query<SamplingInspBill>().Where(p => p.ItemId == itemId).ToList();
        }

        /// <summary>
        /// Only counts matches. The filter is applied to the queryer without reassigning it, the
        /// same pattern GetSamplingInspBillsQuery relies on.
        /// </summary>
        public virtual bool SamplInspBillHasInspectionMode(double modeId)
        {
            IEntityQueryer<SamplingInspBill> query = Query<SamplingInspBill>();
            query.Where(p => p.InspectionModeId == modeId);

            return query.Count() > 0;
        }

        /// <summary>
        /// Turns the bill's standard details into new detail rows. The process filter comes from
        /// the bill's own process, or else from the work order's process route; when neither yields
        /// a process, every standard detail is used.
        /// </summary>
        public virtual List<SamplingInspBillDetail> BuildDetails(SamplingInspBill bill)
        {
            //获取当前指定工序
            var processId = bill.ProcessId;
            //获取标准检验项目详情
            IList<InspectionStandardDetailBase> stdDetails = GetStandardDetails(bill);
            List<SamplingInspBillDetail> detailList = new List<SamplingInspBillDetail>();
            //构建工艺路线
            List<double> processIdList = new List<double>();
            if (!processId.HasValue)
            {
                //取工艺路线
                if (bill.WorkOrderId.HasValue)
                {
                    List<double> processList = AppRuntime.Service.Resolve<IPatrolInspBillEvent>().GetProcessList(new List<double>() { bill.WorkOrderId.Value });
                    if (processList.Count > 0)
                    {
                        processIdList.AddRange(processList);
                    }
                }
            }
            else
            {
                processIdList.Add(processId.Value);
            }
            bool isNullProcess = processIdList.Count < 1;
            //构建明细
            double? stdprocessId;
            foreach (InspectionStandardDetailBase detail in stdDetails)
            {
                // Standard details of any other type keep -1, which matches no process in a
                // non-empty list, so they are kept only when the list is empty.
                stdprocessId = -1;
                if (detail.GetType() == typeof(ItemInspectionStandardDetail))
                    stdprocessId = (detail as ItemInspectionStandardDetail).ProcessId;
                if (detail.GetType() == typeof(CategoryInspectionDetail))
                    stdprocessId = (detail as CategoryInspectionDetail).ProcessId;

                if (!isNullProcess && (!processIdList.Contains(stdprocessId.Value)))
                {
                    continue;
                }
                // Each row is created through the repository of the bill's detail entity type and
                // attached to the bill before its id is generated.
                SamplingInspBillDetail billdetail = RF.Find(bill.BillDetails.EntityType).New() as SamplingInspBillDetail;
                billdetail.SetParentEntity(bill);
                billdetail.GenerateId();
                billdetail.InspectItemClasses = detail.Category;
                billdetail.InspectItemName = detail.Name;
                billdetail.TestTool = detail.TestTool;
                billdetail.CheckTag = detail.CheckTag;
                billdetail.InspectionBasis = detail.InspectionBasis;
                billdetail.DefectGrade = detail.DefectGrade;
                billdetail.TechnicalRequirements = detail.TechnicalRequirements;
                billdetail.IsSuitable = detail.IsSuitable;
                billdetail.LimitLowCompare = detail.LimitLowCompare;
                billdetail.LimitMaxCompare = detail.LimitMaxCompare;
                billdetail.LimitLow = detail.LimitLow;
                billdetail.LimitMax = detail.LimitMax;
                billdetail.Accuracy = detail.Accuracy;
                billdetail.Unit = detail.Unit;
                billdetail.StandardInspectItemId = detail.Id;
                // SamplingStepId.Value requires every kept standard detail to carry a sampling
                // step.
                billdetail.SamplingStepId = detail.SamplingStepId.Value;
                billdetail.ProcessId = stdprocessId;
                billdetail.SortIndex = detail.SortIndex;

                // CalcAql receives the row, its sampling step and the bill quantity; a bill
                // without Qty stops the build with a ValidationException.
                CalcAql(billdetail, billdetail.SamplingStep, bill.Qty ?? throw new ValidationException("单据数量不能为空".L10N()));
                detailList.Add(billdetail);
            }
            // The check is repeated here because the process filter can drop every standard detail
            // even when the standard itself has some.
            if (detailList.Count < 1)
            {
                if (bill.ProcessId.HasValue)
                {
                    throw new ValidationException("{0}单据 {1}产品 {2}工序未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name, bill.Process.Name));
                }
                else if (bill.InspectionMode != null)
                {
                    throw new ValidationException("{0}单据 {1}产品 {2}检验方式未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name, bill.InspectionMode.Name));
                }
                else
                {
                    throw new ValidationException("{0}单据{1}产品未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name));
                }
            }

            // This config caps how many blank sample values each row receives.
            var config = ConfigService.GetConfig<SamplingInspValueConfigValue>(new SamplingInspValueConfig(), typeof(SamplingInspBill));

            foreach (var d in detailList)
            {
                if (d.IsSuitable)
                {
                    d.IsEnable = true;
                }
                else
                {
                    d.IsEnable = false;
                }
                // IsEnable mirrors IsSuitable. The sample count is the smaller of the truncated
                // SamplingQty and the configured Qty: SamplingQty 13 with Qty 5 gives 5 blank
                // values, and SamplingQty 3 gives 3.
                d.ValueList.AddRange(BuildSamplingInspValues(Math.Min((int)d.SamplingQty, config.Qty.Value)));
            }

            return detailList;
        }

        /// <summary>
        /// 获取质检值
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        private EntityList<SamplingInspVal> BuildSamplingInspValues(int num)
        {
            // Creates num empty sample values with default fields; a num of zero or below returns
            // an empty list.
            EntityList<SamplingInspVal> samplingInspVals = new EntityList<SamplingInspVal>();
            for (int i = 0; i < num; i++)
            {
                SamplingInspVal val = new SamplingInspVal();

                samplingInspVals.Add(val);
            }
            return samplingInspVals;
        }

        public virtual SamplingInspBill GetSamplingInspBillDetails(double billId)
        {
            // Returns null when the bill has no item id, and returns the bill unchanged if it has
            // a standard and has been started. Otherwise it resolves the highest standard versions
            // and rebuilds the details inside one transaction scope.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                SamplingInspBill bill = GetById<SamplingInspBill>(billId);
                if (bill.ItemId == 0d) return null;
                if ((bill.ItemStandardId != null || bill.CategoryStandardId != null) && bill.InspectionStatus != InspectionStatus.NotInsepcted)
                {
                    return bill;
                }

                var itemCategory = AppRuntime.Service.Resolve<ItemController>().GetQualityCategory(bill.ItemId, CategoryType.QualityCategory);
                if (itemCategory == null || itemCategory.ItemCategory == null)
                {
                    // When the quality category is missing, the method returns null if the item
                    // cannot be loaded and throws naming the item otherwise.
                    if (bill.Item == null) { return null; }
                    throw new ValidationException(itemNoQuality.L10nFormat(bill.Item.Code, bill.Item.Name));
                }

                StandardsController service = AppRuntime.Service.Resolve<StandardsController>();
                // The item-level and category-level process standards are looked up independently.
                // Either one may be null, but at least one is required below.
                var item = service.GetHighestVersionDoc(bill.ItemId, InspectionType.InspectionProcess);
                var catgeory = service.ItemGetHighestCategoryVersionDoc(itemCategory.ItemCategoryId.Value, InspectionType.InspectionProcess, bill.Item);

                bill.ItemStandardId = item?.Id;
                bill.ProductStandardVer = item?.Version;
                bill.CategoryStandardId = catgeory?.Id;
                bill.CategoryStandardVer = catgeory?.Version;

                if (bill.ItemStandardId == null && bill.CategoryStandardId == null)
                {
                    throw new ValidationException("单据：{0}，未维护{1}标准".L10nFormat(bill.No, InspectionType.InspectionProcess.ToLabel()));
                }

                // Details are built before the old ones are cleared, so a failing build leaves the
                // bill's current detail list intact in memory.
                var detailList = BuildDetails(bill);
                //清除基础详情
                bill.DetailList.Clear();
                //写入新明细到详情
                bill.DetailList.AddRange(detailList);

                RF.Save(bill);

                scope.Complete();

                return bill;
            }

        }

        public virtual bool ValidateSameWoSamplingInspBill(SamplingInspBill bill)
        {
            // True when another bill exists for the same work order, process and IsFinInsp flag
            // whose result is not Unqualified, including bills with no result yet; an Unqualified
            // duplicate does not count.
            return Query<SamplingInspBill>().Where(s => s.WorkOrderId == bill.WorkOrderId && s.ProcessId == bill.ProcessId
            && s.Id != bill.Id &&
            (s.InspectionResult != InspectionResult.Unqualified || s.InspectionResult == null) && s.IsFinInsp == bill.IsFinInsp).Count() > 0;
        }

        public virtual SamplingInspBill SaveBillMethod(SamplingInspBill bill)
        {
            // Merging first re-adds stored detail rows and values that the client left out, so the
            // save covers the whole bill.
            bill = GetAllBillInfo(bill);
            if (bill.DetailList.Count < 1)
            {
                throw new ValidationException("未找到产品：{0} 对应的检验项目".L10nFormat(bill.Item.Name));
            }
            foreach (SamplingInspBillDetail detail in bill.DetailList)
            {
                // Rows that already exist are forced to Modified so the save writes them even if
                // the client did not mark them; new rows stay New.
                if (detail.PersistenceStatus != PersistenceStatus.New)
                    detail.PersistenceStatus = PersistenceStatus.Modified;
                if (detail.CheckTag == CheckTag.Qualitative && detail.IsEnable && detail.ValueList.Any(p => !p.QuaVal.HasValue))
                {
                    throw new ValidationException("定性检验项目{0}为必检，样本值必须全部填写后保存".L10nFormat(detail.InspectItemName));
                }
                if (detail.ValueList.Count > 0)
                {
                    foreach (var value in detail.ValueList)
                    {
                        if (value.PersistenceStatus != PersistenceStatus.New)
                            value.PersistenceStatus = PersistenceStatus.Modified;
                    }
                }
            }
            // The first save of an untouched bill starts the inspection: status InProcess, the
            // current user as inspector, and a begin time from the database clock. Later saves
            // leave these fields alone.
            if (bill.InspectionStatus == InspectionStatus.NotInsepcted)
            {
                bill.InspectionStatus = InspectionStatus.InProcess;
                bill.InspectorId = AppRuntime.IdentityId;
                bill.InspectDateBegin = (bill.GetRepository() as EntityRepository).GetDbTime();
            }
            bill.PersistenceStatus = PersistenceStatus.Modified;

            RF.Save(bill);

            return bill;
        }

        public virtual SamplingInspBill GetAllBillInfo(SamplingInspBill bill)
        {
            // Loads the stored bill together with its details and their values. If the bill is not
            // in the database, the incoming object is returned as it is.
            SamplingInspBill dbInfo = RF.GetById<SamplingInspBill>(bill.Id,
                              new EagerLoadOptions()
                              .LoadWith(SamplingInspBill.DetailListProperty)
                              .LoadWith(SamplingInspBillDetail.ValueListProperty));
            if (dbInfo == null) { return bill; }
            // 从数据库中查询获取修改的检验项目
            foreach (var billDetail in bill.DetailList)
            {
                // 处理定量的检验项目 value
                if (billDetail.CheckTag == 0)
                {
                    // 从数据库获取existP
                    var existDetail = dbInfo.DetailList.FirstOrDefault(p => p.Id == billDetail.Id);
                    if (existDetail != null)
                    {
                        // A stored value is re-added only when it is neither in the client's list
                        // nor among its deleted items, so explicit deletions stick while omitted
                        // rows come back.
                        foreach (var srcValue in existDetail.ValueList)
                        {
                            // 添加数据库中存在但是却删除了的value
                            if (
                              //界面中不存在数据库的值
                              billDetail.ValueList.All(p => p.Id != srcValue.Id) &&
                              //界面的删除实体不存在数据库的值
                              billDetail.ValueList.DeletedList.All(p => Convert.ToDouble(p.GetId()) != srcValue.Id))
                            {
                                billDetail.ValueList.Add(srcValue);
                            }
                        }
                    }

                    // After merging, the values are renumbered 1..n by their current Index, so
                    // indexes 3, 7, 5 become 1, 3, 2 in place. This happens only for rows with
                    // CheckTag 0.
                    List<SamplingInspVal> sortedValues = billDetail.ValueList.ToList();
                    sortedValues.Sort((x, y) => x.Index.CompareTo(y.Index));
                    for (int i = 0; i < sortedValues.Count; i++)
                    {
                        sortedValues[i].Index = i + 1;
                    }

                }
            }
            // The same keep-deletions rule is applied at detail level to every stored detail.
            foreach (var srcBillDetail in dbInfo.DetailList)
            {
                // 添加数据库中存在但是却删除了的detail
                if (
                    //界面中不存在数据库的值
                    bill.DetailList.All(x => x.Id != srcBillDetail.Id) &&
                    //界面的删除实体不存在数据库的值
                    bill.DetailList.DeletedList.All(x => Convert.ToDouble(x.GetId()) != srcBillDetail.Id)
                )
                {
                    bill.DetailList.Add(srcBillDetail);
                }
            }
            return bill; //返回编辑或者修改的数据
        }

        public virtual SamplingInspBill ChangeStandardVersion(SamplingInspBill samplinginspbill)
        {
            // Only a bill whose stored status is Done is refused; a bill that is not found in the
            // database passes this check.
            SamplingInspBill sampling = RF.GetById<SamplingInspBill>(samplinginspbill.Id);
            if (sampling?.InspectionStatus == InspectionStatus.Done)
            {
                throw new ValidationException("该单据已被提交，请退出");
            }

            StandardsController controller = AppRuntime.Service.Resolve<StandardsController>();
            // Standard ids are resolved from the versions carried on the incoming bill. A version
            // with no matching standard leaves that id null instead of throwing.
            samplinginspbill.ItemStandardId = controller.GetItemInspStandards(InspectionType.InspectionProcess, samplinginspbill.ItemId, samplinginspbill.ProductStandardVer).FirstOrDefault()?.Id;
            var itemCategory = AppRuntime.Service.Resolve<ItemController>().GetQualityCategory(samplinginspbill.ItemId, CategoryType.QualityCategory);
            if (itemCategory == null || itemCategory.ItemCategory == null)
            {
                if (samplinginspbill.Item == null) { return null; }
                throw new ValidationException(itemNoQuality.L10nFormat(samplinginspbill.Item.Code, samplinginspbill.Item.Name));
            }
            samplinginspbill.CategoryStandardId = controller.GetCategoryInspStandards(itemCategory.ItemCategoryId.Value, InspectionType.InspectionProcess, samplinginspbill.CategoryStandardVer).FirstOrDefault()?.Id;
            // The details are cleared and rebuilt from the chosen versions, then saved;
            // BuildDetails throws if those versions yield no matching items.
            samplinginspbill.DetailList.Clear();
            //构建新的明细
            var detailList = BuildDetails(samplinginspbill);
            samplinginspbill.DetailList.AddRange(detailList);
            RF.Save(samplinginspbill);
            return samplinginspbill;
        }

        public virtual EntityList<SamplingInspBill> GetSamplingInspBills(SamplingInspBillCriteria criteria, PagingInfo info)
        {
            IEntityQueryer<SamplingInspBill> query = GetSamplingInspBillsQuery(criteria);
            
            return query.ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual IEntityQueryer<SamplingInspBill> GetSamplingInspBillsQuery(SamplingInspBillCriteria criteria)
        {
            if (criteria == null)
            {
                throw new ArgumentNullException(nameof(criteria), "查询实体参数不能为空".L10N());
            }

            // Every query excludes bills whose IsFinInsp is true. Each populated criteria field
            // adds one filter to the queryer in place, and both date bounds are inclusive.
            IEntityQueryer<SamplingInspBill> query = Query<SamplingInspBill>().Where(p => p.IsFinInsp==false);

            if (criteria.No.IsNotEmpty())
                query.Where(p => p.No.Contains(criteria.No));
            if (criteria.WorkOrderId.HasValue)
                query.Where(p => p.WorkOrderId == criteria.WorkOrderId);
            if (criteria.EmployeeResourceId.HasValue)
            {
                // Matches bills whose workshop code equals the code of the WIP resource referenced
                // by the employee resource.
                var resource = RF.GetById<Resources.WipResources.WipResource>(criteria.EmployeeResource.ResourceId);
                query.Where(p => p.WorkShop.Code == resource.Code);
            }
            if (criteria.ResourceId.HasValue)
                query.Where(p => p.LineId == criteria.ResourceId);
            if (criteria.ItemId.HasValue)
                query.Where(p => p.ItemId == criteria.ItemId);
            if (criteria.ProcessId.HasValue)
                query.Where(p => p.ProcessId == criteria.ProcessId);
            if (criteria.StationId.HasValue)
                query.Where(p => p.StationId == criteria.StationId);
            if (criteria.InspectionStatus.HasValue)
                query.Where(p => p.InspectionStatus == criteria.InspectionStatus);
            if (criteria.InspectionResult.HasValue)
                query.Where(p => p.InspectionResult == criteria.InspectionResult);
            if (criteria.CreateDate.BeginValue.HasValue)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue.HasValue)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            if (criteria.InspectorId.HasValue)
                query.Where(p => p.InspectorId == criteria.InspectorId);
            // A user who belongs to any inspection group sees only bills for items in their
            // process-inspection groups; users in no group are not restricted in this way.
            var groupUsers = AppRuntime.Service.Resolve<InspectionGroupController>().GetInspectionGroups(AppRuntime.IdentityId);
            if (groupUsers != null && groupUsers.Count() > 0)
            {
                QueryByInspectionGroup(ref query, groupUsers, InspectionType.InspectionProcess);
            }
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
                query.OrderBy(criteria.OrderInfoList);
            return query;
        }

        private void QueryByInspectionGroup(ref IEntityQueryer<SamplingInspBill> query, EntityList<InspectGroupUser> groupUsers, InspectionType inspType)
        {
            // Throws when the user has groups but none of the requested inspection type. Otherwise
            // it joins bill, item, quality category relation, category, group category link, group
            // and group user, and keeps rows for the current user and that type.
            var groups = groupUsers.Select(f => f.InspectionGroup).Where(f => f.InspectionType == inspType);
            if (groups != null && groups.Count() == 0)
            {
                throw new ValidationException("未找到与当前用户关联的检验类型为[{0}]的检验组".L10nFormat(inspType.ToLabel()));
            }
            else
            {
                query.Join<Items.Item>((bill, it) => bill.ItemId == it.Id)
                    .Join<Items.Item, Items.ItemCategoryRelation>((it, icRelation) => it.Id == icRelation.ItemId)
                    .Join<Items.ItemCategoryRelation, Items.ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
                    .Join<Items.ItemCategory, InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
                    .Join<InspectGroupItemCategory, InspectionGroup>((groupItemRelation, group) => groupItemRelation.InspectionGroupId == group.Id)
                    .Join<InspectionGroup, InspectGroupUser>((group, groupUser) => group.Id == groupUser.InspectionGroupId)
                    .Where<InspectGroupUser, InspectionGroup>((bill, groupUser, group) => groupUser.UsersId == AppRuntime.IdentityId && group.InspectionType == inspType);
            }
        }


        #region 报表

        private EntityList<SamplingInspBillDetail> GetDetailList(IList<SamplingInspBillDetail> list)
        {
            // Loads every defect the details reference in one call, then decorates each detail
            // with its joined codes and descriptions.
            var detailList = new EntityList<SamplingInspBillDetail>();
            List<double> defectIds = GetDefectIds(list);

            // 求缺陷集合
            var defects = AppRuntime.Service.Resolve<DefectController>().GetDefectList(defectIds);

            foreach (SamplingInspBillDetail detail in list)
            {
                if (!detail.DefectCodes.IsNullOrEmpty())
                {
                    List<string> idArr;
                    idArr = new List<string>();
                    idArr.AddRange(detail.DefectCodes.Split(','));

                    // Ids are matched against the string form of each defect's id, so an entry
                    // with no matching defect is dropped from both joins. Codes and descriptions
                    // keep the order of DefectCodes.
                    var defect = idArr.Select(p => defects.FirstOrDefault(k => k.Id.ToString() == p)).Where(p => p != null);
                    // 添加缺陷码
                    detail.JoinDefectCodes = string.Join(",", defect.Select(p => p.Code));
                    detail.JoinDefectCodeDescriptions = string.Join(",", defect.Select(p => p.Description));
                    // For Done bills, check values that MatchInspectValueResult rejects are listed
                    // in JoinCheckValues. Details without defect codes are not assigned any of
                    // these fields.
                    if (detail.SamplingInspBill.InspectionStatus == InspectionStatus.Done)
                    {
                        var failedCheckValues = detail.ValueList.Where(p => p.CheckValue.HasValue && !MatchInspectValueResult(p.CheckValue, detail)).Select(p => p.CheckValue).ToList();
                        if (failedCheckValues.Count > 0) detail.JoinCheckValues = string.Join(",", failedCheckValues);
                    }
                }

                detailList.Add(detail);
            }

            return detailList;
        }

        private List<double> GetDefectIds(IList<SamplingInspBillDetail> details)
        {
            // Union removes duplicate id texts across details, so "1,2" and "2,3" give 1, 2, 3.
            // Each text must parse as a number.
            var defectIdTexts = new List<string>();
            if (details != null && details.Count > 0)
            {
                foreach (var detail in details)
                {
                    if (detail == null || detail.DefectCodes.IsNullOrEmpty()) continue;

                    string[] arr = detail.DefectCodes.Split(',');
                    defectIdTexts = defectIdTexts.Union(arr).ToList();
                }
            }

            List<double> listIds = defectIdTexts.ConvertAll(p => Convert.ToDouble(p));

            return listIds;
        }

        /// <summary>
        /// 查看检验单明细信息。(查看检验单明细)
        /// </summary>
        /// <param name="bill">检验单</param>
        /// <returns>检验单明细</returns>
        public virtual EntityList<SamplingInspBillDetail> GetViewInspBillDetails(SamplingInspBill bill)
        {
            var details = bill.DetailList.ToList();
            EntityList<SamplingInspBillDetail> detailList = GetDetailList(details);
            return detailList;
        }

        #endregion

        /// <summary>
        /// 检验单填写报表
        /// </summary>
        /// <param name="list">检验明细</param>
        /// <returns>检验单分页明细</returns>
        public virtual EntityList<SamplingInspBillDetail> GetWritingReportDetails(IList<SamplingInspBillDetail> list)
        {
            var detailList = GetDetailList(list);
            // The total count is set to the full list size because the whole list is returned as
            // one page.
            detailList.SetTotalCount(detailList.Count);
            return detailList;
        }

        /// <summary>
        /// 修改且提交
        /// </summary>
        /// <param name="bill">检验单</param>
        /// <param name="failedListAudit">审理单</param>
        /// <returns>检验单</returns>
        public virtual SamplingInspBill SubmitFailedAuditList(SamplingInspBill bill, FailedListAudit failedListAudit)
        {
            // Only the audit changes: it moves to DecisionMaking, with the database time as
            // decision date and the current user as decision person. The bill is returned as
            // given.
            var audit = failedListAudit;
            // An audit that already exists is marked Modified so the save writes it.
            if (audit.PersistenceStatus != PersistenceStatus.New) audit.PersistenceStatus = PersistenceStatus.Modified;
            audit.AudittingState = AudittingState.DecisionMaking;
            audit.DecisionDate = (audit.GetRepository() as EntityRepository).GetDbTime();
            // The current identity id is used directly as an Employee id.
            audit.DecisionPenson = RF.GetById<Resources.Employees.Employee>(AppRuntime.IdentityId);
            RF.Save(audit);
            return bill;
        }

        public virtual void UpdateSampleValue(double id, List<decimal> values, EntityList<SamplingInspBillDetail> details)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // The bill is taken from the first entry of details, so details must not be empty,
                // and that first detail is marked Qualified whatever the values are. The start
                // time here comes from the application clock.
                DB.Update<SamplingInspBill>()
                    .Set(p => p.InspectDateBegin, DateTime.Now)
                    .Set(p => p.InspectorId, AppRuntime.IdentityId)
                    .Set(p => p.InspectionStatus, InspectionStatus.InProcess)
                    .Where(p => p.Id == details.FirstOrDefault().SamplingInspBillId)
                    .Execute();

                DB.Update<SamplingInspBillDetail>()
                      .Set(p => p.InspectionResult, InspectionResult.Qualified)
                      .Where(p => p.Id == details.FirstOrDefault().Id)
                      .Execute();

                // The stored values of detail id are filled by position from values, so values
                // needs at least as many entries as there are stored rows; any extra entries are
                // ignored.
                EntityList<SamplingInspVal> sampleValues = Query<SamplingInspVal>().Where(p => p.SamplingInspBillDetailId == id).ToList();
                for (int i = 0; i < sampleValues.Count; i++)
                {
                    sampleValues[i].CheckValue = values[i];
                }
                RF.Save(sampleValues);

                scope.Complete();
            }
        }

        public virtual void AllQualifiedSampleValue(List<double> ids, EntityList<SamplingInspBillDetail> details)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // The bill again comes from the first entry of details. Every detail in ids is
                // marked Qualified, and every sample value under them gets QuaVal Qualified,
                // through bulk update statements.
                DB.Update<SamplingInspBill>()
                    .Set(p => p.InspectDateBegin, DateTime.Now)
                    .Set(p => p.InspectorId, AppRuntime.IdentityId)
                    .Set(p => p.InspectionStatus, InspectionStatus.InProcess)
                    .Where(p => p.Id == details.FirstOrDefault().SamplingInspBillId)
                    .Execute();

                DB.Update<SamplingInspBillDetail>()
                      .Set(p => p.InspectionResult, InspectionResult.Qualified)
                      .Where(p => ids.Contains(p.Id))
                      .Execute();

                // 批量更新正常
                DB.Update<SamplingInspVal>()
                    .Set(p => p.QuaVal, QualifiedMode.Qualified)
                    .Where(p => ids.Contains(p.SamplingInspBillDetailId))
                    .Execute();

                scope.Complete();
            }
        }

        public virtual List<double> GetWorkOrderPassSamplingProcess(double woId)
        {
            // Returns the process ids of Qualified bills for the work order, excluding
            // inspection-type processes. A process with several qualified bills repeats, so
            // callers de-duplicate.
            return Query<SamplingInspBill>().Join<Process>((bill, pro) => bill.ProcessId == pro.Id).Where<Process>((s, pro) => s.WorkOrderId == woId && s.InspectionResult == InspectionResult.Qualified && pro.Type != ProcessType.InspectionProcess)
            .Select(p => p.ProcessId).ToList<double>().ToList();
        }

        public virtual void SamplingSendFeiShu(double woId, double? processId, bool isInTrans)
        {
            // Skips when running inside a transaction, when a bill for the work order and process
            // exists that is not Unqualified, or when no process is given. An existing Unqualified
            // bill does not prevent a new one.
            if (isInTrans)
            {
                return;
            }
            if (Query<SamplingInspBill>().Where(s => s.WorkOrderId == woId && s.ProcessId == processId &&
                                        (s.InspectionResult == null || s.InspectionResult != InspectionResult.Unqualified)).Count() > 0)
            {
                return;
            }
            if (!processId.HasValue)
            {
                return;
            }

            WorkOrder wo = RF.GetById<WorkOrder>(woId);
            if (ValidateWorkOrderSendFeiShu(wo, processId.Value))
            {
                // A bill is created only when the process has an effective standard item. The
                // recipients are the comma-separated user ids in the organisation config's
                // Sampling field.
                WoProcessCreateSamplingInspBill(woId, processId.Value);

                //启用飞书消息提示
                Process p = RF.GetById<Process>(processId);
                OrganizationConfigValue config = CYVIVO.Common.Configs.ConfigService.GetConfig<OrganizationConfigValue>(new OrganizationConfig());
                List<string> userIdList = config.Sampling.Split(',').ToList();
                string msg = "产线：{0}，机型：{1}，工单：{2}，工序：{3}，已经生成过程检验单，请迅速处理；".L10nFormat(wo.Resource?.Name
                              , wo.Product?.Model?.Name
                              , wo.No
                              , p.Name);
                // The sender is tagged with this controller and method name.
                AppRuntime.Service.Resolve<IErpUpload>().FeiShuBatchSendMsgByOrg(userIdList, msg, nameof(SamplingInspBillController) + "." + nameof(SamplingSendFeiShu));
            }
        }

        public virtual void WoProcessCreateSamplingInspBill(double woId, double processId)
        {
            SamplingInspBill samplingInspBill = new SamplingInspBill();
            var wo = RF.GetById<WorkOrder>(woId);
            // Does nothing, without an error, when the work order, the fixed-name factory or an
            // inspection mode matching the fixed text is missing.
            if (wo == null)
            {
                return;
            }
            var factory = AppRuntime.Service.Resolve<EnterpriseController>().GetEmployeeFactories(null, "啄木鸟工厂").FirstOrDefault();
            if (factory == null)
            {
                return;
            }
            var mode = Query<InspectionMode>().Where(p => p.Code.Contains("正常") || p.Name.Contains("正常")).FirstOrDefault();
            if (mode == null)
            {
                return;
            }

            // The number, the fill-button flag and the details are obtained through the resolved
            // controller instance, not by direct calls on this one.
            samplingInspBill.No = AppRuntime.Service.Resolve<SamplingInspBillController>().GetSamplingInspBillNo();
            samplingInspBill.InspectionStatus = InspectionStatus.NotInsepcted;
            samplingInspBill.PersistenceStatus = PersistenceStatus.New;
            samplingInspBill.IsShow = AppRuntime.Service.Resolve<SamplingInspBillController>().GetSamplingInspIsShowFillCommand();
            samplingInspBill.WorkOrderId = woId;
            samplingInspBill.ItemId = wo.ProductId;
            samplingInspBill.WorkShopId = wo.WorkShopId;
            // The bill quantity is the work order's planned quantity, which BuildDetails requires
            // to be non-null.
            samplingInspBill.Qty = wo.PlanQty;
            samplingInspBill.ProcessId = processId;
            samplingInspBill.LineId = wo.ResourceId;
            samplingInspBill.FactoryId = factory?.Id;
            samplingInspBill.InspectionModeId = mode.Id;


            // The bill is saved first so that GetSamplingInspBillDetails can load it by id,
            // resolve its standards and save its generated details inside its transaction scope.
            RF.Save(samplingInspBill);

            AppRuntime.Service.Resolve<SamplingInspBillController>().GetSamplingInspBillDetails(samplingInspBill.Id);
        }

        public virtual bool ValidateWorkOrderSendFeiShu(WorkOrder wo, double processId)
        {
            // Returns true as soon as the highest item-level or category-level process standard
            // has a detail for this process that is effective today.
            Process process = RF.GetById<Process>(processId);
            if (process == null)
            {
                return false;
            }
            // Inspection-type processes and items without a quality category never qualify.
            if (process.Type == ProcessType.InspectionProcess)
            {
                return false;
            }
            //物料质量分类
            var itemCategory = AppRuntime.Service.Resolve<ItemController>().GetQualityCategory(wo.ProductId, CategoryType.QualityCategory);
            if (itemCategory == null || itemCategory.ItemCategory == null)
            {
                return false;
            }
            //物料工序标准校验
            StandardsController controller = AppRuntime.Service.Resolve<StandardsController>();
            var itemStandardDoc = controller.GetHighestVersionDoc(wo.ProductId, InspectionType.InspectionProcess);
            if (itemStandardDoc != null)
            {
                // A detail is effective when it starts no later than the last millisecond of today
                // and ends today or later, or has no end; a detail starting tomorrow or ending
                // yesterday is excluded.
                int result = Query<ItemInspectionStandardDetail>()
                    .Where(a => a.ItemInspectionId == itemStandardDoc.Id && a.ProcessId == processId
                    && (a.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1) && (a.EffectiveEndTime >= DateTime.Today || a.EffectiveEndTime == null)))
                    .Count();
                if (result > 0)
                    return true;
            }
            //物料分类工序标准校验
            var catgeory = controller.GetHighestCategoryVersionDoc(itemCategory.ItemCategoryId.Value, InspectionType.InspectionProcess);
            if (catgeory != null)
            {
                int result = Query<CategoryInspectionDetail>()
                    .Where(a => a.CategoryInspectionId == catgeory.Id && a.ProcessId == processId
                 && (a.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1) && (a.EffectiveEndTime >= DateTime.Today || a.EffectiveEndTime == null)))
                    .Count();
                if (result > 0)
                    return true;
            }
            return false;
        }

        public virtual bool GetSamplingInspBillNeedSign()
        {
            //专用规则配置查找
            SamplingInspNeedSignConfigValue config = ConfigService.GetConfig<SamplingInspNeedSignConfigValue>(new SamplingInspNeedSignConfig(),
                typeof(SamplingInspBill));
            // A missing config throws. Submit records a signature only when this returns false and
            // the command requires signing.
            if (config == null)
            {
                throw new ValidationException("未找到过程检验单【签名是否校验密码配置项】，请检查规则配置".L10N());
            }
            else
            {
                return config.NeedSign;
            }
        }

        public virtual SamplingInspBill GetSamplingInspBillById(double id)
        {
            // Loads the bill with its view properties inside a DataAuths.LoadAll scope, which ends
            // with the using block.
            using (DataAuths.LoadAll())
                return RF.GetById<SamplingInspBill>(id, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<Process> GetHighestCategoryVersionProcess(SamplingInspBill bill, string keyWord, PagingInfo pagingInfo)
        {
            // Uses the item's first quality-category relation. Without one, or without any item or
            // category standard, the method throws.
            var itemCategory = Query<ItemCategoryRelation>().Where(p => p.ItemId == bill.ItemId && p.Type == CategoryType.QualityCategory).FirstOrDefault();
            if (itemCategory == null || itemCategory.ItemCategoryId == null)
            {
                throw new ValidationException("物料不存在维护了分类编码的【质量类别】，请维护后重试".L10N());
            }

            StandardsController controller = AppRuntime.Service.Resolve<StandardsController>();
            var item = controller.GetHighestVersionDoc(bill.ItemId, InspectionType.InspectionProcess);
            var catgeory = controller.ItemGetHighestCategoryVersionDoc(itemCategory.ItemCategoryId.Value, InspectionType.InspectionProcess, bill.Item);
            bill.ItemStandardId = item?.Id;
            bill.CategoryStandardId = catgeory?.Id;

            if (bill.ItemStandardId == null && bill.CategoryStandardId == null)
            {
                throw new ValidationException("不存在检验类型为【过程检验】，质量分类编码为【{0}】，状态为【可用】的分类检验标准，请维护后重试".L10nFormat(itemCategory.ItemCategory.Code));
            }

            var standardDetails = GetStandardDetails(bill);
            // The offered processes are those referenced by the standard's details, de-duplicated,
            // then optionally narrowed by keyword on code or name, and paged.
            var itemProcessIdList = standardDetails.Where(p => p.ProcessId.HasValue).Select(p => p.ProcessId.Value).Distinct().ToList();

            return Query<Process>().Where(p => itemProcessIdList.Contains(p.Id))
                 .WhereIf(keyWord.IsNotEmpty(),
                   p => p.Code.Contains("%" + keyWord + "%") ||
                   p.Name.Contains("%" + keyWord + "%"))
                 .ToList(pagingInfo);

        }

        /// <summary>
        /// 获取SamplingInspBill是否显示填充按钮
        /// </summary>
        /// <returns></returns>
        public virtual bool GetSamplingInspIsShowFillCommand()
        {
            // A missing config throws. The value is copied onto bills as IsShow in WritingReport
            // and when a bill is created from a work order.
            SamplingInspIsShowFillCommandConfigValue config =
                    ConfigService.GetConfig<SamplingInspIsShowFillCommandConfigValue>(new SamplingInspIsShowFillCommandConfig(), typeof(SamplingInspBill));
            if (config == null)
            {
                throw new ValidationException("未找到过程检验单【是否显示填充按钮】，请检查规则配置".L10N());
            }
            else
            {
                return config.IsShow;
            }
        }

        public virtual void ValidateWoAllSamping(double woId)
        {
            // Returns silently when the product has no quality category, no inspection mode
            // matches the fixed text, or no standard exists.
            WorkOrder wo = RF.GetById<WorkOrder>(woId);
            var itemCategory = AppRuntime.Service.Resolve<ItemController>().GetQualityCategory(wo.ProductId, CategoryType.QualityCategory);
            if (itemCategory == null || itemCategory.ItemCategory == null)
            {
                return;
            }

            Item item = RF.GetById<Item>(wo.ProductId);
            StandardsController controller = AppRuntime.Service.Resolve<StandardsController>();
            var prostd = controller.GetHighestVersionDoc(wo.ProductId, InspectionType.InspectionProcess);
            var categorystd = controller.ItemGetHighestCategoryVersionDoc(itemCategory.ItemCategoryId.Value, InspectionType.InspectionProcess, item);
            var mode = Query<InspectionMode>().Where(p => p.Code.Contains("正常") || p.Name.Contains("正常")).FirstOrDefault();
            if (mode == null)
            {
                return;
            }
            // A transient bill carrying only the standard ids and the mode is enough for
            // GetStandardDetails to read the required processes.
            var bill = new SamplingInspBill();
            bill.ItemStandardId = prostd?.Id;
            bill.CategoryStandardId = categorystd?.Id;
            bill.InspectionModeId = mode.Id;
            if (bill.ItemStandardId == null && bill.CategoryStandardId == null)
            {
                return;
            }

            IList<InspectionStandardDetailBase> standardDetails = GetStandardDetails(bill);

            List<double> woProcessIdList = new List<double>();
            //取工艺路线
            List<double> processList = AppRuntime.Service.Resolve<IPatrolInspBillEvent>().GetProcessList(new List<double>() { woId }).Distinct().ToList();
            if (processList.Count > 0)
            {
                woProcessIdList.AddRange(processList);
            }
            var standIds = standardDetails.Where(p => p.ProcessId.HasValue).Select(p => p.ProcessId.Value).Distinct().ToList();//标准里的工艺路线
            // Required processes are those both in the standard and on the work order's route, and
            // each needs a qualified bill. With standard {10, 20, 30}, route {10, 20} and
            // qualified {10}, process 20 is missing and its name is listed in the error.
            var useprocessIds = standIds.Intersect(woProcessIdList).ToList();// 当前工单工艺路线有的标准工艺路线Id 说明这些是要求检验的工序
            var sampIds = GetWorkOrderPassSamplingProcess(woId).Distinct().ToList();

            var difference = useprocessIds.Except(sampIds).ToList();
            if (difference.Count() > 0)
            {
                var processIds = Query<Process>().Where(p => difference.Contains(p.Id)).Select(p => p.Name).ToList<string>();
                throw new ValidationException("工单工序【{0}】不存在合格的过程检验单，不允许入库".L10nFormat(string.Join("】,【", processIds)));
            }

        }

        public virtual void ProcessingOpinionDoneHandle(ProcessingOpinionDoneEvent e)
        {
            // Only process-inspection events are handled, and an unknown bill id is ignored.
            if (e.InspectionType == InspectionType.InspectionProcess)
            {
                SamplingInspBill bill = RF.GetById<SamplingInspBill>(e.BillId);
                if (bill != null)
                {
                    SaveAuditOpinion(e, bill);
                }
            }
        }

        public virtual void FinishAuditDoneHandle(FinishAuditDoneEvent e)
        {
            if (e.InspectionType == InspectionType.InspectionProcess)
            {
                SamplingInspBill bill = RF.GetById<SamplingInspBill>(e.BillId);
                if (bill != null)
                {
                    // Puts the bill's linked failed-list audit back to DecisionMaking and saves
                    // only that audit; the bill itself is not saved.
                    bill.FailedListAudit.AudittingState = AudittingState.DecisionMaking;
                    RF.Save(bill.FailedListAudit);
                }
            }
        }
    }
}
