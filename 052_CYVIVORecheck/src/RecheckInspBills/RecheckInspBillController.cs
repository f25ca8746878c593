/*
 * Serves recheck inspection bills. It generates bill numbers from the NoConfig barcode rule, reads
 * failed details, and enriches details for report writing with defect codes, descriptions and
 * out-of-limit values. It computes item and bill inspection results and handles unqualified-audit
 * workflow events. MatchInspectionResult sets each detail's InspectionResult, which
 * MatchBillResult then reads, so details should be matched before the bill. Both event handlers
 * ignore events whose type is not 复检 and load the bill by id.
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
using CYVIVO.QMS.Common;

namespace CYVIVO.Recheck.RecheckInspBills
{
    /// <summary>
    /// 超期复检单：单号、检验结果计算、不合格审理
    /// </summary>
    public class RecheckInspBillController : BillBaseController
    {
        /// <summary>
        /// 按编码规则生成超期复检单号
        /// </summary>
        public virtual string GetRecheckInspBillNo()
        {
            // Throws when no config or rule is found. Otherwise one number is generated, and the
            // first one is returned.
            var config = ConfigService.GetConfig(new NoConfig(), typeof(RecheckInspBill));
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到超期复检单号生成规则，请检查规则配置".L10N());
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// 单据的不合格检验项目
        /// </summary>
        public virtual EntityList<RecheckInspBillDetail> GetRecheckInspBillFailDetails(double billId)
        {
            return Query<RecheckInspBillDetail>()
                .Where(p => p.RecheckInspBillId == billId && p.InspectionResult == InspectionResult.Fail)
                .ToList();
        }

        /// <summary>
        /// 填写报告用的明细（带缺陷代码、描述和不合格测量值）
        /// </summary>
        public virtual EntityList<RecheckInspBillDetail> GetWritingReportDetails(IList<RecheckInspBillDetail> list)
        {
            // A null input gives null. The total count is set to the full list size, so the caller
            // sees every row as a single page.
            if (list == null) return null;
            EntityList<RecheckInspBillDetail> rlist = GetDetailList(list);
            rlist.SetTotalCount(rlist.Count);
            return rlist;
        }

        private EntityList<RecheckInspBillDetail> GetDetailList(IList<RecheckInspBillDetail> list)
        {
            var rlist = new EntityList<RecheckInspBillDetail>();
            // Defect ids from all details are gathered first, so defects are fetched with one
            // GetDefectList call instead of one call per detail.
            List<double> ids = GetDefectIds(list);
            var defects = AppRuntime.Service.Resolve<DefectController>().GetDefectList(ids);
            foreach (var detail in list)
            {
                if (!detail.DefectCodes.IsNullOrEmpty())
                {
                    var codes = detail.DefectCodes.Split(',').ToList();
                    // DefectCodes holds comma-separated defect ids, matched against each Id's
                    // string form. Ids with no defect are dropped, and the stored order is kept.
                    // For "5,9" where only 5 exists, JoinDefectCodes holds just defect 5's code.
                    var joindefectlist = codes.Select(p => defects.FirstOrDefault(k => k.Id.ToString() == p)).Where(p => p != null);
                    detail.JoinDefectCodes = string.Join(",", joindefectlist.Select(p => p.Code));
                    detail.JoinDefectCodeDescriptions = string.Join(",", joindefectlist.Select(p => p.Description));
                    // 提交后列出超限的测量值
                    if (detail.RecheckInspBill != null && detail.RecheckInspBill.InspectionStatus == InspectionStatus.Confirmed)
                    {
                        // Only on confirmed bills, this lists check values for which
                        // MatchInspectValueResult returns false. Details without defect codes are
                        // added unchanged.
                        var values = detail.ValueList.Where(p => p.CheckValue != null && !MatchInspectValueResult(p.CheckValue, detail)).Select(p => p.CheckValue).ToList();
                        if (values.Count > 0) detail.JoinCheckValues = string.Join(",", values);
                    }
                }
                rlist.Add(detail);
            }
            return rlist;
        }

        private static List<double> GetDefectIds(IList<RecheckInspBillDetail> details)
        {
            var ids = new List<string>();
            if (details != null)
            {
                foreach (var p in details)
                {
                    if (p == null || p.DefectCodes.IsNullOrEmpty()) continue;
                    ids = ids.Union(p.DefectCodes.Split(',')).ToList();
                }
            }
            return ids.ConvertAll(p => Convert.ToDouble(p));
        }

        /// <summary>
        /// 按测量值和上下限计算缺陷数，再按 Ac/Re 判定检验项目结果
        /// </summary>
        [IgnoreProxy]
        public virtual void MatchInspectionResult(RecheckInspBillDetail detail)
        {
            if (detail == null) throw new ArgumentNullException("detail");
            // Clears the result before the enable check. A disabled detail with a null DefectQty
            // therefore ends with a null result, and other disabled details keep their current
            // one.
            if (detail.DefectQty == null) detail.InspectionResult = null;
            if (!detail.IsEnable) return;
            if (detail.CheckTag == CheckTag.Quantitative && detail.ValueList.Count > 0)
            {
                // With both limits null, the entered DefectQty is kept. If every value is empty,
                // DefectQty becomes null. Otherwise it counts the values failing
                // MatchInspectValueResult.
                if (detail.LimitLow == null && detail.LimitMax == null) { }
                else if (detail.ValueList.All(p => p.CheckValue == null))
                    detail.DefectQty = null;
                else
                    detail.DefectQty = detail.ValueList.Count(p => p.CheckValue != null && !MatchInspectValueResult(p.CheckValue, detail));
            }
            // With Ac=1 and Re=2, two or more defects give Fail and zero or one give Qualified.
            // With Ac=0 and Re=3, one defect falls between them and the result is null. A null
            // DefectQty matches no branch and keeps the null set above.
            if (detail.DefectQty >= detail.Re)
                detail.InspectionResult = InspectionResult.Fail;
            else if (detail.DefectQty <= detail.Ac)
                detail.InspectionResult = InspectionResult.Qualified;
            else if (detail.DefectQty > detail.Ac && detail.DefectQty < detail.Re)
                detail.InspectionResult = null;
        }

        /// <summary>
        /// 任一启用的项目不合格则单据不合格；都未判定时单据结果为空
        /// </summary>
        [IgnoreProxy]
        public virtual void MatchBillResult(RecheckInspBill bill)
        {
            if (bill == null) throw new ArgumentNullException("bill");
            // An empty detail list leaves the bill result unchanged.
            if (bill.DetailList.Count == 0) return;
            // The result is null only when no detail has a result and at least one is enabled. An
            // enabled failed detail gives Fail. Every other case gives Qualified, including bills
            // whose details are all disabled.
            if (bill.DetailList.All(p => p.InspectionResult == null) && bill.DetailList.Any(p => p.IsEnable))
                bill.InspectionResult = null;
            else if (bill.DetailList.Any(p => p.IsEnable && p.InspectionResult == InspectionResult.Fail))
                bill.InspectionResult = InspectionResult.Fail;
            else
                bill.InspectionResult = InspectionResult.Qualified;
        }

        /// <summary>
        /// 不合格审理：保存处理意见
        /// </summary>
        public virtual void ProcessingOpinionDoneHandle(ProcessingOpinionDoneEvent e)
        {
            if (e.InspectionType != InspectionType.复检) return;
            var bill = RF.GetById<RecheckInspBill>(e.BillId);
            // An unknown bill id is ignored without error.
            if (bill != null) SaveAuditOpinion(e, bill);
        }

        /// <summary>
        /// 不合格审理完成：审理状态改为已审理
        /// </summary>
        public virtual void FinishAuditDoneHandle(FinishAuditDoneEvent e)
        {
            if (e.InspectionType != InspectionType.复检) return;
            var bill = RF.GetById<RecheckInspBill>(e.BillId);
            // Nothing is done when the bill or its FailedListAudit is missing. Only the audit
            // entity is saved, not the bill.
            if (bill?.FailedListAudit == null) return;
            bill.FailedListAudit.AudittingState = AudittingState.Audited;
            RepositoryFactory.Save(bill.FailedListAudit);
        }
    }
}
