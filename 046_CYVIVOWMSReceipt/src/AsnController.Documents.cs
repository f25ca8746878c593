/*
 * Pages ASN document rows filtered by item, supplier and partial purchase order or ASN number. It
 * then fills each row's line state, inspection result, and qualified and unqualified quantities
 * from the ASN detail with the same ASN and line number. The state and inspection filters run
 * after paging, on the current page's rows only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Receipt;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController
    {
        /// <summary>
        /// 获取入库通知单单头数据：按物料、供应商、采购订单号、ASN单号查询单据资料，
        /// 并带出对应ASN明细行的状态、检验结果与合格/不合格数量（按明细状态、检验结果再筛选）
        /// </summary>
        public virtual EntityList GetAsnDocmentPage(Criteria criteria)
        {
            var c = criteria as AsnDocumentCriteria;
            var q = Query<AsnDocumentViewModel>();
            // The field filters apply only when criteria is an AsnDocumentCriteria, but ordering
            // and paging still read criteria.
            if (c != null)
            {
                if (c.ItemId.HasValue) q.Where(p => p.ItemId == c.ItemId);
                if (c.SupplierId.HasValue) q.Where(p => p.SupplierId == c.SupplierId);
                if (!string.IsNullOrEmpty(c.PurchaseOrder)) q.Where(p => p.PurchaseOrderNo.Contains(c.PurchaseOrder));
                if (!string.IsNullOrEmpty(c.PurAsnNo)) q.Where(p => p.AsnNo.Contains(c.PurAsnNo));
            }
            q.OrderBy(criteria.OrderInfoList);
            var docs = q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            // An empty page is returned as is, and the detail query is skipped.
            if (docs.Count == 0) return docs;

            var asnIds = docs.Select(p => p.AsnId).Distinct().ToList();
            var details = Query<AsnDetail>().Where(p => asnIds.Contains(p.AsnId)).ToList();
            // LineStates is a comma-separated list of AsnState names, so "Audit, Grounding" gives
            // two states. An unknown name makes Enum.Parse throw.
            var states = (c?.LineStates ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => (AsnState)Enum.Parse(typeof(AsnState), s.Trim())).ToList();
            var result = new EntityList<AsnDocumentViewModel>();
            foreach (var doc in docs)
            {
                var dtl = details.FirstOrDefault(p => p.AsnId == doc.AsnId && p.LineNo == doc.LineNo);
                if (dtl != null)
                {
                    doc.LineState = dtl.AsnState;
                    doc.InspectionResult = dtl.InspectionResult;
                    doc.QualifiedQty = dtl.QualifiedQty;
                    doc.UnQualifiedQty = dtl.UnQualifiedQty;
                }
                // When states are requested, a row without a line state is dropped.
                if (states.Count > 0 && (!doc.LineState.HasValue || !states.Contains(doc.LineState.Value))) continue;
                if (c?.InspectionResult != null && doc.InspectionResult != c.InspectionResult) continue;
                result.Add(doc);
            }
            // TotalCount is the paged query's count, taken before the state and result filters.
            result.TotalCount = docs.TotalCount;
            return result;
        }
    }
}
