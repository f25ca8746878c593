/*
 * Keeps outsourcing return bills, which track each batch of material shipped against an
 * outsourcing bill detail, in step with shipping and returns. The search method filters and pages
 * bills, then adds how much of each bill can still be returned, computed from the summed remaining
 * quantity of all bills on the same detail. UpdateOutSourceReturnBills adds shipped quantity to
 * bills and creates any that are missing. UpdateOutSourceReturnBillReturnQty moves quantity from
 * remaining to returned and adds the same amount to the detail's counters. Both update methods set
 * the bill to Return whenever its remaining quantity drops to zero or below.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.OutSourceReturnBills
{
    public class OutSourceReturnBillController : DomainController
    {
        public virtual EntityList<OutSourceReturnBill> GetOutSourceReturnBills(OutSourceReturnBillCriteria criteria)
        {
            var query = Query<OutSourceReturnBill>();
            // The special view keeps only saved bills that still have quantity left, and the
            // criteria below can narrow it further.
            if (criteria.IsSpecial)
            {
                query.Where(p => p.OutItemState == OutItemState.Save && p.RemainQty > 0);
            }
            if (criteria.OutSourceItemBillNo.IsNotEmpty()) query.Where(p => p.OutSourceItemBill.No.Contains(criteria.OutSourceItemBillNo));
            if (criteria.ItemCode.IsNotEmpty()) query.Where(p => p.Item.Code.Contains(criteria.ItemCode));
            if (criteria.ItemName.IsNotEmpty()) query.Where(p => p.Item.Name.Contains(criteria.ItemName));
            if (criteria.BillFullNo.IsNotEmpty()) query.Where(p => p.BillFullNo.Contains(criteria.BillFullNo));
            if (criteria.PoFullNo.IsNotEmpty()) query.Where(p => p.OutSourceItemBill.PoFullNo.Contains(criteria.PoFullNo));
            if (criteria.OutItemCode.IsNotEmpty()) query.Where(p => p.OutSourceItemBillDtl.Item.Code.Contains(criteria.OutItemCode));
            if (criteria.OutItemName.IsNotEmpty()) query.Where(p => p.OutSourceItemBillDtl.Item.Name.Contains(criteria.OutItemName));
            if (criteria.ProductBatch.IsNotEmpty()) query.Where(p => p.ProductBatch.Contains(criteria.ProductBatch));
            if (criteria.OutItemState != null)
            {
                query.Where(p => p.OutItemState == criteria.OutItemState);
            }
            if (criteria.SupplierKey.IsNotEmpty()) query.Where(p => p.OutSourceItemBill.Supplier.Code.Contains(criteria.SupplierKey) || p.OutSourceItemBill.Supplier.Name.Contains(criteria.SupplierKey));
            if (criteria.CreateById > 0) query.Where(p => p.CreateBy == criteria.CreateById);
            if (criteria.CreateDate.BeginValue != null) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue != null) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);

            // Caller-supplied sort columns win; without them, rows are grouped by state.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
            {
                query.OrderBy(criteria.OrderInfoList);
            }
            else
            {
                query.OrderBy(p => p.OutItemState);
            }

            var datas = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            // Remaining quantity is summed over every bill on a detail, not just the rows on this
            // page, so the detail ids are queried again in batches.
            var dtlIds = datas.Select(p => p.OutSourceItemBillDtlId).Distinct().ToList();
            var groupedByOutSourceItemBillDtlId = dtlIds.SplitContains(dtlId =>
            {
                return Query<OutSourceReturnBill>()
                        .Where(p => dtlId.Contains(p.OutSourceItemBillDtlId))
                  .Select(p => new
                  {
                      Remain_Qty = p.RemainQty,
                      Out_Source_Item_Bill_Dtl_Id = p.OutSourceItemBillDtlId
                  }).ToList();

            }).GroupBy(p => p.OutSourceItemBillDtlId).ToDictionary(p => p.Key, s => s.Sum(c => c.RemainQty));
            decimal remain_Qty;
            foreach (var data in datas)
            {
                // Example: remaining quantities summing to 100, Quantity 10, UnDeliveredQty 4 and
                // SingleQty 5 give 100 - (10 - 4) * 5 = 70. Rows whose detail has no sum keep
                // their loaded CanReturnQty.
                if (groupedByOutSourceItemBillDtlId.TryGetValue(data.OutSourceItemBillDtlId, out remain_Qty))
                    data.CanReturnQty = remain_Qty - ((data.Quantity - data.UnDeliveredQty) * data.SingleQty);
            }

            return datas;
        }

        public virtual EntityList<OutSourceReturnBill> GetOutSourceReturnBillByIds(List<double> idList, EagerLoadOptions elo)
        {
            // The query runs once per batch of ids from SplitContains, and the batches' results
            // are merged into one list.
            return idList.SplitContains(ids => Query<OutSourceReturnBill>().Where(p => ids.Contains(p.Id)).ToList(null, elo));
        }
        public virtual OutSourceReturnBill GetOutSourceReturnBillById(double id, EagerLoadOptions elo)
        {
            return RF.GetById<OutSourceReturnBill>(id, elo);
        }

        /// <summary>
        /// Single-bill form of the CanReturnQty formula used in the search, reading every bill on
        /// the same detail.
        /// </summary>
        public virtual decimal GetOutSourceReturnBillItemReturnQty(OutSourceReturnBill bill)
        {
            var datas = Query<OutSourceReturnBill>().Where(p => bill.OutSourceItemBillDtlId == p.OutSourceItemBillDtlId)
                  .Select(p => new
                  {
                      Remain_Qty = p.RemainQty
                  }).ToList();
            return datas.Sum(p => p.RemainQty) - ((bill.Quantity - bill.UnDeliveredQty) * bill.SingleQty);
        }
        public virtual EntityList<OutSourceReturnBill> GetOutSourceReturnBillByOSIDtlIds(List<double> idList, EagerLoadOptions elo)
        {
            return idList.SplitContains(ids => Query<OutSourceReturnBill>().Where(p => ids.Contains(p.OutSourceItemBillDtlId)).ToList(null, elo));
        }

        public virtual void UpdateOutSourceReturnBills(List<UpdateOutSourceReturnData> datas)
        {
            List<double> billIds = datas.Select(p => p.OutSourceItemBillId).Distinct().ToList();
            List<string> sourceKeys = datas.Select(p => p.SourceKey).Distinct().ToList();
            List<string> productBatchs = datas.Select(p => p.ProductBatch).Distinct().ToList();
            // The three Contains filters are applied independently, so this can load bills whose
            // combination matches no input row. The exact match is made per row in the loop.
            var outSourceReturnBills = Query<OutSourceReturnBill>().Where(p => billIds.Contains(p.OutSourceItemBillId) &&
                                     sourceKeys.Contains(p.SourceKey) && productBatchs.Contains(p.ProductBatch)).ToList();
            var outSourceDtls = Query<OutSourceItemBills.OutSourceItemBillDtl>().Where(p => billIds.Contains(p.OutSourceItemBillId) && sourceKeys.Contains(p.SourceKey)).ToList();

            foreach (var data in datas)
            {
                // Details are matched by bill and SourceKey. A missing detail throws before
                // anything is saved, so one bad row rejects the whole batch.
                var dtl = outSourceDtls.FirstOrDefault(p => p.OutSourceItemBillId == data.OutSourceItemBillId && p.SourceKey == data.SourceKey);
                if (dtl == null) throw new ValidationException("委外用料清单BOM[{0}]已被删除，请检查".L10nFormat(data.SourceKey));
                // A bill is identified by outsourcing bill, detail and product batch.
                var bill = outSourceReturnBills.FirstOrDefault(p => p.OutSourceItemBillId == data.OutSourceItemBillId && p.OutSourceItemBillDtlId == dtl.Id && p.ProductBatch == data.ProductBatch);
                if (bill == null)
                {
                    // A new bill starts with everything shipped still remaining and nothing
                    // returned.
                    bill = new OutSourceReturnBill()
                    {
                        OutSourceItemBillId = data.OutSourceItemBillId,
                        OutSourceItemBillDtlId = dtl.Id,
                        ItemId = data.ItemId,
                        OutItemState = OutItemState.Received,
                        ShippingQty = data.Qty,
                        ReturnQty = 0M,
                        RemainQty = data.Qty,
                        ProductBatch = data.ProductBatch,
                        SourceKey = data.SourceKey,
                        BillFullNo = dtl.OutSourceItemBill.BillFullNo
                    };
                    if (bill.RemainQty <= 0) bill.OutItemState = OutItemState.Return;
                    // Adding the new bill to the list lets later rows with the same key add to it
                    // instead of creating a duplicate.
                    outSourceReturnBills.Add(bill);
                }
                else
                {
                    // State is reset to Received first, so a bill that had reached Return reopens
                    // when more quantity ships.
                    bill.OutItemState = OutItemState.Received;
                    bill.ShippingQty += data.Qty;
                    bill.RemainQty += data.Qty;
                    if (bill.RemainQty <= 0) bill.OutItemState = OutItemState.Return;
                }
            }
            // Every loaded bill is saved, including ones no input row touched.
            RepositoryFactory.Save(outSourceReturnBills);
        }
        public virtual void UpdateOutSourceReturnBillReturnQty(double id, decimal qty)
        {
            var bill = RF.GetById<OutSourceReturnBill>(id);
            // An unknown id is ignored silently, and the detail is not updated either.
            if (bill == null) return;
            bill.ReturnQty += qty;
            bill.RemainQty -= qty;
            // Example: RemainQty 8 and qty 10 leave -2, so the bill is marked Return. The state is
            // never set back to Received here.
            if (bill.RemainQty <= 0) bill.OutItemState = OutItemState.Return;
            RepositoryFactory.Save(bill);
            // The detail's BuildQty and ReturnQty are raised by the same qty in the database,
            // using each column's current stored value.
            DB.Update<OutSourceItemBills.OutSourceItemBillDtl>().Set(p => p.BuildQty, s => s.BuildQty + qty)
                                                                .Set(p => p.ReturnQty, s => s.ReturnQty + qty)
                                                                .Where(p => p.Id == bill.OutSourceItemBillDtlId)
                                                                .Execute();
        }
    }
    /// <summary>
    /// One shipped quantity to add, keyed by outsourcing bill, SourceKey and ProductBatch.
    /// </summary>
    public class UpdateOutSourceReturnData
    {
        public double OutSourceItemBillId { get; set; }
        public string SourceKey { get; set; }
        public decimal Qty { get; set; }
        public double ItemId { get; set; }
        public string ProductBatch { get; set; }
    }
}
