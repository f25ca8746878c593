/*
 * Rebuilds the inspection detail rows of a shipping inspection bill from the item and category
 * standards that are in effect today, and keeps per-report pass, fail and total counters.
 * WritingReport loads the bill inside a transaction and, unless the bill has already started,
 * resets its status. It then has GetInspBillDetail collect the standard details, drop periodic
 * items that are not due (SetRecurDetails and IsLoadRecurDetail), attach sampling steps and AQLs,
 * and create one detail per standard detail. Blank value rows are then added to each detail,
 * key-item flags are updated and the bill is saved before the scope completes. MatchBillResult,
 * GetShipInspBillNo and GetShipBillBarcodes are standalone helpers for the bill result, the bill
 * number and the barcode search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Menus;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Core.Items;
using CYVIVO.Core.Inspections;
using CYVIVO.DataAuth;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.ManagedProperty;
using CYVIVO.OQC.Common;
using CYVIVO.OQC.Configs;
using CYVIVO.OQC.Reports;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.QMS.RecurInsp;
using CYVIVO.QMS.Standards;
using CYVIVO.QMS.SamplingPlans;
using Entity = CYVIVO.Domain.Entity;
using CYVIVO.WorkFlow;
using CYVIVO.WorkFlow.Base;
using CYVIVO.CSM.Customers;
using CYVIVO.Data;

namespace CYVIVO.OQC.ShippingInspBills
{
    public partial class ShippingInspBillController : BillBaseController, IInspBillInterface
    {
        /// <summary>
        /// Adds one to the report's total and to its pass or fail count, and stamps the date parts
        /// from InspectDateEnd, which must have a value because .Value on an empty nullable throws.
        /// </summary>
        private void WriteReportData(ShippingInspBill bill, PrepareDataForShipBillReport report)
        {
            // A counter below 1 restarts at 1 and any other value goes up by one, so a TotalQty of
            // 0 becomes 1 and a TotalQty of 5 becomes 6.
            var totalQty = report.TotalQty < 1 ? 1 : report.TotalQty + 1;
            var year = bill.InspectDateEnd.Value.Year;
            var month = bill.InspectDateEnd.Value.Month;
            var day = bill.InspectDateEnd.Value.Day;
            var week = GetWeekOfYear(bill.InspectDateEnd.Value);
            var date = bill.InspectDateEnd.Value.Date;

            // The Set calls add columns to one update, which runs at Execute against the row with
            // report.Id.
            var updater = DB.Update<PrepareDataForShipBillReport>().Set(p => p.TotalQty, totalQty)
                .Set(p => p.Year, year)
                .Set(p => p.Month, month)
                .Set(p => p.Day, day)
                .Set(p => p.Week, week)
                .Set(p => p.InspectionDate, date);

            // A result other than Pass or Fail changes only the total and the date columns.
            if (bill.InspectionResult == InspectionResult.Pass)
            {
                var passQty = report.PassQty < 1 ? 1 : report.PassQty + 1;
                updater.Set(p => p.PassQty, passQty);
            }
            else if (bill.InspectionResult == InspectionResult.Fail)
            {
                var failQty = report.FailQty < 1 ? 1 : report.FailQty + 1;
                updater.Set(p => p.FailQty, failQty);
            }

            updater.Where(p => p.Id == report.Id).Execute();
        }

        /// <summary>
        /// Uses the same counting rule as WriteReportData but leaves the year, month, day, week and
        /// inspection date columns unchanged.
        /// </summary>
        private void UpdateReportData(ShippingInspBill bill, PrepareDataForShipBillReport result)
        {
            var totalQty = result.TotalQty < 1 ? 1 : result.TotalQty + 1;
            var updater = DB.Update<PrepareDataForShipBillReport>().Set(p => p.TotalQty, totalQty);

            if (bill.InspectionResult == InspectionResult.Pass)
            {
                var passQty = result.PassQty < 1 ? 1 : result.PassQty + 1;
                updater.Set(p => p.PassQty, passQty);
            }
            else if (bill.InspectionResult == InspectionResult.Fail)
            {
                var failQty = result.FailQty < 1 ? 1 : result.FailQty + 1;
                updater.Set(p => p.FailQty, failQty);
            }

            updater.Where(p => p.Id == result.Id).Execute();
        }
        /// <summary>
        /// 确认生成成品检验单据明细（重新生成明细）
        /// </summary>
        public virtual ShippingInspBill WritingReport(Double billId)
        {
            // Complete is reached only after the save, so an exception or the early return below
            // leaves the scope uncompleted.
            using (var scope = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName))
            {
                var bill = GetById<ShippingInspBill>(billId);

                // When the bill has a standard, needed details with no entered value lose their
                // defect quantity and result. If inspection has already started, the bill is
                // returned with those in-memory changes and is not saved or regenerated here.
                if (bill.ItemStandardId != null || bill.CategoryStandardId != null)
                {
                    foreach (var detail in bill.DetailList)
                    {
                        // All returns true for an empty ValueList, so a needed detail with no
                        // value rows is cleared as well.
                        if (detail.ValueList.All(p => p.CheckValue == null) && detail.CheckTag == CheckTag.NeedChecked)
                        {
                            detail.DefectQty = null;
                            detail.InspectionResult = null;
                        }
                    }
                    if (bill.InspectionStatus != InspectionStatus.NotStart)
                        return bill;
                }

                //修改抽样标准书版本
                SetInitStandardVer(bill, bill.CustomerId, false);

                bill.InspectionStatus = InspectionStatus.NotStart;
                // The query reads stored rows before the save below, so isStart is true only when
                // this bill had no detail rows in the database before this regeneration.
                var isStart = (Query<ShippingInspBillDetail>().Where(p => p.ShippingInspBillId == bill.Id).Count()) == 0;

                // GetInspBillDetail clears and refills the same bill object and returns it, so the
                // cast gives back this bill with its new details.
                var billDetail = GetInspBillDetail(bill) as ShippingInspBill;
                var valueConfig = ConfigService.GetConfig(new ValueConfig(), typeof(ShippingInspBill));

                // IsEnable mirrors IsSuitable. NeedNotChecked items get no value rows. Other items
                // get min(SamplingQty, configured Qty) blank rows, for example SamplingQty 32 with
                // Qty 5 gives 5 rows and SamplingQty 3 gives 3. The config's Qty must have a
                // value.
                foreach (ShippingInspBillDetail item in billDetail.BillDetails)
                {
                    if (item.IsSuitable) item.IsEnable = true;
                    if (!item.IsSuitable) item.IsEnable = false;
                    if (item.CheckTag == CheckTag.NeedNotChecked)
                    {
                    }
                    else
                    {
                        item.ValueList.AddRange(BuildShipInspVals(Math.Min((int)item.SamplingQty, valueConfig.Qty.Value)));
                    }
                }

                // Key-item information comes from the inspection log only on the first generation.
                // Otherwise, existing key-item flags are reapplied when the bill has any.
                if (billDetail.InspLogId != null && isStart)
                {
                    UpdateKeyInspItemInfo(billDetail);
                }
                else if (billDetail.HasKeyInspItems)
                {
                    billDetail = UpdateDetailsIsKeyInspItems(billDetail);
                }

                RepositoryFactory.Save(billDetail);
                scope.Complete();
                return billDetail;
            }
        }

        /// <summary>
        /// The existing details are cleared before the standards are read, so if the empty-standard
        /// check throws, the in-memory bill is left with no details.
        /// </summary>
        CYVIVO.QMS.Common.BillBase GetInspBillDetail(CYVIVO.QMS.Common.BillBase bill)
        {
            if (bill == null)
            {
                throw new ArgumentNullException("bill");
            }

            bill.BillDetails.Clear();

            // 获取检验标准
            var standardDetailList = GetInspStandardDetails(bill);

            // 读取抽样明细项目
            LoadSamplingInfo(standardDetailList);

            if (standardDetailList.Count < 1)
            {
                // The message names the bill number and the item, so bill.Item must be loaded at
                // this point.
                throw new ValidationException("{0}单据{1}物料未找到检验项目，请检查".L10nFormat(bill.No, bill.Item.Name));
            }

            standardDetailList.ForEach(a =>
            {
                // Each new detail is created by the repository for the collection's entity type
                // and gets its parent before FillInspBillDetail copies the standard fields.
                ShippingInspBillDetail newBillDetail = RepositoryFactory.Find(bill.BillDetails.EntityType).New() as ShippingInspBillDetail;
                newBillDetail.SetParentEntity(bill);
                FillInspBillDetail(newBillDetail, a);
                bill.BillDetails.Add(newBillDetail);
            });

            return bill;
        }

        /// <summary>
        /// 读取抽样明细项目
        /// </summary>
        /// <param name="standardDetailList"></param>
        private void LoadSamplingInfo(IList<InspectionStandardRecurDetailBase> standardDetailList)
        {
            // Sampling steps and their AQLs are fetched with one query per entity type and then
            // attached in memory through LoadProperty, not loaded one row at a time.
            var samplingStepIds = standardDetailList.Where(p => p.SamplingStepId.HasValue).Select(p => p.SamplingStepId.Value).Distinct().ToList();
            if (samplingStepIds?.Count > 0)
            {
                var samplingStepList = Query<SamplingStep>().Where(samplingStepIds.CreateContainsExpression<SamplingStep>()).ToList();
                Check.NotNullOrEmpty(samplingStepList, "抽样过程".L10N());

                // AQL ids are not de-duplicated, unlike step ids; repeated ids only repeat values
                // in the contains filter.
                var samplingAqlIds = samplingStepList.Where(p => p.SamplingAqlId.HasValue).Select(p => p.SamplingAqlId.Value).ToList();
                if (samplingAqlIds?.Count > 0)
                {
                    var aqlList = Query<SamplingAql>().Where(samplingAqlIds.CreateContainsExpression<SamplingAql>()).ToList();
                    Check.NotNullOrEmpty(aqlList, "抽样AQL".L10N());

                    samplingStepList.ForEach(step =>
                    {
                        if (step.SamplingAqlId.HasValue)
                        {
                            // A step whose AQL id is not found in aqlList gets null loaded as its
                            // AQL.
                            var aql = aqlList.FirstOrDefault(p => p.Id == step.SamplingAqlId);
                            step.LoadProperty(SamplingStep.SamplingAqlProperty, aql);
                        }
                    });
                }

                standardDetailList.ForEach(std =>
                {
                    if (std.SamplingStepId.HasValue)
                    {
                        // A standard detail whose step id is not in samplingStepList gets null
                        // loaded as its step.
                        var samplingStep = samplingStepList.FirstOrDefault(p => p.Id == std.SamplingStepId.Value);
                        std.LoadProperty(InspectionStandardRecurDetailBase.SamplingStepProperty, samplingStep);
                    }
                });
            }
        }

        /// <summary>
        /// 填充检验明细信息
        /// </summary>
        /// <param name="billDtl"></param>
        /// <param name="stdDetail"></param>
        private void FillInspBillDetail(ShippingInspBillDetail billDtl, QMS.Standards.InspectionStandardRecurDetailBase stdDetail)
        {
            // RecurInspDetailId was set on kept periodic items by IsLoadRecurDetail; the remaining
            // fields are copied by FillBillDetail.
            billDtl.InspectionCategory = stdDetail.InspectionCategory;
            billDtl.PeriodType = stdDetail.PeriodType;
            billDtl.Period = stdDetail.Period;
            billDtl.RecurInspDetailId = stdDetail.RecurInspDetailId;
            FillBillDetail(billDtl, stdDetail);
        }

        /// <summary>
        /// A num of zero or less gives an empty list.
        /// </summary>
        private EntityList<ShippingInspVal> BuildShipInspVals(int num)
        {
            var list = new EntityList<ShippingInspVal>();
            for (var i = 0; i < num; i++)
            {
                list.Add(new ShippingInspVal());
            }
            return list;
        }

        /// <summary>
        /// Details from both the item standard and the category standard are combined when both ids
        /// are set. Each detail must match the bill's inspection mode and be in effect today: start
        /// no later than 23:59:59.999 today, and end at or after midnight today or open-ended.
        /// </summary>
        private IList<InspectionStandardRecurDetailBase> GetInspStandardDetails(CYVIVO.QMS.Common.BillBase bill)
        {
            List<InspectionStandardRecurDetailBase> inspectionStandardDetails = new List<InspectionStandardRecurDetailBase>();

            var inspBill = bill as ShippingInspBill;
            Check.AssertNotNull(inspBill, "单据不是成品检验单据类型。");
            if (inspBill.ItemStandardId != null)
            {
                var itemDetails = Query<QMS.Standards.ItemInspectionStandardDetail>().Where(p =>
                    p.ItemInspectionId == inspBill.ItemStandardId
                    && p.InspectionModeId == inspBill.InspectionModeId
                    && (p.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1))
                    && (p.EffectiveEndTime >= DateTime.Today || p.EffectiveEndTime == null)).ToList();

                inspectionStandardDetails.AddRange(itemDetails);
            }

            if (inspBill.CategoryStandardId != null)
            {
                var categoryDetails = Query<QMS.Standards.CategoryInspectionDetail>().Where(p =>
                    p.CategoryInspectionId == inspBill.CategoryStandardId
                    && p.InspectionModeId == inspBill.InspectionModeId
                    && (p.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1))
                    && (p.EffectiveEndTime >= DateTime.Today || p.EffectiveEndTime == null)).ToList();
                inspectionStandardDetails.AddRange(categoryDetails);
            }

            // The periodic filter runs only when at least one RecurInspDetail item is present,
            // because it costs extra queries per item.
            if (inspectionStandardDetails.Any(p => p.InspectionCategory == InspectionCategory.RecurInspDetail)) SetRecurDetails(inspectionStandardDetails, inspBill);

            return inspectionStandardDetails;
        }

        /// <summary>
        /// 设置标准明细列表的正检项目
        /// </summary>
        private void SetRecurDetails(List<InspectionStandardRecurDetailBase> standardDetailList, ShippingInspBill bill)
        {
            // Walking backwards keeps RemoveAt from shifting entries not yet visited; removing
            // index 3 of 5 leaves indices 0 to 2 unchanged.
            for (var i = standardDetailList.Count - 1; i >= 0; i--)
            {
                var stdDetail = standardDetailList[i];
                if (stdDetail.InspectionCategory == InspectionCategory.RecurInspDetail && !IsLoadRecurDetail(stdDetail, bill))
                    standardDetailList.RemoveAt(i);
            }
        }

        /// <summary>
        /// 判断是否加载正检项目
        /// </summary>
        private bool IsLoadRecurDetail(CYVIVO.QMS.Standards.InspectionStandardRecurDetailBase stdDetail, ShippingInspBill bill)
        {
            // The standard's name and version come from the item or category standard, depending
            // on the detail's type. A missing standard gives null for both through ?., while a
            // null InspectionType makes .Value throw.
            CYVIVO.Core.Inspections.InspectionType inspectionType;
            string inspectionName = "";
            string inspectionVersion = "";

            if (stdDetail is CYVIVO.QMS.Standards.ItemInspectionStandardDetail)
            {
                var inspectionStd = RF.GetById<CYVIVO.QMS.Standards.ItemInspectionStandard>(bill.ItemStandardId);
                inspectionName = inspectionStd?.Name;
                inspectionVersion = inspectionStd?.Version;
                inspectionType = (stdDetail as CYVIVO.QMS.Standards.ItemInspectionStandardDetail).ItemInspection.InspectionType.Value;
            }
            else
            {
                var inspectionStd = RF.GetById<CYVIVO.QMS.Standards.CategoryInspectionStandard>(bill.CategoryStandardId);
                inspectionName = inspectionStd?.Name;
                inspectionVersion = inspectionStd?.Version;
                inspectionType = (stdDetail as CYVIVO.QMS.Standards.CategoryInspectionDetail).CategoryInspection.InspectionType.Value;
            }

            // The returned periodic record's Id is written onto the standard detail so that
            // FillInspBillDetail can copy it to the bill detail.
            var recurDetail = AppRuntime.Service.Resolve<RecurInspController>().GetOrCreateRecurInspDetail(stdDetail, inspectionType, inspectionName, inspectionVersion, bill.ItemId, bill.CustomerId);
            Check.AssertNotNull(recurDetail, "项目周期检不能为空。".L10N());
            stdDetail.RecurInspDetailId = recurDetail.Id;

            //项目不合格时，在配置的连续检验批次数内需检验
            if (recurDetail.IsFailInsp)
            {
                if (recurDetail.LastFailTime != null)
                {
                    var failBatchConfig = ConfigService.GetConfig(new RecurInspFailedItemInspectionBatchConfig(), typeof(ShippingInspBill));
                    if (failBatchConfig == null || failBatchConfig.FailedBatch == null)
                        throw new ValidationException("未找到成品检验-周期检项目不合格时连续检验批次配置信息,请检查配置项".L10N());

                    var prePreBill = Query<ShippingInspBillDetail>().Where(p => p.CreateDate > recurDetail.LastFailTime && p.RecurInspDetailId == recurDetail.Id && p.ShippingInspBillId != bill.Id).Count();
                    if (prePreBill < failBatchConfig.FailedBatch && bill.MergeState == MergeState.Default)
                        return true;
                }
            }
            //对于检验次数周期，按单据本身Id和上几次检验记录相差的次数
            if (recurDetail.PeriodType == PeriodType.InspTimes)
            {
                int preRecTimesBills = 0;

                // Counts earlier bills (smaller Id) on the same standard that were created since
                // the standard detail and are not merge children. A count divisible by Period + 1
                // loads the item: with Period 2, counts 0, 3 and 6 load it, which is every third
                // bill.
                IEntityQueryer<ShippingInspBill> queryer = Query<ShippingInspBill>().Where(p => p.CreateDate >= stdDetail.CreateDate && p.Id < bill.Id);
                queryer.Where(p => p.MergeState != MergeState.Children);

                if (stdDetail is CYVIVO.QMS.Standards.ItemInspectionStandardDetail) queryer.Where(p => p.ItemStandardId == bill.ItemStandardId);
                else queryer.Where(p => p.CategoryStandardId == bill.CategoryStandardId);

                preRecTimesBills = queryer.Count();

                //达到周期次数，需检验
                var mod = preRecTimesBills % (recurDetail.Period + 1);
                if (mod == 0 && bill.MergeState == MergeState.Default) return true;
            }
            //对于检验时间周期，距最近一次检验时间已达到周期且其后无检验记录，需检验
            if (recurDetail.PeriodType == PeriodType.InspTime)
            {
                // Loads the item when at least Period days have passed since InspTime and no other
                // bill has a detail row for it since then. If it was never inspected, it loads
                // when no other bill has one since the standard detail was created. Neither rule
                // checks MergeState.
                if (recurDetail.InspTime != null && (DateTime.Now - recurDetail.InspTime.Value).TotalDays >= recurDetail.Period)
                {
                    var preRecTimeBills = Query<ShippingInspBillDetail>().Where(p => p.CreateDate > recurDetail.InspTime.Value && p.RecurInspDetailId == recurDetail.Id && p.ShippingInspBillId != bill.Id).Count();
                    if (preRecTimeBills == 0)
                        return true;
                }
                if (recurDetail.InspTime == null)
                {
                    var preRecTimeBills = Query<ShippingInspBillDetail>().Where(p => p.CreateDate > stdDetail.CreateDate && p.RecurInspDetailId == recurDetail.Id && p.ShippingInspBillId != bill.Id).Count();
                    if (preRecTimeBills == 0)
                        return true;
                }
            }

            // A false result makes SetRecurDetails remove this item from the standard detail list.
            return false;
        }

        /// <summary>
        /// Requests one number from the configured rule and returns the first, or null if none
        /// comes back; the bill, which may be null, is passed through to the rule.
        /// </summary>
        public virtual string GetShipInspBillNo(ShippingInspBill bill = null)
        {
            var config = ConfigService.GetConfig(new NoConfig(), typeof(ShippingInspBill));
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到成品检验单单号生成规则,请检查规则配置".L10N());

            var no = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1, bill).FirstOrDefault();
            return no;
        }

        /// <summary>
        /// Merged parent bills, merged children with a parent, and bills with no details keep their
        /// result. Otherwise: all results null with at least one enabled detail gives null; any
        /// enabled Fail gives Fail; anything else gives Pass. So a bill whose details are all
        /// disabled with null results becomes Pass, and a Fail on a disabled detail is ignored.
        /// </summary>
        public virtual void MatchBillResult(ShippingInspBill bill)
        {
            if (bill == null) throw new ArgumentNullException("bill");
            if (bill.MergeState == MergeState.Merge) return; //合批的单据不更改检验结果
            if (bill.DetailList.Count > 0)
            {
                if (bill.TreePId != null && bill.IsMerge) return;

                bool isResultAllNull = bill.DetailList.All(p => p.InspectionResult == null);
                bool isExistsEnable = bill.DetailList.Any(p => p.IsEnable);

                //全部null，并且至少有一个启用项
                if (isResultAllNull && isExistsEnable)
                    bill.InspectionResult = null;
                //至少有一个不合格(未启用项目不计入)
                else if (bill.DetailList.Any(f => f.IsEnable && f.InspectionResult == InspectionResult.Fail))
                {
                    bill.InspectionResult = InspectionResult.Fail;
                }
                //剩下合格
                else
                {
                    bill.InspectionResult = InspectionResult.Pass;
                }
            }
        }

        /// <summary>
        /// An inspection number containing ';' is split and matched exactly, so "A;B" finds bills
        /// numbered A or B. Without ';' it is a substring match. The filters are combined with the
        /// barcode and work-order substring filters.
        /// </summary>
        public virtual EntityList<ShippingBillBarcode> GetShipBillBarcodes(ShippingBillBarcodeCriteria criteria, PagingInfo info)
        {
            var queryer = Query<ShippingBillBarcode>();

            if (criteria != null)
            {
                //单号查询
                if (criteria.InspNo.IsNotEmpty() && criteria.InspNo.Contains(';'))
                {
                    var inspNos = criteria.InspNo.Split(';');
                    queryer.Where(p => inspNos.Contains(p.Bill.No));
                }
                else if (criteria.InspNo.IsNotEmpty() && criteria.InspNo.IndexOf(';') <= 0)
                {
                    queryer.Where(p => p.Bill.No.Contains(criteria.InspNo));
                }

                //条码查询
                if (criteria.ItemBarcode.IsNotEmpty())
                    queryer.Where(p => p.Barcode.Contains(criteria.ItemBarcode));

                //工单号查询
                if (criteria.WorkOrderSn.IsNotEmpty())
                    queryer.Where(p => p.Bill.WorkOrder.No.Contains(criteria.WorkOrderSn));
            }

            // Results are paged by info, and view properties are eager-loaded with the barcodes.
            return queryer.ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
