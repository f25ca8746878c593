/*
 * Builds the paged patrol-inspection bill search. Each filled criterion adds a condition to one
 * query over PatrolInspBill: text fields match by substring, and ids, enums and flags match by
 * equality. Contract, notice, product and debug-number filters are first resolved in separate
 * queries to matching production-note or debug-notice ids, and the bill query is then limited to
 * those ids. Sorting follows the caller's order list or falls back to newest creation date.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.PQC.PatrolInspBills.ViewModels;
using CYVIVO.QMS.LawnDebugNotices;

namespace CYVIVO.PQC.PatrolInspBills
{
    public partial class PatrolInspBillController
    {
        /// <summary>
        /// 巡检查询：按查询实体的条件分页取巡检单（含视图属性）
        /// </summary>
        public virtual EntityList<PatrolInspBill> GetList(PatrolInspBillViewModelCriteria criteria)
        {
            // A null criteria object is rejected before any query is built; unset fields inside it
            // simply add no condition.
            if (criteria == null)
                throw new ArgumentNullException("criteria", "查询实体参数不能为空".L10N());
            var query = Query<PatrolInspBill>();
            // Each set criterion adds one more condition to query, so together they narrow the
            // result.
            if (criteria.BillType != null)
                query.Where(p => p.BillType == criteria.BillType);
            if (criteria.No.IsNotEmpty())
                query.Where(p => p.No.Contains(criteria.No));
            if (criteria.WorkShopId != null)
                query.Where(p => p.WorkShopId == criteria.WorkShopId);
            if (criteria.ResourceId != null)
                query.Where(p => p.LineId == criteria.ResourceId);
            if (criteria.InspectionStatus != null)
                query.Where(p => p.InspectionStatus == criteria.InspectionStatus);
            if (criteria.InspectionResult != null)
                query.Where(p => p.InspectionResult == criteria.InspectionResult);
            if (criteria.InspectorId != null)
                query.Where(p => p.InspectorId == criteria.InspectorId);
            // Begin and end are checked separately, so a range with only one bound filters on that
            // side alone; both bounds are inclusive.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue != null)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue != null)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            // Process is kept in the ProcessInPatrolInspBill link rows, so a process filter is a
            // join on bill id plus process id rather than a column test.
            if (criteria.ProcessId != null)
                query.Join<ProcessInPatrolInspBill>((x, y) => x.Id == y.PatrolInspBillId && y.ProcessId == criteria.ProcessId);
            if (criteria.CustomerName.IsNotEmpty())
                query.Where(p => p.CustomerName.Contains(criteria.CustomerName));
            if (criteria.Model.IsNotEmpty())
                query.Where(p => p.Model.Contains(criteria.Model));
            if (criteria.SilkModel.IsNotEmpty())
                query.Where(p => p.SilkModel.Contains(criteria.SilkModel));
            if (criteria.BatchNo.IsNotEmpty())
                query.Where(p => p.BatchNo.Contains(criteria.BatchNo));
            if (criteria.JoinDefectDesc.IsNotEmpty())
                query.Where(p => p.JoinDisplayDefectDesc.Contains(criteria.JoinDefectDesc));
            if (criteria.SilkName.IsNotEmpty())
                query.Where(p => p.WoSilkName.Contains(criteria.SilkName));
            if (criteria.PackingLabelSn.IsNotEmpty())
                query.Where(p => p.PackingLabelSn.Contains(criteria.PackingLabelSn));
            if (criteria.IsDebugNotice != null)
                query.Where(p => p.IsDebugNotice == criteria.IsDebugNotice);
            if (criteria.NewBatch != null)
                query.Where(p => p.NewBatch == criteria.NewBatch);
            if (criteria.WorkOrderNoNew.IsNotEmpty())
                query.Where(p => p.WorkOrderNoNew.Contains(criteria.WorkOrderNoNew));
            // 合同号、通知单号、产品编码/名称取自生产通知单
            if (criteria.ContractNo.IsNotEmpty() || criteria.ProductionNoteNo.IsNotEmpty() || criteria.ProductCode.IsNotEmpty() || criteria.ProductName.IsNotEmpty())
            {
                // Note ids are fetched first and converted to double? so they can be compared with
                // the nullable ProductionNoteId; each WhereIf adds its condition only when that
                // field is filled.
                var noteIds = Query<ProductionNote>()
                    .WhereIf(criteria.ContractNo.IsNotEmpty(), n => n.ContractNo.Contains(criteria.ContractNo))
                    .WhereIf(criteria.ProductionNoteNo.IsNotEmpty(), n => n.No.Contains(criteria.ProductionNoteNo))
                    .WhereIf(criteria.ProductCode.IsNotEmpty(), n => n.ProductCode.Contains(criteria.ProductCode))
                    .WhereIf(criteria.ProductName.IsNotEmpty(), n => n.ProductName.Contains(criteria.ProductName))
                    .ToList().Select(n => (double?)n.Id).ToList();
                // No matching note means no bill can match, so an empty list is returned at once
                // instead of running the bill query.
                if (!noteIds.Any()) return new EntityList<PatrolInspBill>();
                query.Where(p => noteIds.Contains(p.ProductionNoteId));
            }
            if (criteria.DebugNo.IsNotEmpty())
            {
                // Same two-step lookup as for notes: debug numbers are matched on LawnDebugNotice,
                // then bills are limited to those notice ids.
                var noticeIds = Query<LawnDebugNotice>().Where(n => n.DebugNo.Contains(criteria.DebugNo))
                    .ToList().Select(n => (double?)n.Id).ToList();
                if (!noticeIds.Any()) return new EntityList<PatrolInspBill>();
                query.Where(p => noticeIds.Contains(p.LawnDebugNoticeId));
            }
            // A caller-supplied order wins; without one, the newest bills come first.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
                query.OrderBy(criteria.OrderInfoList);
            else
                query.OrderByDescending(p => p.CreateDate);
            // PagingInfo picks the page, and LoadWithViewProperty loads the bills' view properties
            // along with them.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
