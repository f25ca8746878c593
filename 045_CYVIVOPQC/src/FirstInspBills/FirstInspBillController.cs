/*
 * Serves first-inspection bills. It builds filtered, paged bill queries, issues new bill numbers
 * from the configured number rule, and joins defect codes for the report view. Results are derived
 * bottom-up: measured values decide each detail line, and the detail lines decide the bill, so
 * MatchInspectionResult must run on the details before MatchBillResult reads them. Two handlers
 * react to unqualified-audit workflow events, and they act only when the event concerns a first
 * inspection and the bill can still be loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Inspections;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.Common;
using CYVIVO.QMS.Common;

namespace CYVIVO.PQC.FirstInspBills
{
    /// <summary>
    /// 首检单控制器
    /// </summary>
    public partial class FirstInspBillController : BillController
    {
        /// <summary>
        /// 按查询条件查询首检单
        /// </summary>
        public virtual EntityList<FirstInspBill> GetFirstInspBills(FirstInspBillCriteria criteria, PagingInfo pagingInfo)
        {
            // A null criteria is rejected up front. Every other filter is optional and is added to
            // the queryer only when its field has a value.
            if (criteria == null) throw new ArgumentNullException("criteria", "查询实体参数不能为空".L10N());
            var queryer = Query<FirstInspBill>();
            // Number fields match by substring, so "12" finds any bill number containing 12. Id
            // and result fields below match exactly.
            if (criteria.No.IsNotEmpty()) queryer.Where(p => p.No.Contains(criteria.No));
            if (criteria.ReceiveRecordNo.IsNotEmpty()) queryer.Where(p => p.ReceiveRecordNo.Contains(criteria.ReceiveRecordNo));
            if (criteria.WorkOrderId.HasValue) queryer.Where(p => p.WorkOrderId == criteria.WorkOrderId);
            if (criteria.ItemId.HasValue) queryer.Where(p => p.ItemId == criteria.ItemId.Value);
            if (criteria.InspectionResult.HasValue) queryer.Where(p => p.InspectionResult == criteria.InspectionResult);
            // Either bound of the date range may be open, and both bounds are inclusive. With only
            // BeginValue set there is no upper limit.
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue) queryer.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) queryer.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            // Ordering supplied by the caller wins; otherwise the newest bills come first.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0) queryer.OrderBy(criteria.OrderInfoList);
            else queryer.OrderByDescending(p => p.CreateDate);
            // Paging is applied by the query, and view properties are loaded eagerly with each
            // bill.
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取最新的首检单号
        /// </summary>
        public virtual string GetFirstInspBillNo()
        {
            // The rule is looked up by NoConfig and the FirstInspBill type. A missing config or
            // rule stops with a validation error rather than producing an empty number.
            var config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(FirstInspBill));
            if (config == null || config.BacodeRule == null) throw new ValidationException("未找到首检单号生成规则，请检查规则配置".L10N());
            // Asks for one segment and returns the first one; if the rule yields nothing, the
            // result is null.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1, null).FirstOrDefault();
        }

        /// <summary>
        /// Returns every bill on the work order, or an empty list.
        /// </summary>
        public virtual EntityList<FirstInspBill> FirstInspBillHasWO(double workorderId)
        {
            return Query<FirstInspBill>().Where(p => p.WorkOrderId == workorderId).ToList();
        }

        public virtual EntityList<FirstInspBill> FirstInspBillHasItem(double itemId)
        {
            return Query<FirstInspBill>().Where(p => p.ItemId == itemId).ToList();
        }

        /// <summary>
        /// Only tells whether at least one bill uses the mode; the bills themselves are not loaded.
        /// </summary>
        public virtual bool FirstInspBillHasInspectionMode(double modeId)
        {
            return Query<FirstInspBill>().Where(p => p.InspectionModeId == modeId).Count() > 0;
        }

        /// <summary>
        /// 取首检单（含工序等视图属性）
        /// </summary>
        public virtual FirstInspBill GetFirstInspBillWithProcess(double billId)
        {
            // Null when no bill has that id.
            return Query<FirstInspBill>().Where(p => p.Id == billId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 首检单不合格明细
        /// </summary>
        public virtual EntityList<FirstInspBillDetail> GetFirstInspBillFailDetails(double billId)
        {
            // Only details marked Fail are returned, so details with no result yet are left out.
            return Query<FirstInspBillDetail>().Where(p => p.FirstInspBillId == billId && p.InspectionResult == InspectionResult.Fail).ToList();
        }

        /// <summary>
        /// 填写报告用的明细：连接缺陷代码与描述
        /// </summary>
        public virtual EntityList<FirstInspBillDetail> GetWritingReportDetails(IList<FirstInspBillDetail> list)
        {
            var rlist = new EntityList<FirstInspBillDetail>();
            if (list == null) return rlist;
            var ids = list.Where(p => p != null && !p.DefectCodes.IsNullOrEmpty())
                .SelectMany(p => p.DefectCodes.Split(',')).Distinct().Select(p => Convert.ToDouble(p)).ToList();
            var defects = AppRuntime.Service.Resolve<DefectController>().GetDefectList(ids);
            foreach (var detail in list)
            {
                if (!detail.DefectCodes.IsNullOrEmpty())
                {
                    // Codes are matched against the string form of each defect id, in the order
                    // stored on the detail, and ids with no defect record are dropped. For
                    // DefectCodes "12,7", where defect 12 has code A and defect 7 has code B,
                    // JoinDefectCodes becomes "A,B".
                    var joined = detail.DefectCodes.Split(',').Select(c => defects.FirstOrDefault(k => k.Id.ToString() == c)).Where(k => k != null).ToList();
                    detail.JoinDefectCodes = string.Join(",", joined.Select(k => k.Code));
                    detail.JoinDefectCodeDescriptions = string.Join(",", joined.Select(k => k.Description));
                }
                // Details without codes are still returned, with their join fields left as they
                // were.
                rlist.Add(detail);
            }
            // Nothing here is paged, so the total equals the number of details returned.
            rlist.SetTotalCount(rlist.Count);
            return rlist;
        }

        /// <summary>
        /// 根据明细结果判定整单
        /// </summary>
        [IgnoreProxy]
        public virtual void MatchBillResult(FirstInspBill bill)
        {
            if (bill == null) throw new ArgumentNullException(nameof(bill));
            var details = bill.FirstInspBillDetailList;
            // An empty detail list leaves the bill result unchanged.
            if (details.Count == 0) return;
            // If no detail has a result and at least one is enabled, the bill result is cleared.
            // Otherwise any enabled failing detail fails the bill, and everything else passes. A
            // failing detail that is disabled does not count, and a bill whose details are all
            // disabled and unset comes out Pass.
            if (details.All(p => p.InspectionResult == null) && details.Any(p => p.IsEnable)) bill.InspectionResult = null;
            else if (details.Any(p => p.IsEnable && p.InspectionResult == InspectionResult.Fail)) bill.InspectionResult = InspectionResult.Fail;
            else bill.InspectionResult = InspectionResult.Pass;
        }

        /// <summary>
        /// 根据实测值与上下限判定明细
        /// </summary>
        [IgnoreProxy]
        public virtual void MatchInspectionResult(FirstInspBillDetail detail)
        {
            if (detail == null) throw new ArgumentNullException(nameof(detail));
            // Disabled details keep whatever result they already had.
            if (!detail.IsEnable) return;
            // For quantitative items with at least one measured value, DefectQty is recounted as
            // the number of values outside the limits, and unmeasured values are skipped. Other
            // items keep the DefectQty already entered.
            if (detail.CheckTag == CheckTag.Quantitative && detail.ValueList.Any(p => p.CheckValue != null))
            {
                detail.DefectQty = detail.ValueList.Count(p => p.CheckValue != null && !InLimit(p.CheckValue.Value, detail));
            }
            // Above zero fails, exactly zero passes, and a DefectQty with no value clears the
            // result. For example, values 4.8, 5.2 and 6.1 with inclusive limits 5 and 6 give
            // DefectQty 2 and Fail.
            if (detail.DefectQty > 0) detail.InspectionResult = InspectionResult.Fail;
            else if (detail.DefectQty == 0) detail.InspectionResult = InspectionResult.Pass;
            else detail.InspectionResult = null;
        }

        /// <summary>
        /// A missing limit sets no bound on that side. The low limit is strict only for
        /// GreaterThan, and the high limit only for LessThan. So with LimitLow 5, a value of 5
        /// passes unless the compare type is GreaterThan.
        /// </summary>
        private static bool InLimit(decimal value, FirstInspBillDetail detail)
        {
            if (detail.LimitLow != null)
            {
                bool low = detail.LimitLowCompare == CompareType.GreaterThan ? value > detail.LimitLow : value >= detail.LimitLow;
                if (!low) return false;
            }
            if (detail.LimitMax != null)
            {
                bool max = detail.LimitMaxCompare == CompareType.LessThan ? value < detail.LimitMax : value <= detail.LimitMax;
                if (!max) return false;
            }
            return true;
        }

        /// <summary>
        /// Events for other inspection types and bills that no longer load are ignored. Otherwise
        /// the event and the loaded bill go to SaveAuditOpinion.
        /// </summary>
        public virtual void ProcessingOpinionDoneHandle(ProcessingOpinionDoneEvent e)
        {
            if (e.InspectionType == InspectionType.FirstInspection)
            {
                FirstInspBill bill = RF.GetById<FirstInspBill>(e.BillId);
                if (bill != null) SaveAuditOpinion(e, bill);
            }
        }

        /// <summary>
        /// Sets the bill's failed-list audit to DecisionMaking and saves only that audit record,
        /// not the bill. Nothing happens when the bill or its audit is missing.
        /// </summary>
        public virtual void FinishAuditDoneHandle(FinishAuditDoneEvent e)
        {
            if (e.InspectionType == InspectionType.FirstInspection)
            {
                FirstInspBill bill = RF.GetById<FirstInspBill>(e.BillId);
                if (bill != null && bill.FailedListAudit != null)
                {
                    bill.FailedListAudit.AudittingState = AudittingState.DecisionMaking;
                    RF.Save(bill.FailedListAudit);
                }
            }
        }
    }
}
