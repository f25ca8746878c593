/*
 * Reads ASNs and their detail lines by supplier or ASN number and maps them to flat transfer
 * objects. GetAsnDatas pages ASN headers newest first. The detail methods join AsnDetail to Asn on
 * AsnId, then pass the loaded list through ToAsnDetailDatas. GetAsnDetailDatas and
 * GetAsnDtlBySupplierIds page through PagingInfo, while GetAsnDetailDataList loads without paging
 * and collects batches into one list.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.EventMessages;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class IReceiptAnalysOnhandController
    {
        /// <summary>
        /// 按供应商分页获取ASN（关键字匹配ASN单号）
        /// </summary>
        public virtual List<AsnData> GetAsnDatas(double supplierId, string keyword, PagingInfo pagingInfo)
        {
            // The supplier id match is the base condition on every ASN returned.
            var query = Query<Asn>().Where(p => p.SupplierId == supplierId);
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.No.Contains(keyword));
            // Newest ASNs come first, and pagingInfo picks the page before the rows are copied
            // into AsnData.
            return query.OrderByDescending(p => p.CreateDate).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty())
                .Select(t => new AsnData
                {
                    Id = t.Id,
                    AsnNo = t.No,
                    OrderType = t.OrderType,
                    WarehouseId = t.WarehouseId,
                    WarehouseCode = t.WarehouseCode,
                    WarehouseName = t.WarehouseName,
                    SupplierCode = t.SupplierCode,
                    SupplierName = t.SupplierName,
                    TransactionCode = t.TransactionCode,
                    EnterpriseId = t.EnterpriseId,
                    WorkOrderId = t.WorkOrderId,
                    Reason = t.Reason,
                    Remark = t.Remark,
                    ErpKey = t.ErpKey
                }).ToList();
        }

        /// <summary>
        /// 按ASN单号分页获取明细（关键字匹配物料编码/名称）
        /// </summary>
        public virtual List<AsnDetailData> GetAsnDetailDatas(string asnNo, string keyword, PagingInfo pagingInfo)
        {
            // The ASN number must match exactly here, unlike the keyword, which is used with
            // Contains.
            var query = Query<AsnDetail>().Join<Asn>((x, y) => x.AsnId == y.Id && y.No == asnNo);
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.Item.Code.Contains(keyword) || p.Item.Name.Contains(keyword));
            // Lines are ordered by Id ascending, so the page order stays stable between calls.
            return ToAsnDetailDatas(query.OrderBy(p => p.Id).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// 按供应商及物料编码/名称、采购单号、ASN单号、批次（为空不限）分页获取ASN明细
        /// </summary>
        public virtual List<AsnDetailData> GetAsnDtlBySupplierIds(double supplierId, string itemCode, string itemName, string poNo, string asnNo, string lotNo, PagingInfo pagingInfo)
        {
            // The join keeps only detail lines whose ASN belongs to the given supplier.
            var query = Query<AsnDetail>().Join<Asn>((x, y) => x.AsnId == y.Id && y.SupplierId == supplierId);
            if (!string.IsNullOrEmpty(itemCode)) query.Where(p => p.Item.Code.Contains(itemCode));
            if (!string.IsNullOrEmpty(itemName)) query.Where(p => p.Item.Name.Contains(itemName));
            if (!string.IsNullOrEmpty(poNo)) query.Where(p => p.PurchaseOrder.No.Contains(poNo));
            if (!string.IsNullOrEmpty(asnNo)) query.Where(p => p.Asn.No.Contains(asnNo));
            if (!string.IsNullOrEmpty(lotNo)) query.Where(p => p.Lot.Contains(lotNo));
            // Newest lines by CreateDate come first before paging.
            return ToAsnDetailDatas(query.OrderByDescending(p => p.CreateDate).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// 按ASN单号获取明细，物料Id、行号为空时不限
        /// </summary>
        public virtual List<AsnDetailData> GetAsnDetailDataList(List<string> asnNos, List<double> itemIds, List<string> lineNos)
        {
            // A null or empty number list returns an empty list without running a query.
            if (asnNos == null || !asnNos.Any()) return new List<AsnDetailData>();
            var rst = new List<AsnDetailData>();
            // The callback gets the numbers as nos, one group per call, and each group's rows are
            // appended to the shared rst list.
            asnNos.SplitDataExecute(nos =>
            {
                var query = Query<AsnDetail>().Join<Asn>((x, y) => x.AsnId == y.Id && nos.Contains(y.No));
                if (itemIds != null && itemIds.Any()) query.Where(p => itemIds.Contains(p.ItemId));
                if (lineNos != null && lineNos.Any()) query.Where(p => lineNos.Contains(p.LineNo));
                // Passing null for paging loads every matching line in the group.
                rst.AddRange(ToAsnDetailDatas(query.ToList(null, new EagerLoadOptions().LoadWithViewProperty())));
            });
            // The list holds the rows of all groups in the order the groups ran.
            return rst;
        }

        /// <summary>
        /// Shared mapper for the three detail queries.
        /// </summary>
        private static List<AsnDetailData> ToAsnDetailDatas(EntityList<AsnDetail> asnDtls)
        {
            // Each row copies the list's TotalCount, so every row of a page carries the same
            // total. Null ActualQty, PurchaseOrderId and PurchaseOrderDetailId become 0, and
            // ItemType is sent as its integer value.
            return asnDtls.Select(item => new AsnDetailData
            {
                Id = item.Id,
                AsnNo = item.AsnNo,
                LineNo = item.LineNo,
                OrderNo = item.OrderNo,
                Lot = item.Lot,
                ItemId = item.ItemId,
                ItemCode = item.ItemCode,
                ItemName = item.ItemName,
                ItemType = (int)item.ItemType,
                ItemSpecificationModel = item.ItemSpecificationModel,
                ItemUnitName = item.ItemUnitName,
                ItemEnableExtendProperty = item.ItemEnableExtendProperty,
                IsGift = item.IsGift,
                Qty = item.ActualQty.GetValueOrDefault(),
                ExpectQty = item.ExpectQty,
                UnCreateReturnQty = item.UnCreateReturnQty,
                PurchaseOrderId = item.PurchaseOrderId.GetValueOrDefault(),
                PurchaseOrderNo = item.PoNo,
                PurchaseOrderDetailId = item.PurchaseOrderDetailId.GetValueOrDefault(),
                PurchaseOrderDetailLineNo = item.PurchaseOrderDetailLineNo,
                TotalCount = asnDtls.TotalCount,
                CreateByName = item.CreateByName,
                CreateDate = item.CreateDate,
                UpdateByName = item.UpdateByName,
                UpdateDate = item.UpdateDate,
                ProductBatch = item.LotAtt04,
                WoId = item.WoId
            }).ToList();
        }
    }
}
