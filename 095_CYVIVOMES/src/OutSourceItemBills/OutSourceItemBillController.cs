/*
 * Searches outsourced material lists (OutSourceItemBill) and their detail lines, and updates their
 * quantities and state. The paged search reads an OutSourceItemBillCriteria, whose Fetch calls it.
 * The lookups by key or id pass their lists to SplitContains and filter with Contains.
 * UpdateOutSourceItemBillQty works out a settable quantity from the detail lines' shipped and
 * first-issued amounts. ForceOutSourceItemBill closes lists after checking their OutSourceStock
 * records, and writes both tables inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Core.WorkOrders;

namespace CYVIVO.MES.OutSourceItemBills
{
    public partial class OutSourceItemBillController : DomainController
    {
        /// <summary>
        /// 分页查询委外用料清单. Text conditions match as substrings; the pop-up query (IsSpecial)
        /// lists only released and producing lists, like GetStockOSItemBills.
        /// </summary>
        public virtual EntityList<OutSourceItemBill> GetOutSourceItemBills(OutSourceItemBillCriteria criteria)
        {
            // Each filter below is added only when its condition is set, so a criteria with every
            // condition unset returns all lists, subject to paging.
            var query = Query<OutSourceItemBill>();
            if (criteria.PlanBeginDate != null)
            {
                // Both bounds are inclusive and either may be missing, which leaves an open-ended
                // range; a new criteria defaults this range to the current month.
                if (criteria.PlanBeginDate.BeginValue.HasValue) query.Where(p => p.PlanBeginDate >= criteria.PlanBeginDate.BeginValue);
                if (criteria.PlanBeginDate.EndValue.HasValue) query.Where(p => p.PlanBeginDate <= criteria.PlanBeginDate.EndValue);
            }
            if (!string.IsNullOrEmpty(criteria.ItemCode)) query.Where(p => p.Item.Code.Contains(criteria.ItemCode));
            if (!string.IsNullOrEmpty(criteria.No)) query.Where(p => p.No.Contains(criteria.No));
            if (!string.IsNullOrEmpty(criteria.BillNo)) query.Where(p => p.BillNo.Contains(criteria.BillNo));
            // Unlike the other text conditions, the line number must match exactly, so "1" does
            // not find "10".
            if (!string.IsNullOrEmpty(criteria.BillLineNo)) query.Where(p => p.BillLineNo == criteria.BillLineNo);
            if (!string.IsNullOrEmpty(criteria.BomNumber)) query.Where(p => p.BomNumber.Contains(criteria.BomNumber));
            if (!string.IsNullOrEmpty(criteria.SupplierCode)) query.Where(p => p.Supplier.Code.Contains(criteria.SupplierCode));
            if (!string.IsNullOrEmpty(criteria.PoNo)) query.Where(p => p.PoNo.Contains(criteria.PoNo));
            if (criteria.IsSpecial) query.Where(p => p.State == WorkOrderState.Release || p.State == WorkOrderState.Producing);
            // Sorting by the caller's order list comes before paging, so each page is cut from the
            // sorted result.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据计划Key获取OutSourceItemBill/计划订单
        /// </summary>
        /// <param name="erpKeys">计划Key列表</param>
        /// <returns>OutSourceItemBill/计划订单</returns>
        public virtual EntityList<OutSourceItemBill> GetOutSourceItemBillsByErpKey(List<string> erpKeys)
        {
            // The lambda is given a list of keys and returns the lists whose SourceKey is among
            // them; SplitContains supplies those lists and returns the combined result.
            return erpKeys.SplitContains(keys =>
            {
                return this.Query<OutSourceItemBill>().Where(p => keys.Contains(p.SourceKey)).ToList();
            });
        }

        /// <summary>
        /// 根据Id获取OutSourceItemBills/计划订单
        /// </summary>
        /// <param name="ids">Id列表</param>
        /// <returns>OutSourceItemBills/计划订单</returns>
        public virtual EntityList<OutSourceItemBill> GetOutSourceItemBillsById(List<double> ids)
        {
            return ids.SplitContains(keys =>
            {
                return this.Query<OutSourceItemBill>().Where(p => keys.Contains(p.Id)).ToList();
            });
        }

        /// <summary>
        /// 根据计划Key获取OutSourceItemBillDtl/计划用料清单
        /// </summary>
        /// <param name="erpKeys">计划Key列表</param>
        /// <returns>OutSourceItemBillDtls/计划用料清单</returns>
        public virtual EntityList<OutSourceItemBillDtl> GetOutSourceItemBillDtlsByErpKey(List<string> erpKeys)
        {
            return erpKeys.SplitContains(keys =>
            {
                return this.Query<OutSourceItemBillDtl>().Where(p => keys.Contains(p.SourceKey)).ToList();
            });
        }

        /// <summary>
        /// Lists that stock picking can use: only those in Release or Producing state. The keyword
        /// is matched as a substring of No and is ignored when empty; pagingInfo may be null.
        /// </summary>
        public virtual EntityList<OutSourceItemBill> GetStockOSItemBills(string keyword, PagingInfo pagingInfo = null)
        {
            return Query<OutSourceItemBill>()
                .Where(p => p.State == WorkOrderState.Release || p.State == WorkOrderState.Producing)
                .WhereIf(keyword.IsNotEmpty(), p => p.No.Contains(keyword))
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Returns null when no list has this id.
        /// </summary>
        public virtual OutSourceItemBill GetOSItemBillById(double id)
        {
            return Query<OutSourceItemBill>()
                .Where(p => p.Id == id)
                .FirstOrDefault();
        }

        /// <summary>
        /// The id here is the parent list's id, not a detail line id, so every line of that list
        /// comes back, unpaged, with view properties loaded.
        /// </summary>
        public virtual EntityList<OutSourceItemBillDtl> GetOSItemBillDtlById(double id)
        {
            return Query<OutSourceItemBillDtl>()
                .Where(p => p.OutSourceItemBillId == id)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// Unlike GetOSItemBillDtlById, this matches detail lines by their own Id.
        /// </summary>
        public virtual EntityList<OutSourceItemBillDtl> GetOSItemBillDtlsByIdList(List<double> ids)
        {
            return ids.SplitContains(keys =>
            {
                return this.Query<OutSourceItemBillDtl>().Where(p => keys.Contains(p.Id)).ToList();
            });
        }

        /// <summary>
        /// 领料数量检查控制机能
        /// </summary>
        /// <param name="bill">领料单对象</param>
        /// <param name="dtls">领料单行</param>
        public virtual void UpdateOutSourceItemBillQty(OutSourceItemBill bill, EntityList<OutSourceItemBillDtl> dtls)
        {

            // Only the lines that ExceptSupplierItems returns take part; if it returns none, the
            // bill is left unchanged.
            dtls = Service.Resolve<OutSourceStocks.OutSourceStockController>().ExceptSupplierItems(dtls);
            if (dtls.Count() > 0)
            {
                // For each line, the bill quantity is scaled by the share of the requirement
                // already issued, and the smallest result wins. Example: Qty 100; line A has 30
                // shipped + 10 first issued of 80 required, giving 50; line B has 60 + 0 of 100,
                // giving 60; min = 50.
                var min = dtls.Min(p => bill.Qty * (p.ShippingQty + p.FirstIssuanceQty) / p.RequireQty);

                // A zero or negative result leaves SetQty as it is.
                if (min > 0)
                {
                    // Rounds down, so 49.7 becomes 49. The result is then capped at the bill
                    // quantity, and SetQty is written only when it exceeds LastSetQty, so SetQty
                    // only grows past LastSetQty.
                    min = Math.Floor(min);
                    if (min > bill.Qty)
                        min = bill.Qty;
                    if (min > bill.LastSetQty)
                        bill.SetQty = min;
                }
            }
        }

        public virtual void ForceOutSourceItemBill(List<double> ids)
        {
            // An OutSourceStock in one of these states does not block closing; any other state
            // does.
            var states = new List<LES.StockOrders.StockState>()
            {
                LES.StockOrders.StockState.Released,
                LES.StockOrders.StockState.FirstReleased,
                LES.StockOrders.StockState.ProlongConfim
            };

            var stockBillCount = 0;
            // The lambda is given a list of ids (it calls Contains on it), with 1000 passed as the
            // batch argument; each batch adds its count to the running total.
            ids.SplitDataExecute(id =>
            {
                stockBillCount += Query<OutSourceStocks.OutSourceStock>()
                    .Where(p => id.Contains(p.OutSourceItemBillId))
                    .Where(p => !states.Contains(p.StockState))
                    .Count();
            }, 1000);

            // A single blocking stock record aborts the whole call before any list is updated.
            if (stockBillCount > 0)
                throw new Domain.Validation.ValidationException("存在未完成的委外领料单，不允许关闭".L10N());

            // Closing the lists and zeroing their lines' BuildQty run in one transaction on the
            // "MES" connection.
            using (var tran = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                ids.SplitDataExecute(id =>
                {
                    DB.Update<OutSourceItemBill>()
                    .Set(p => p.State, WorkOrderState.Close)
                    .Where(p => id.Contains(p.Id))
                    .Execute();

                    DB.Update<OutSourceItemBillDtl>()
                    .Set(p => p.BuildQty, 0)
                    .Where(p => id.Contains(p.OutSourceItemBillId))
                    .Execute();
                }, 1000);

                // Complete is reached only when every batch of both updates has succeeded; an
                // exception skips it.
                tran.Complete();
            }
        }

        public virtual EntityList<OutSourceItemBillDtlQtyViewModel> GetOutSourceItemBillDtlQtyViewModels(double billId, IList<CYVIVO.Domain.OrderInfo> orderInfoList, PagingInfo pagingInfo)
        {
            // Rows for one bill, sorted by the caller's order list and then paged, with view
            // properties loaded.
            var query = Query<OutSourceItemBillDtlQtyViewModel>().Where(o => o.OutSourceItemBillId == billId);

            return query.OrderBy(orderInfoList).ToList<OutSourceItemBillDtlQtyViewModel>(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<OSItemBillDtlReturnQtyViewModel> GetOSItemBillDtlReturnQtyViewModels(double billId)
        {
            // Returns every row for the bill, unpaged and in no set order.
            return Query<OSItemBillDtlReturnQtyViewModel>().Where(o => o.OutSourceItemBillId == billId).ToList();
        }
    }
}
