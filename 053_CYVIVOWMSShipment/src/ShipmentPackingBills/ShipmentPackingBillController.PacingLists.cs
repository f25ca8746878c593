/*
 * Builds a filtered query of shipment packing bills and returns it newest first, paged. Bill
 * number, customer and packing state narrow the header. A box number or a serial number adds a
 * join to the bill's detail lines, and a serial is first turned into the packing label numbers
 * that carry it.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.PackingRequireBills;

namespace CYVIVO.WMS.Shipment.ShipmentPackingBills
{
    public partial class ShipmentPackingBillController : DomainController
    {
        /// <summary>
        /// 按查询条件获取出货装箱单（单号、客户、装箱状态；箱码号、序列号按装箱明细的箱码过滤）
        /// </summary>
        public virtual EntityList<ShipmentPackingBill> GetPacingLists(ShipmentPackingBillCriteria criteria)
        {
            var query = Query<ShipmentPackingBill>();
            if (!string.IsNullOrEmpty(criteria.No)) query.Where(p => p.No.Contains(criteria.No));
            if (criteria.CustomerId.HasValue)
            {
                var customerId = criteria.CustomerId.Value;
                query.Where(p => p.CustomerId == customerId);
            }
            // 装箱状态为文本：可为枚举名或数值
            if (!string.IsNullOrEmpty(criteria.PackingStateText) && Enum.TryParse(criteria.PackingStateText, out ShipPackState state))
            {
                // If Enum.TryParse cannot read the text, for example a misspelled name, no state
                // filter is applied.
                query.Where(p => p.ShipPackState == state);
            }

            // 序列号所在的包装标签即箱码
            var boxNos = new System.Collections.Generic.List<string>();
            if (!string.IsNullOrEmpty(criteria.Sn))
            {
                var sn = criteria.Sn;
                boxNos = Query<PackingLabelSn>().Where(p => p.Sn == sn).ToList(null, new EagerLoadOptions().LoadWithViewProperty())
                    .Select(p => p.PackingLabelNo).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
                // A serial number that matches no labelled box returns an empty list at once, so
                // the bill query never runs without that filter.
                if (!boxNos.Any()) return new EntityList<ShipmentPackingBill>();
            }
            if (!string.IsNullOrEmpty(criteria.BoxNo) || boxNos.Any())
            {
                query.Join<ShipmentPackingBillDtl>((b, d) => b.Id == d.ShipmentPackingBillId);
                if (!string.IsNullOrEmpty(criteria.BoxNo))
                {
                    var boxNo = criteria.BoxNo;
                    query.Where<ShipmentPackingBillDtl>((b, d) => d.BoxNo.Contains(boxNo));
                }
                // When both a box number and a serial are given, a detail line must satisfy both
                // filters.
                if (boxNos.Any()) query.Where<ShipmentPackingBillDtl>((b, d) => boxNos.Contains(d.BoxNo));
                // 一单多箱时去重
                query.Distinct();
            }
            return query.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
