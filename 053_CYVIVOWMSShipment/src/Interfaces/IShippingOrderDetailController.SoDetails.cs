/*
 * Finds shipping order details that match whichever optional filters are set, with ids, order
 * number, dates and item text applied only when given. It collects the ids of the matches and
 * hands them to GetSoDetailByIds, which builds the returned data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.EventMessages.Shipment;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class IShippingOrderDetailController
    {
        /// <summary>
        /// 按发运订单号、相关单号、发运日期、明细Id（","分隔）、物料编码/名称查询发运订单明细
        /// </summary>
        public virtual List<SoDetailData> GetShippingOrderDetailDatas(GetSoDetailParams param)
        {
            var q = Query<ShippingOrderDetail>();
            if (!string.IsNullOrEmpty(param.SoDtlIds))
            {
                // Entries are split on commas, trimmed and parsed, so "12, 15,," gives [12, 15]; a
                // non-numeric entry makes double.Parse throw.
                var dtlIds = param.SoDtlIds.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => double.Parse(p.Trim())).ToList();
                q.Where(p => dtlIds.Contains(p.Id));
            }
            if (!string.IsNullOrEmpty(param.SoNo)) q.Where(p => p.ShippingOrder.No == param.SoNo);
            if (!string.IsNullOrEmpty(param.OrderNo)) q.Where(p => p.OrderNo == param.OrderNo);
            if (param.ShippingDate != null)
            {
                // Both date bounds are inclusive, and either may be given alone.
                if (param.ShippingDate.BeginValue.HasValue) q.Where(p => p.ShippingDate >= param.ShippingDate.BeginValue);
                if (param.ShippingDate.EndValue.HasValue) q.Where(p => p.ShippingDate <= param.ShippingDate.EndValue);
            }
            if (!string.IsNullOrEmpty(param.ItemCode)) q.Where(p => p.Item.Code.Contains(param.ItemCode));
            if (!string.IsNullOrEmpty(param.ItemName)) q.Where(p => p.Item.Name.Contains(param.ItemName));
            var ids = q.ToList().Select(p => p.Id).ToList();
            // With no matches the method returns early, so GetSoDetailByIds is never called with
            // an empty id list.
            if (ids.Count == 0) return new List<SoDetailData>();
            return GetSoDetailByIds(ids);
        }
    }
}
