/*
 * Reads delivery-note detail rows (AsnDeliveryDetail) for receipt processing, each method building
 * a fresh query from BaseDao's Query() and filtering by delivery-note id, item, extension
 * property, line number, order-detail ids or source keys. Several methods join the Asn header, or
 * AsnDetail, so that header fields can filter or enrich the rows. Methods that take id lists pass
 * the list to SplitContains, and its lambda builds the query for the ids it is given. The
 * string-based lookups turn a separated id string into numbers with ParseIds and then reuse the
 * list overload of GetAsnDeliveryDetails.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Domain;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Dao;

namespace CYVIVO.WMS.Receipt
{
    public class AsnDeliveryDetailDao : BaseDao<AsnDeliveryDetail>
    {
        /// <summary>
        /// 根据ID获取送货单明细
        /// </summary>
        /// <param name="id"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual AsnDeliveryDetail GetAsnDeliveryDetail(double id, EagerLoadOptions elo)
        {
            return Query().Where(x => x.Id == id).FirstOrDefault(elo);
        }

        /// <summary>
        /// 根据采购订单明细id 获取送货单明细
        /// </summary>
        /// <param name="poDtlIds"></param>
        /// <returns></returns>
        public virtual IList<AsnDeliveryPoData> GetAsnDeliveryPoDatas(List<double> poDtlIds)
        {
            return poDtlIds.SplitContains(ids =>
            {
                // The join to the Asn header lets each row carry the header's AsnState and
                // PrepareState. The anonymous projection is then mapped to AsnDeliveryPoData by
                // ToList<AsnDeliveryPoData>().
                var list = Query().Join<Asn>((p, a) => p.AsnId == a.Id).Select<Asn>((p, a) => new
                {
                    p.Id,
                    p.PurchaseOrderDetailId,
                    AsnState = a.AsnState,
                    p.ReceiveQty,
                    p.ExpectQty,
                    p.CancelQty,
                    AsnPrepareState = a.PrepareState,
                    p.IsGift
                }).Where(p => ids.Contains(p.PurchaseOrderDetailId.Value)).ToList<AsnDeliveryPoData>();
                return list.ToList();
            });
        }

        /// <summary>
        /// 获取送货单信息
        /// </summary>
        /// <param name="soDtlIds"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliverySoDatas(List<double> soDtlIds)
        {
            return soDtlIds.SplitContains(ids =>
            {
                // LoadWithViewProperty is passed as the eager-load option, so view properties come
                // with each row.
                return Query().Where(p => ids.Contains(p.SoDetailId.Value)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 通过Id获取Asn送货单
        /// 由于没用缓存，暂时用做在处理取消行时候的一个复查的方式去防止并发
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetails(
           List<double> idList, EagerLoadOptions elo)
        {
            return idList.SplitContains(ids =>
            {
                return Query().Where(p => ids.Contains(p.Id)).ToList(null,elo);
            });
        }

        /// <summary>
        /// 获取送货单明细
        /// 未加缓存
        /// </summary>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetails(
            double asnId, double? itemId = default(double?),
            string itemExtPropName = "", EagerLoadOptions elo = null)
        {
            var query = Query().Where(p => p.AsnId == asnId);

            // itemId is nullable, and a null compares as false here. So a null item id, like 0 or
            // a negative one, adds no item condition and every row of the delivery note qualifies.
            if (itemId > 0) query.Where(f => f.ItemId == itemId.Value);

            // With the default empty name, no extension-property condition is added.
            if (itemExtPropName.IsNotEmpty()) query.Where(f => itemExtPropName == f.ItemExtPropName);

            return query.ToList(null, elo);
        }

        /// <summary>
        /// 通过行号获取送货单明细
        /// </summary>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailsByLineNo(
            double asnId, string lineNo, EagerLoadOptions elo = null)
        {
            var query = Query().Where(p => p.AsnId == asnId);

            // Unlike the optional filters above, the line-number condition is always applied.
            query.Where(f => lineNo == f.LineNo);


            return query.ToList(null, elo);
        }
        /// <summary>
        /// 获取送货单明细,送货数量大于0
        /// 未加缓存
        /// </summary>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailsByExpectQty(double asnId, EagerLoadOptions elo)
        {
            // Only rows with an expected quantity above zero are returned. For example, a detail
            // with ExpectQty 0 is left out even though it belongs to asnId.
            return Query().Where(p => p.AsnId == asnId && p.ExpectQty > 0).ToList(null, elo);
        }

        /// <summary>
        /// 获取送货单明细,送货数量大于0
        /// 未加缓存
        /// </summary>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailsByExpectQty(
            double asnId, double itemId, string itemExtPropName, EagerLoadOptions elo)
        {
            // Here itemExtPropName is always compared exactly, with no skip for an empty value as
            // in the optional overload. A row whose name differs, even an empty one, does not
            // match.
            return Query().Where(p => p.AsnId == asnId && p.ExpectQty > 0 && p.ItemId == itemId && p.ItemExtPropName == itemExtPropName).ToList(null, elo);

        }

        /// <summary>
        /// 获取送货单明细,无采购订单
        /// </summary>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailsNoBill(
            double asnId, double? itemId, EagerLoadOptions elo)
        {
            // Only rows tied to neither a purchase-order detail nor a sales-order detail qualify.
            var query = Query().Where(p => p.AsnId == asnId && p.PurchaseOrderDetailId == null && p.SoDetailId == null);

            // The same nullable comparison as in the optional overload applies, so a null or
            // non-positive itemId leaves the item unfiltered.
            if (itemId > 0) query.Where(p => p.ItemId == itemId);

            return query.ToList(null, elo);
        }

        /// <summary>
        /// 通过逗号分隔的Id串获取送货单明细
        /// </summary>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetails(string deliveryIds)
        {
            // An empty or whitespace-only string becomes an empty id list, which is passed on to
            // the list overload.
            return GetAsnDeliveryDetails(ParseIds(deliveryIds), null);
        }

        /// <summary>
        /// 通过逗号分隔的Id串获取送货单明细的物料Id
        /// </summary>
        public virtual List<double> GetAsnDeliveryItemIds(string deliveryIds)
        {
            // Each item id appears once in the result, even when several detail rows share an
            // item.
            return GetAsnDeliveryDetails(ParseIds(deliveryIds), null).Select(p => p.ItemId).Distinct().ToList();
        }

        /// <summary>
        /// Splits on ',' or ';', drops empty pieces, trims each one, parses it with the invariant
        /// culture and removes duplicates. For example, "3, 5;3,,7" gives [3, 5, 7]. A piece that
        /// is not a number, such as " " between separators, makes double.Parse throw.
        /// </summary>
        private static List<double> ParseIds(string ids)
        {
            if (string.IsNullOrWhiteSpace(ids)) return new List<double>();
            return ids.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => double.Parse(x.Trim(), System.Globalization.CultureInfo.InvariantCulture)).Distinct().ToList();
        }

        /// <summary>
        /// 获取仓库下指定送货单号的送货单明细
        /// </summary>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailList(double warehouseId, string asnNo)
        {
            var query = Query();
            // The join condition itself holds the delivery-note number and warehouse filters, so
            // only rows whose header matches both are returned.
            query.Join<Asn>((a, b) => a.AsnId == b.Id && b.No == asnNo && b.WarehouseId == warehouseId);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取与收货明细同一送货单、同一物料及扩展属性的送货单明细
        /// </summary>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailListByAsnDtlId(double asnDtlId, string itemExtPropName)
        {
            var query = Query();
            // The join picks the receipt detail asnDtlId and keeps the delivery rows that share
            // its delivery note and item.
            query.Join<AsnDetail>((a, b) => b.Id == asnDtlId && a.AsnId == b.AsnId && a.ItemId == b.ItemId);
            // An empty itemExtPropName adds no condition, so rows with any extension property for
            // that item are returned.
            if (itemExtPropName.IsNotEmpty()) query.Where(p => p.ItemExtPropName == itemExtPropName);
            return query.ToList();
        }

        /// <summary>
        /// 通过送货单明细号获取送货单明细（加载视图属性）
        /// </summary>
        public virtual AsnDeliveryDetail GetAsnDeliveryDetailByLineNo(double asnId, string lineNo)
        {
            // This lookup loads view properties, while GetDeliveryDetailByLineNo below runs the
            // same filter without eager-load options.
            return Query().Where(p => p.AsnId == asnId && p.LineNo == lineNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过送货单明细号获取送货单明细
        /// </summary>
        public virtual AsnDeliveryDetail GetDeliveryDetailByLineNo(double asnId, string LineNo)
        {
            var query = Query().Where(TempN => TempN.AsnId == asnId && TempN.LineNo == LineNo);
            return query.FirstOrDefault();
        }


        /// <summary>
        /// 通过送货单id集合
        /// </summary>
        /// <param name="asnIds"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailByAsnIds(List<double> asnIds, EagerLoadOptions elo = null)
        {
            // The whole asnIds list goes into one Contains condition, with no SplitContains
            // batching.
            var query = Query().Where(p => asnIds.Contains(p.AsnId));
            return query.ToList(null, elo);
        }


         /// <summary>
         /// 通过来源键值集合
         /// </summary>
         /// <param name="sourceKeyList"></param>
         /// <param name="elo"></param>
         /// <returns></returns>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailBySourceKeyList(List<string> sourceKeyList, List<string> sourceNos,EagerLoadOptions elo)
        {
            // A row is returned only when its header's SourceNo is in sourceNos and its own
            // SourceKey is in sourceKeyList.
            return Query()
                .Join<Asn>((a, b) => a.AsnId == b.Id && sourceNos.Contains( b.SourceNo))
                .Where(p => sourceKeyList.Contains(p.SourceKey)).ToList(null, elo);
        }

        /// <summary>
        /// 根据送货单明细Id过滤为空的
        /// </summary>
        /// <param name="idLists"></param>
        /// <returns></returns>
        public virtual List<double> GetDeliveryDetailIds(List<double> idLists)
        {
            // The query starts from DB.Query rather than Query(). It keeps only rows with no
            // purchase-order detail, and the projection to Id runs after ToList, so whole entities
            // are loaded first. Ids that match no row are absent from the result.
            return DB.Query<AsnDeliveryDetail>().Where(p => idLists.Contains(p.Id)
            && p.PurchaseOrderDetailId == null).ToList().Select(p => p.Id).ToList();
        }
    }
}
