/*
 * Handles return-material receipts by LPN check, whole-notice submission and quality split.
 * Submission runs every given notice in one transaction: it sets each detail's actual quantity to
 * the expected one, fills a missing shelving location from the receive location, saves, then
 * passes the detail ids to CollectAsnDetail and GroundingAsnDetail in that order.
 * UpdateQualifiedNum puts a detail's whole quantity on one side by its return type.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController
    {
        /// <summary>
        /// 校验LPN并返回其在库库存（供其他模块批量建退料明细时调用）
        /// </summary>
        public virtual EntityList<LotLpnOnhand> BatchCreateAsnDetailCheckLpn(IEnumerable<string> lpns)
        {
            // A null argument becomes an empty list before the List overload runs.
            return BatchCreateAsnDetailCheckLpn((lpns ?? Enumerable.Empty<string>()).ToList());
        }

        /// <summary>
        /// 退料ASN整单提交：实收=期望，上架库位缺省取收货库位，然后收货并上架
        /// </summary>
        public virtual void SumbitRetAsn(List<double> asnIds)
        {
            // Null or empty input returns without opening a transaction.
            if (asnIds == null || asnIds.Count == 0) return;
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Distinct keeps a repeated id from being processed twice.
                foreach (var asnId in asnIds.Distinct())
                {
                    var details = Query<AsnDetail>().Where(p => p.AsnId == asnId).ToList();
                    // Throwing here skips Complete, so no notice in the batch is committed.
                    if (details.Count == 0)
                        throw new ValidationException("退料单[{0}]没有收货明细".L10nFormat(asnId));
                    details.ForEach(w =>
                    {
                        if (w.GroudingStorageLocationId == null) w.GroudingStorageLocationId = w.ReceiveStorageLocationId;
                        w.ActualQty = w.ExpectQty;
                    });
                    RepositoryFactory.Save(details);
                    var detailIds = details.Select(p => p.Id).ToList();
                    CollectAsnDetail(detailIds, true);
                    GroundingAsnDetail(detailIds);
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// 按退料类型更新明细的合格/不合格数量：良品退料全部合格，不良退料全部不合格
        /// </summary>
        public virtual void UpdateQualifiedNum(AsnDetail detail)
        {
            if (detail == null || !detail.ReturnType.HasValue) return;
            // Example: ActualQty null, ExpectQty 5 and a non-good return give QualifiedQty 0 and
            // UnQualifiedQty 5.
            var qty = detail.ActualQty ?? detail.ExpectQty;
            var good = detail.ReturnType.Value == ReturnType.GoodReturn;
            detail.QualifiedQty = good ? qty : 0;
            detail.UnQualifiedQty = good ? 0 : qty;
            RepositoryFactory.Save(detail);
        }
    }
}
