/*
 * Builds the paged queries for the label history report and the lot history report, plus a per-lot
 * detail list. Each report method starts from a query over a view model and adds one filter for
 * each criterion the caller filled in. It then applies the criteria's sort list and fetches only
 * the requested page, with view properties loaded in the same call. Blank strings and null values
 * are skipped, so an empty criteria object returns every row in the chosen order. Text criteria
 * match anywhere inside the column, while ids, enums and dates compare exactly or by range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.INV.WmsReports;
using System.Transactions;
namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// Holds no fields, so each query depends only on its arguments; the methods are virtual and
    /// can be overridden by a derived controller.
    /// </summary>
    public class WmsReportController : DomainController
    {
        /// <summary>
        /// 标签历史记录查询
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<LabelHistoryViewModel> GetLabelHistoryViewModel(LabelHistoryViewModelCriteria criteria)
        {
            // Each block below is skipped when its criterion is empty, and consecutive Where
            // filters combine with AND over only the fields given; for example LabelNo "A1" alone
            // keeps every row whose label number contains A1.
            var query = Query<LabelHistoryViewModel>();

            // 2021-12-06 标签号查询
            if (!String.IsNullOrEmpty(criteria.LabelNo))
                query.Where(p => p.LabelNo.Contains(criteria.LabelNo));

            // 2021-12-06 原始单号查询
            if (!String.IsNullOrEmpty(criteria.BillNo))
                query.Where(p => p.BillNo.Contains(criteria.BillNo));

            if (!String.IsNullOrEmpty(criteria.ItemCode))
            {
                // One text criterion searches two columns: ItemCode "bolt" keeps a row whose code
                // or whose name contains "bolt".
                query.Where(p => p.ItemCode.Contains(criteria.ItemCode) || p.ItemName.Contains(criteria.ItemCode));
            }
            if (criteria.TransactionType != null)
            {
                // The transaction type must match exactly, and it is only compared when a value
                // was chosen.
                query.Where(p => p.TransactionType == criteria.TransactionType);
            }
            if (!String.IsNullOrEmpty(criteria.LotCode))
            {
                query.Where(p => p.LotCode.Contains(criteria.LotCode));
            }
            // 2021-09-28 增加生产批次
            if (!String.IsNullOrEmpty(criteria.ProductBatch))
            {
                query.Where(p => p.ProductBatch.Contains(criteria.ProductBatch));
            }
            // 2021-12-06 增加物料类型查询
            if (!String.IsNullOrEmpty(criteria.ItemManagerName))
            {
                query.Where(p => p.ItemManagerName.Contains(criteria.ItemManagerName));
            }
            // 2021-09-30 增加实物仓库
            if (criteria.Warehouse != null)
            {
                // This block and the ERP warehouse block are entered when the reference entity on
                // the criteria is set, and then compare the view's id column with the criteria's
                // id.
                query.Where(p => p.WarehouseId == criteria.WarehouseId);
            }
            // 2021-09-30 增加erp仓库
            if (criteria.ErpWarehouse != null)
            {
                query.Where(p => p.ErpWarehouseId == criteria.ErpWarehouseId);
            }
            if (criteria.OrderType != null)
            {
                query.Where(p => p.OrderType == criteria.OrderType);
            }

            if (criteria.Transaction != null)
            {
                query.Where(p => p.TranscationId == criteria.TransactionId);
            }

            if (!String.IsNullOrEmpty(criteria.CreateByName))
            {
                query.Where(p => p.CreateByName.Contains(criteria.CreateByName));
            }
            // The begin and end bounds are independent and both inclusive. With only BeginValue
            // set, the range is open-ended from that moment on. With both bounds equal, only rows
            // created at exactly that instant remain.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue != null)
            {
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            }

            if (criteria.CreateDate != null && criteria.CreateDate.EndValue != null)
            {
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            }

            // Sorting comes after all the filters and uses the caller's order list. Paging then
            // takes just the page described by PagingInfo, and the eager load options ask for view
            // properties with the rows.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 批次记录历史明细表(待检)
        /// </summary>
        /// <param name="lotCode"></param>
        /// <param name="sortInfo"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<LotInHistoryDtlViewModel> GetLotInHistoryDtlViewModelByLotCode(string lotCode, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            // Matches the lot code exactly, unlike the substring search in the report queries, and
            // puts the newest UpdateDate first before the caller's sort list is applied.
            var query = Query<LotInHistoryDtlViewModel>()
                       .Where(r => r.LotCode == lotCode)
                       .OrderByDescending(r => r.UpdateDate)
                       .OrderBy(sortInfo);
            return query.ToList(pagingInfo,new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 批次履历报表查询
        /// </summary>
        public virtual EntityList<LotInHistoryViewModel> GetLotInHistoryViewModel(LotInHistoryViewModelCriteria criteria)
        {
            // Follows the same pattern as the label history query: each non-empty criterion adds
            // one AND filter, and the criteria object supplies sorting and paging.
            var query = Query<LotInHistoryViewModel>();
            if (!String.IsNullOrEmpty(criteria.AsnNo))
                query.Where(p => p.AsnNo.Contains(criteria.AsnNo));
            if (!String.IsNullOrEmpty(criteria.PoNo))
                query.Where(p => p.PoNo.Contains(criteria.PoNo));
            // The PO line number uses equality rather than Contains, so "1" does not match line
            // "10".
            if (!String.IsNullOrEmpty(criteria.PoLineNo))
                query.Where(p => p.PoLineNo == criteria.PoLineNo);
            if (!String.IsNullOrEmpty(criteria.ItemCode))
                query.Where(p => p.ItemCode.Contains(criteria.ItemCode) || p.ItemName.Contains(criteria.ItemCode));
            if (!String.IsNullOrEmpty(criteria.LotCode))
                query.Where(p => p.LotCode.Contains(criteria.LotCode));
            if (!String.IsNullOrEmpty(criteria.ProductBatch))
                query.Where(p => p.ProductBatch.Contains(criteria.ProductBatch));
            // Supplier, warehouse and ERP warehouse are nullable ids that must match exactly when
            // set.
            if (criteria.SupplierId != null)
                query.Where(p => p.SupplierId == criteria.SupplierId);
            if (criteria.WarehouseId != null)
                query.Where(p => p.WarehouseId == criteria.WarehouseId);
            if (criteria.ErpWarehouseId != null)
                query.Where(p => p.ErpWarehouseId == criteria.ErpWarehouseId);
            // The transaction date range works like the create date range above: either bound may
            // be left empty, and each bound is inclusive.
            if (criteria.TransactionDateRange != null && criteria.TransactionDateRange.BeginValue != null)
                query.Where(p => p.TransactionDate >= criteria.TransactionDateRange.BeginValue.Value);
            if (criteria.TransactionDateRange != null && criteria.TransactionDateRange.EndValue != null)
                query.Where(p => p.TransactionDate <= criteria.TransactionDateRange.EndValue.Value);
            if (!String.IsNullOrEmpty(criteria.SoNo))
                query.Where(p => p.SoNo.Contains(criteria.SoNo));
            if (!String.IsNullOrEmpty(criteria.WorkOrderNo))
                query.Where(p => p.WorkOrderNo.Contains(criteria.WorkOrderNo));
            if (!String.IsNullOrEmpty(criteria.EnterpriseName))
                query.Where(p => p.EnterpriseName.Contains(criteria.EnterpriseName));
            if (!String.IsNullOrEmpty(criteria.SpecificationModel))
                query.Where(p => p.SpecificationModel.Contains(criteria.SpecificationModel));
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
