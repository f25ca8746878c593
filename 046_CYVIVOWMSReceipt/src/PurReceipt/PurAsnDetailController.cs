/*
 * Keeps each ASN detail's outsourcing deduction rows in step with the outsourcing lines of its
 * purchase order detail, and answers two receipt checks. The single-detail sync adds missing rows
 * to the detail's own list and saves that list. The array overload loads the details and the order
 * lines in two queries and saves only the new rows. ExistLotManage reports whether an item code is
 * batch-managed, and CheckReceiptUpperLimit tests a quantity against the over-receipt allowance
 * left on a purchase order line.
 */
using System;
using System.Linq;

using CYVIVO.PO.PurchaseOrders;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Packages;
using CYVIVO.Inventory;
using CYVIVO.EventMessages;

namespace CYVIVO.WMS.Receipt.PurReceipt
{
    public class PurAsnDetailController : DomainController
    {
        /// <summary>
		/// 同步ASN委外扣料明细
		/// </summary>
		/// <param name="purAsn"></param>
		public virtual void SynsPurAsnFastenersDetail(PurAsnDetail purAsn)
        {
            // The order line is loaded with view properties so its PurchaseOutsourcingDetailList
            // is available. When no order line has this Id, nothing is synced.
            var purchaseOrderDetail = RF.GetById<PurchaseOrderDetail>(purAsn.PurchaseOrderDetailId,
                new EagerLoadOptions().LoadWithViewProperty());

            if (purchaseOrderDetail != null)
            {
                var fastenersDetail = purAsn.PurAsnFastenersDetailList;
                var ids = fastenersDetail.Select(p => p.PurchaseOutsourcingDetailId).ToList();

                purchaseOrderDetail.PurchaseOutsourcingDetailList.ForEach(p =>
                {
                    if (!fastenersDetail.Any(q => ids.Contains(p.Id)))
                    {
                        fastenersDetail.Add(new PurAsnFastenersDetail()
                        {
                            PurAsnDetailId = purAsn.Id,
                            PurchaseOutsourcingDetailId = p.Id,
                        });
                    }
                });
                // Saving is skipped when no row was added or edited, so syncing a detail that is
                // already complete writes nothing.
                if (fastenersDetail.Any(p => p.PersistenceStatus != PersistenceStatus.Unchanged))
                {
                    RepositoryFactory.Save(fastenersDetail);
                }
            }
        }

        /// <summary>
        /// 同步ASN委外扣料明细
        /// </summary>
        /// <param name="detailIds"></param>
        public virtual void SynsPurAsnFastenersDetail(double[] detailIds)
        {
            var purDetail = Query<PurAsnDetail>().Where(p => detailIds.Contains(p.Id))
                .ToList(options: new EagerLoadOptions().LoadWithViewProperty());

            // Distinct order-detail ids let one query fetch every referenced order line, even when
            // several ASN details share one.
            var detailids = purDetail.Select(p => p.PurchaseOrderDetailId).Distinct().ToList().ToArray();

            var purchaseOrderDetail = Query<PurchaseOrderDetail>()
                .Where(p => detailids.Contains(p.Id))
                .ToList(options: new EagerLoadOptions().LoadWithViewProperty());

            // New rows are gathered here instead of being added to each detail's own list, and
            // they are saved together in one call when any exist.
            var resultList = new EntityList<PurAsnFastenersDetail>();

            purDetail.ForEach(purAsn =>
            {
                var headDetail = purchaseOrderDetail.Where(p => p.Id == purAsn.PurchaseOrderDetailId).ToList().FirstOrDefault();

                if (headDetail != null)
                {
                    // 获取委外扣料明细
                    var fastenersDetail = purAsn.PurAsnFastenersDetailList;
                    var ids = fastenersDetail.Select(p => p.PurchaseOutsourcingDetailId).ToList();

                    headDetail.PurchaseOutsourcingDetailList.ForEach(p =>
                    {
                        if (!fastenersDetail.Any(q => ids.Contains(p.Id)))
                        {
                            var entity = new PurAsnFastenersDetail()
                            {
                                PurAsnDetailId = purAsn.Id,
                                PurchaseOutsourcingDetailId = p.Id,
                            };

                            resultList.Add(entity);
                        }
                    });
                }
            });

            if (resultList.Count > 0)
            {
                RepositoryFactory.Save(resultList);
            }
        }

        public virtual bool ExistLotManage(string itemCode)
        {
            // Takes the first stock-data record whose item has this code. The result is false when
            // no record exists or IsBatch is not true.
            var itemStockData = Query<CYVIVO.WMS.Common.ItemStockData>().Join<CYVIVO.Core.Items.Item>((x, y) => x.ItemId == y.Id && y.Code == itemCode).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            return itemStockData?.IsBatch == true;
        }

        public virtual bool CheckReceiptUpperLimit(string poNo, string poLineNo, decimal receiptUpperLimit, double asnDetailId, decimal expectQty, decimal? actualQty)
        {
            // Sums the over-receipt (actual minus expected) already taken on other ASN details of
            // the same order number and line. It leaves out this detail and those with the
            // ReceiptQuaInspectCreateAsnQuaInspect process. Rows are loaded before summing, and no
            // rows give 0.
            var exactTotle = Query<PurAsnDetail>().Where(p => p.PurchaseOrder.No== poNo
                            && p.PurchaseOrderDetail.LineNo==poLineNo
                            && p.Id != asnDetailId
                            && p.QuaInspectionProcess != ProcessMode.ReceiptQuaInspectCreateAsnQuaInspect)
                            .ToList()
                            .Sum(p => p.ActualQty - p.ExpectQty);
            // Fails when actualQty exceeds expectQty plus the remaining allowance; e.g. expect
            // 100, limit 10 and others totalling 4 allow 106, so 107 returns false. A null
            // actualQty makes the comparison false and returns true.
            if (expectQty + receiptUpperLimit - exactTotle < actualQty)
            {
                return false;
            }
            return true;
        }
    }
}
