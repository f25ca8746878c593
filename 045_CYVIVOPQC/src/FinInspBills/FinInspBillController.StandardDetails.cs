/*
 * Resolves the item-level and category-level final inspection standards for a bill and turns their
 * inspection items into the bill's standard-detail rows, each with its own sampling figures. The
 * rows are filtered by process, and the whole rebuild and save happen in one transaction scope.
 * GetFinStdDetails drives this: it calls BuildFinStdDetails and then takes the bill-level sample
 * size, AQL, Ac and Re as the minimum over the new rows. The other members work on the same bill.
 * They merge stored sample and standard rows into an in-memory bill, copy standard rows into
 * per-sample inspection items, record defect codes, and bump report counters. They also raise a
 * PDCA report event, send a FeiShu reminder for a work order, and draw random values for
 * auto-fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Barcodes;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Context;
using CYVIVO.Core.Common;
using CYVIVO.Core.Exceptions;
using CYVIVO.Core.FeiShu;
using CYVIVO.Core.Inspections;
using CYVIVO.CSM;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.DataAuth;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.DataTrace.PushMsg;
using CYVIVO.EventMessages.DataTrace.PushMsg.FinInspBill;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.PatrolInspBills;
using CYVIVO.EventMessages.PDCA;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.MED.Core;
using CYVIVO.MED.Core.Signature;
using CYVIVO.PQC.Common;
using CYVIVO.PQC.Configs;
using CYVIVO.PQC.Reports;
using CYVIVO.QMS;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.Standards;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.Signature;
using CYVIVO.Tech.Processs;
using CYVIVO.Utils;
using CYVIVO.WorkFlow.Base;
using CYVIVO.Common.Organizations;
using OrganizationConfig = CYVIVO.Core.FeiShu.OrganizationConfig;

namespace CYVIVO.PQC.FinInspBills
{
    public partial class FinInspBillController : BillController, IFinInspBill
    {



        /// <summary>
        /// Returns null when the bill has no item, and returns the bill unchanged when its
        /// standards are already set and inspection has left Waiting. Otherwise it rebuilds the
        /// standard details and saves the bill.
        /// </summary>
        public virtual FinInspBill GetFinStdDetails(double billId)
        {
            // Reading, rebuilding and saving share this scope. Complete is reached only after
            // Save, so any ValidationException thrown on the way skips it.
            using (var scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                var bill = GetById<FinInspBill>(billId);
                // An ItemId of 0 gives nothing to look standards up by, so the caller gets null
                // instead of an error.
                if (bill.ItemId == 0)
                    return null;
                // A bill still in Waiting falls through even if its standard ids are set, so its
                // details are rebuilt from the current highest versions on every call.
                if ((bill.ItemStandardId != null || bill.CategoryStandardId != null) && bill.InspectionStatus != InspectionStatus.Waiting)
                    return bill;
                //查找出工站所属的SFG
                var category = ((IServiceResolver)AppRuntime.Service).Resolve<ItemController>().GetQualityCategory(bill.ItemId, CategoryType.SFGCategory);
                // A missing quality category is an error only when the Item is loaded, because its
                // code and name go into the message. Without the Item, null is returned.
                if (category == null || category.ItemCategory == null)
                {
                    if (bill.Item == null)
                        return null;
                    throw new ValidationException(itemNoQuality.L10nFormat(bill.Item.Code, bill.Item.Name));
                }

                var controler = ((IServiceResolver)AppRuntime.Service).Resolve<StandardsController>();
                // The item standard and the category standard are looked up independently, and
                // either may come back null. Both ids and versions are then stored on the bill.
                var standard = controler.GetHighestVersionDoc(bill.ItemId, InspectionType.FinalInspection, default(double?), true);
                var standard1 = controler.ItemGetHighestCategoryVersionDoc(category.ItemCategoryId.Value, InspectionType.FinalInspection, bill.Item,
                    default(double?), bill.IsFinInsp);

                bill.ItemStandardId = standard?.Id;
                bill.ProductStandardVer = standard?.Version;
                bill.CategoryStandardId = standard1?.Id;
                bill.CategoryStandardVer = standard1?.Version;
                // The bill needs at least one of the two standards. The message names the bill
                // number and the final inspection label.
                if (bill.ItemStandardId == null && bill.CategoryStandardId == null)
                    throw new ValidationException("单据：{0}，未维护{1}标准".L10nFormat(bill.No, EnumViewModel.EnumToLabel(InspectionType.FinalInspection)));

                var datails = BuildFinStdDetails(bill);
                // The old rows are cleared first so the rebuilt set replaces them instead of being
                // appended.
                bill.StandardDetails.Clear();
                bill.StandardDetails.AddRange(datails);
                // Bill-level values are the minima over the rows: sampling quantities of 5, 8 and
                // 13 give SampleQty 5. BuildFinStdDetails throws when it yields no rows, so Min
                // never sees an empty sequence.
                bill.SampleQty = bill.StandardDetails.Select(p => p.SamplingQty).Min();
                bill.Aql = bill.StandardDetails.Select(p => p.Aql).Min();
                bill.Ac = bill.StandardDetails.Select(p => p.Ac).Min();
                bill.Re = bill.StandardDetails.Select(p => p.Re).Min();
                RepositoryFactory.Save(bill);
                scope.Complete();
                return bill;
            }
        }

        /// <summary>
        /// Builds one FinStdDetail per standard item from GetStandardDetails that matches the
        /// bill's process set. For each row it computes sampling figures with CalcAql from the bill
        /// quantity and derives IsEnable from IsSuitable.
        /// </summary>
        public virtual List<FinStdDetail> BuildFinStdDetails(FinInspBill bill)
        {
            var processId = bill.ProcessId;
            var standardDetails = GetStandardDetails(bill);
            var standardfinDetails = new List<FinStdDetail>();
            var processIds = new List<double>();
            // The process set is the bill's own ProcessId when set. Otherwise it is the process
            // list that IPatrolInspBillEvent returns for the bill's work order, and it stays empty
            // when there is no work order.
            if (processId == null)
            {
                if (bill.WorkOrderId != null)
                {   // 优先从派工得到工序，如果没有再从工单获
                    var temp = ((IServiceResolver)AppRuntime.Service).Resolve<IPatrolInspBillEvent>().GetProcessList(new List<double> { bill.WorkOrderId.Value });
                    if (temp.Count > 0)
                        processIds.AddRange(temp);
                }
            }
            else
            {
                processIds.Add(processId.Value);
            }

            // An empty process set turns filtering off, so every standard item becomes a row.
            var flagIsNull = processIds.Count < 1;
            foreach (var p in standardDetails)
            {
                // -1 is kept for any other detail type. The checks compare exact runtime types, so
                // a subclass of either type also keeps -1 and, when filtering is on, survives only
                // if -1 is in the set.
                double? tempPid = -1;
                if (p.GetType() == typeof(ItemInspectionStandardDetail))
                    tempPid = (p as ItemInspectionStandardDetail).ProcessId;
                if (p.GetType() == typeof(CategoryInspectionDetail))
                    tempPid = (p as CategoryInspectionDetail).ProcessId;
                if (!flagIsNull && !processIds.Contains(tempPid.Value))
                    continue;

                // The row is created through the repository for the StandardDetails entity type.
                // It is attached to the bill and given an id before its fields are filled.
                var detail = RepositoryFactory.Find(bill.StandardDetails.EntityType).New() as FinStdDetail;
                detail.SetParentEntity(bill);
                detail.GenerateId();
                detail.InspectItemClasses = p.Category;
                detail.InspectItemName = p.Name;
                detail.TestTool = p.TestTool;
                detail.CheckTag = p.CheckTag;
                detail.InspectionBasis = p.InspectionBasis;
                detail.DefectGrade = p.DefectGrade;
                detail.TechnicalRequirements = p.TechnicalRequirements;
                detail.IsSuitable = p.IsSuitable;
                detail.LimitLowCompare = p.LimitLowCompare;
                detail.LimitMaxCompare = p.LimitMaxCompare;
                detail.LimitLow = p.LimitLow;
                detail.LimitMax = p.LimitMax;
                detail.Accuracy = p.Accuracy;
                detail.Unit = p.Unit;
                detail.StandardInspectItemId = p.Id;
                // A sampling step is a precondition: a standard item whose SamplingStepId is null
                // throws here.
                detail.SamplingStepId = p.SamplingStepId.Value;
                detail.ProcessId = tempPid;
                // The standard's order is kept but shifted by 100000, so an item with SortIndex 3
                // becomes 100003.
                detail.SortIndex = p.SortIndex + 100000;

                detail.CheckEquipCodes = p.CheckEquipCodes;
                detail.CheckEquipNames = p.CheckEquipNames;

                // CalcAql works from the row's sampling step and the bill quantity. A null Qty
                // raises a validation error saying the bill quantity must not be empty.
                CalcAql(detail, detail.SamplingStep, bill.Qty ?? throw new ValidationException("单据数量不能为空".L10N()));
                standardfinDetails.Add(detail);
            }

            // The message for an empty result is chosen in order: by process when the bill has
            // one, then by inspection mode, then a generic one naming the bill and product.
            if (standardfinDetails.Count < 1)
            {
                if (bill.ProcessId != null)
                    throw new ValidationException("{0}单据 {1}产品 {2}工序未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name, bill.Process.Name));
                if (bill.InspectionMode != null)
                    throw new ValidationException("{0}单据 {1}产品 {2}检验方式未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name, bill.InspectionMode.Name));
                throw new ValidationException("{0}单据{1}产品未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name));
            }

            // Unsuitable items are created disabled, so IsEnable always equals IsSuitable on a
            // freshly built row.
            foreach (var detail in standardfinDetails)
            {
                if (detail.IsSuitable)
                    detail.IsEnable = true;
                else
                    detail.IsEnable = false;
            }

            return standardfinDetails;
        }


        /// <summary>
        /// 将数据库中的StandardDetails以及DetailList与bill中的相互覆盖
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual FinInspBill GetAllBillInfo(FinInspBill bill)
        {
            // Loads the stored bill with its standard details, samples and sample details. If no
            // stored bill exists, the caller's bill is returned as is.
            var findBill = RF.GetById<FinInspBill>(bill.Id, new EagerLoadOptions()
                .LoadWith(FinInspBill.StandardDetailsProperty).LoadWith(FinInspBill.DetailListProperty)
                .LoadWith(FinInspSample.DetailListProperty));
            if (findBill == null)
                return bill;
            foreach (var srcBillDetail in findBill.DetailList)
            {
                // A stored sample is added only when the caller's bill neither holds it nor lists
                // it as deleted, so the caller's additions and deletions take precedence over
                // storage.
                if (bill.DetailList.All(x => x.Id != srcBillDetail.Id) &&
                    bill.DetailList.DeletedList.All(x => Convert.ToDouble(x.GetId()) != srcBillDetail.Id))
                {
                    foreach (var dtl in srcBillDetail.DetailList)
                    {
                        if (srcBillDetail.DetailList.All(x => x.Id != dtl.Id) &&
                           srcBillDetail.DetailList.DeletedList.All(x =>
                               Convert.ToDouble(x.GetId()) != dtl.Id))
                            srcBillDetail.DetailList.Add(dtl);
                    }
                    bill.DetailList.Add(srcBillDetail);
                }
            }
            // Standard details merge by the same rule: stored rows are added only when absent from
            // both the current and the deleted lists.
            foreach (var srcBillDetail in findBill.StandardDetails)
            {
                if (bill.StandardDetails.All(x => x.Id != srcBillDetail.Id) &&
                    bill.StandardDetails.DeletedList.All(x => Convert.ToDouble(x.GetId()) != srcBillDetail.Id))
                    bill.StandardDetails.Add(srcBillDetail);
            }
            return bill;
        }

        /// <summary>
        /// Picks count distinct elements by drawing random indexes and rejecting elements already
        /// chosen. Sameness is by Contains, so equal values in numbers count as one choice. A new
        /// Random is created on each call.
        /// </summary>
        public virtual List<T> GetRandomList<T>(List<T> numbers, int count)
        {
            Random random = new Random();
            List<T> selectedNumbers = new List<T>();

            while (selectedNumbers.Count < count)
            {
                int randomIndex = random.Next(numbers.Count);
                T randomNumber = numbers[randomIndex];

                if (!selectedNumbers.Contains(randomNumber))
                {
                    selectedNumbers.Add(randomNumber);
                }
            }

            return selectedNumbers;
        }

        /// <summary>
        /// For each sample detail with defect codes, the comma-separated list is split and each
        /// code is parsed as a double defect id. One DefectsInFinBillDtls row is saved per code:
        /// "12,15" saves two rows for that detail.
        /// </summary>
        protected virtual void RecordDefectsToDetails(FinInspBill bill)
        {
            foreach (var sample in bill.DetailList)
            {
                foreach (var sampleDetail in sample.DetailList)
                {
                    if (sampleDetail.DefectCodes.IsNotEmpty())
                    {
                        // InspectDateEnd must be set before this runs. Every saved row carries its
                        // year, month, day, week of year and date part.
                        var year = bill.InspectDateEnd.Value.Year;
                        var month = bill.InspectDateEnd.Value.Month;
                        var day = bill.InspectDateEnd.Value.Day;
                        var week = GetWeekOfYear((DateTime)bill.InspectDateEnd);
                        var InspectionDate = bill.InspectDateEnd.Value.Date;
                        foreach (var defectCode in sampleDetail.DefectCodes.Split(','))
                        {
                            double _defectCode = Convert.ToDouble(defectCode);
                            var defectsInBillDetail = new DefectsInFinBillDtls();
                            defectsInBillDetail.GenerateId();
                            defectsInBillDetail.Year = year;
                            defectsInBillDetail.Month = month;
                            defectsInBillDetail.Day = day;
                            defectsInBillDetail.Week = week;
                            defectsInBillDetail.InspectionDate = InspectionDate;
                            defectsInBillDetail.BillId = bill.Id;
                            defectsInBillDetail.ItemId = bill.ItemId;
                            defectsInBillDetail.WorkShopId = bill.WorkShopId;
                            defectsInBillDetail.BillDetailId = sampleDetail.Id;
                            defectsInBillDetail.DefectId = _defectCode;
                            RepositoryFactory.Save(defectsInBillDetail);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bumps the counters of one report row, using the counts on the report object passed in.
        /// The update sets the values directly instead of adding to the stored ones.
        /// </summary>
        private void WriteReportData(FinInspBill bill, PrepareDataForSamplBillReport report)
        {
            // A count below 1 restarts at 1 and any other count goes up by one: 0 becomes 1, 7
            // becomes 8, and -2 becomes 1.
            int totalValue = report.TotalQty < 1 ? 1 : report.TotalQty + 1;
            var year = bill.InspectDateEnd.Value.Year;
            var month = bill.InspectDateEnd.Value.Month;
            var day = bill.InspectDateEnd.Value.Day;
            var week = GetWeekOfYear((DateTime)bill.InspectDateEnd);
            var InspectionDate = bill.InspectDateEnd.Value.Date;
            var updater = DB.Update<PrepareDataForSamplBillReport>().Set(p => p.TotalQty, totalValue).Set(p => p.Year, year)
                .Set(p => p.Month, month).Set(p => p.Day, day).Set(p => p.Week, week).Set(p => p.InspectionDate, InspectionDate);
            // Only Passed or Failed bumps a result counter. Any other result updates just TotalQty
            // and the date fields.
            if (bill.InspectionResult == InspectionResult.Passed)
            {
                int value = report.PassQty < 1 ? 1 : report.PassQty + 1;
                updater.Set(p => p.PassQty, value);
            }
            else if (bill.InspectionResult == InspectionResult.Failed)
            {
                int value = report.FailQty < 1 ? 1 : report.FailQty + 1;
                updater.Set(p => p.FailQty, value);
            }
            // The update is limited to the row with the report's id.
            updater.Where(p => p.Id == report.Id).Execute();
        }

        /// <summary>
        /// 成品检验单提交
        /// </summary>
        /// <param name="bill"></param>
        protected virtual void BillInspSubmitted(FinInspBill bill)
        {
            // The event carries the bill's defects, so the DefectsInFinBillDtls rows must be
            // recorded before submission for them to appear in the PDCA report.
            var theEvent = CreatePdcaReportSubmittedEvent(bill);
            ((IServiceResolver)AppRuntime.Service).Resolve<ICreatePdcaReportEvent>().GeneratePdcaReport(theEvent);
        }

        private CreatePdcaReportEvent CreatePdcaReportSubmittedEvent(FinInspBill bill)
        {
            // Defects are found by joining on the rows recorded for this bill. Distinct makes a
            // defect recorded on several sample details appear once, and view properties are
            // loaded eagerly.
            var theDefectIds = Query<Defect>().Join<Defect, DefectsInFinBillDtls>((it, p) => it.Id == p.DefectId && p.BillId == bill.Id).Distinct().ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var theEvent = CreatePdcaEventInfo(bill, theDefectIds);
            // After CreatePdcaEventInfo fills the common fields, the factory, workshop, line and
            // work group ids are copied from the bill.
            theEvent.FactoryId = bill.FactoryId;
            theEvent.WorkShopId = bill.WorkShopId;
            theEvent.LineId = bill.LineId;
            theEvent.WorkGroupId = bill.WorkGroupId;
            return theEvent;
        }

        /// <summary>
        /// Sends a reminder only when the work order has no final inspection bill whose result is
        /// other than Failed, that is, when it has none at all or only failed ones.
        /// </summary>
        public virtual void ToStorageSendFeiShu(double woId)
        {
            var wo = RF.GetById<WorkOrder>(woId);
            var woHasFinInspBill = Query<FinInspBill>().Where(p => p.WorkOrderId == woId && p.InspectionResult != InspectionResult.Failed).Count() > 0;
            if (!woHasFinInspBill)
            {
                //发送飞书提醒
                var organzConfigInfo = ConfigService.GetConfig<OrganizationConfigValue>(new OrganizationConfig { });
                // Recipients come from the FinInsp entry of the organization config, split on
                // commas.
                var addressList = organzConfigInfo.FinInsp.Split(',').ToList();
                // Null-conditional access lets a missing resource, product or model still produce
                // a message, with that name left out.
                var message = "产线：{0}，产品机型：{1}，工单：{2}，已经有产品触发入库流程，请速前往做成品检验！".L10nFormat(wo.Resource?.Name, wo.Product?.Model?.Name, wo.No);
                //发送飞书
                ((IServiceResolver)AppRuntime.Service).Resolve<IErpUpload>().FeiShuBatchSendMsgByOrg(addressList, message, "FinInspBillController.ToStorageSendFeiShu");
            }
        }

        /// <summary>
        /// 根据标准详情生成检验项目创建方法
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual EntityList<FinInspSampleDetail> CreateFinInspSampleDetail(FinInspBill bill, CheckTag? checkTag)
        {
            var dtls = new EntityList<FinInspSampleDetail>();
            foreach (var standardDetail in bill.StandardDetails)
            {
                var dtl = new FinInspSampleDetail
                {
                    Ac = standardDetail.Ac,
                    AC1 = standardDetail.AC1,
                    Aql = standardDetail.Aql,
                    CheckTag = standardDetail.CheckTag,
                    DyRule = standardDetail.DyRule,
                    InspectionBasis = standardDetail.InspectionBasis,
                    InspectItemClasses = standardDetail.InspectItemClasses,
                    InspectItemName = standardDetail.InspectItemName,
                    IsEnable = standardDetail.IsEnable,
                    IsKeyInspItems = standardDetail.IsKeyInspItems,
                    IsSuitable = standardDetail.IsSuitable,
                    JoinCheckValues = standardDetail.JoinCheckValues,
                    JoinDefectCodeDescriptions = standardDetail.JoinDefectCodeDescriptions,
                    JoinDefectCodes = standardDetail.JoinDefectCodes,
                    LimitLow = standardDetail.LimitLow,
                    LimitLowCompare = standardDetail.LimitLowCompare,
                    LimitMax = standardDetail.LimitMax,
                    LimitMaxCompare = standardDetail.LimitMaxCompare,
                    Accuracy = standardDetail.Accuracy,
                    Process = standardDetail.Process,
                    ProcessId = standardDetail.ProcessId,
                    Re = standardDetail.Re,
                    Remark = standardDetail.Remark,
                    Responsibility = standardDetail.Responsibility,
                    ResponsibilityId = standardDetail.ResponsibilityId,
                    SamplingMode = standardDetail.SamplingMode,
                    SamplingQty = 1,
                    SamplingStepId = standardDetail.SamplingStepId,
                    StandardInspectItemId = standardDetail.StandardInspectItemId,
                    Stringency = standardDetail.Stringency,
                    TechnicalRequirements = standardDetail.TechnicalRequirements,
                    TestTool = standardDetail.TestTool,
                    TransferRuleDtl = standardDetail.TransferRuleDtl,
                    TransferRuleDtlId = standardDetail.TransferRuleDtlId,
                    TransferRuleId = standardDetail.TransferRuleId,
                    Unit = standardDetail.Unit,
                    UnitId = standardDetail.UnitId,
                    DefectGrade = standardDetail.DefectGrade,
                    DefectGradeId = standardDetail.DefectGradeId,
                    CheckEquipCodes = standardDetail.CheckEquipCodes,
                    CheckEquipNames = standardDetail.CheckEquipNames,
                    SortIndex = standardDetail.SortIndex,
                };
                dtls.Add(dtl);
            }
            // With a checkTag, only items with that tag are returned. Null returns every item.
            if (checkTag.HasValue)
            {
                var filtered = new EntityList<FinInspSampleDetail>();
                filtered.AddRange(dtls.Where(c => c.CheckTag == checkTag.Value));
                dtls = filtered;
            }
            return dtls;
        }

        /// <summary>
        /// Scales min and max by 10^precision, draws an integer, and scales back. With min 1.2, max
        /// 1.5 and precision 1, Next(12, 15) yields 12, 13 or 14, giving 1.2 to 1.4, because Next
        /// never returns its upper bound.
        /// </summary>
        public static decimal GetRandomNumber(decimal max, decimal min, CompareType limitLowCompare, CompareType limitMaxCompare, int precision, int count)  //这方法为自动填充
        {
            // A call with count 10 returns min without drawing. Starting from count 0, this allows
            // ten draws before min is used as the fallback.
            if (count == 10)
                return min;
            Random random = new Random();

            // 计算出比例系数
            decimal multiplier = (decimal)Math.Pow(10, precision);

            // 计算最小值和最大值的整数部分
            decimal minInteger = min * multiplier;
            // Both scaled bounds are truncated toward zero by the int casts that follow.
            decimal maxInteger = max * multiplier;

            // 生成随机整数
            int randomInteger = random.Next((int)minInteger, (int)maxInteger);

            // 将整数部分转换回小数部分
            decimal randomNumber = randomInteger / multiplier;
            // A strict GreaterThan lower bound rejects a draw equal to min, as 1.2 is in the
            // example. A strict LessThan upper bound rejects a draw equal to max.
            if (randomNumber < min || randomNumber > max || (limitLowCompare == CompareType.GreaterThan && randomNumber <= min) || (limitMaxCompare == CompareType.LessThan && randomNumber >= max))
            {
                count++;
                // Each retry draws again with count raised by one, so recursion ends at the
                // count-10 fallback at the latest.
                randomNumber = GetRandomNumber(max, min, limitLowCompare, limitMaxCompare, precision, count);
            }
            return randomNumber;
        }
    }
}
