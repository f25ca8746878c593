/*
 * Reads outbound quality inspection records for shipping order lines. Two lookups pass id lists to
 * SplitContains along with a query on those ids. A criteria search adds a filter for each field
 * that is set, then sorts and pages. A warehouse search joins the parent order and related
 * parties, then filters by keyword and day. All methods but the first load view properties
 * eagerly, and the first uses the caller's load options.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.WMS.Shipment;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Shipment
{
    public class ShippingOqcInspectionDao : BaseDao<ShippingOqcInspection>
    {
        public virtual EntityList<ShippingOqcInspection> GetShippingOqcInspectionBySoDtlIds(List<double> soDtlIds, EagerLoadOptions elo)
        {
            // Matches on ShippingOrderDetailId, not on the inspection's own id. No paging is
            // passed, so every match for the given lines is returned.
            return soDtlIds.SplitContains<ShippingOqcInspection, double>(tmpIds => Query().Where(p => tmpIds.Contains(p.ShippingOrderDetailId)).ToList(null, elo));
        }

        /// <summary>
        /// 按查询条件获取出货检验单
        /// </summary>
        public virtual EntityList<ShippingOqcInspection> GetShippingOqcInspection(ShippingOqcInspectionCriteria criteria)
        {
            // Each condition below is added only when its criterion is set. Empty strings, null
            // nullables and null ranges skip the filter, so an empty criteria returns all rows,
            // sorted and paged.
            var query = Query();
            // Text fields match as substrings through Contains, so "SO1" also finds SO10 and
            // XSO12. Customer, state and creator must match exactly.
            if (!string.IsNullOrEmpty(criteria.ShippingOrderNo)) query.Where(p => p.ShippingOrder.No.Contains(criteria.ShippingOrderNo));
            if (!string.IsNullOrEmpty(criteria.OrderNo)) query.Where(p => p.ShippingOrderDetail.OrderNo.Contains(criteria.OrderNo));
            if (criteria.CustomerId.HasValue) query.Where(p => p.ShippingOrder.CustomerId == criteria.CustomerId.Value);
            if (!string.IsNullOrEmpty(criteria.ItemCode)) query.Where(p => p.Item.Code.Contains(criteria.ItemCode));
            if (!string.IsNullOrEmpty(criteria.InspectionNo)) query.Where(p => p.No.Contains(criteria.InspectionNo));
            if (criteria.QuaInspectionState.HasValue) query.Where(p => p.QuaInspectionState == criteria.QuaInspectionState.Value);
            // Both range ends are inclusive and each end is optional, so setting only BeginValue
            // gives an open-ended lower bound.
            if (criteria.InspectDateTime != null && criteria.InspectDateTime.BeginValue.HasValue) query.Where(p => p.InspectDateTime >= criteria.InspectDateTime.BeginValue.Value);
            if (criteria.InspectDateTime != null && criteria.InspectDateTime.EndValue.HasValue) query.Where(p => p.InspectDateTime <= criteria.InspectDateTime.EndValue.Value);
            // 质检时间在出货明细上
            if (criteria.QuaInspectDateTime != null && criteria.QuaInspectDateTime.BeginValue.HasValue) query.Where(p => p.ShippingOrderDetail.QuaInspectDateTime >= criteria.QuaInspectDateTime.BeginValue.Value);
            if (criteria.QuaInspectDateTime != null && criteria.QuaInspectDateTime.EndValue.HasValue) query.Where(p => p.ShippingOrderDetail.QuaInspectDateTime <= criteria.QuaInspectDateTime.EndValue.Value);
            if (criteria.CreateById.HasValue) query.Where(p => p.CreateBy == criteria.CreateById.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            query.OrderBy(criteria.OrderInfoList);
            // Sorting comes from OrderInfoList and paging from PagingInfo, and both apply after
            // all the filters.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<ShippingOqcInspection> GetShippingOqcInspections(List<double> oqcIds)
        {
            return oqcIds.SplitContains<ShippingOqcInspection, double>(ids => Query().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        public virtual EntityList<ShippingOqcInspection> GetShippingOqcInspectionDatas(double warehouseId, string keyword, string inspectDate,int pageNumber,int pageSize)
        {
            // The inner join keeps only inspections whose order belongs to the given warehouse.
            // Rows are further limited to state value 1 with IsToQms false or null. Supplier,
            // customer, enterprise and item are left-joined, so a missing party does not drop a
            // row.
            var query = Query().Join<WMS.Shipment.ShippingOrder>((d, s) => d.ShippingOrderId == s.Id && s.ShippingWareHouseId == warehouseId)
               .Where(d => (int)d.QuaInspectionState == 1 && (d.IsToQms == false || d.IsToQms == null)).LeftJoin<WMS.Shipment.ShippingOrder, CSM.Suppliers.Supplier>((s,t)=>s.SupplierId == t.Id)
               .LeftJoin<WMS.Shipment.ShippingOrder, CSM.Customers.Customer>((s, c)=>s.CustomerId == c.Id)
               .LeftJoin<WMS.Shipment.ShippingOrder, Resources.Enterprises.Enterprise>((s, e)=>s.EnterpriseId == e.Id)
               .LeftJoin<Items.Item>((d, i) => d.ItemId == i.Id);
            if (!string.IsNullOrEmpty(keyword))
            {
                // The first lambda parameter is the inspection and the next five follow the type
                // arguments: b is the order, c the supplier, f the customer, h the enterprise and
                // i the item. A substring hit on any one of them keeps the row.
                query.Where<ShippingOrder, CSM.Suppliers.Supplier, CSM.Customers.Customer, Resources.Enterprises.Enterprise, Items.Item>((a,b,c,f,h,i)=> 
                b.No.Contains(keyword)||
                (c.Code.Contains(keyword) || c.Name.Contains(keyword)) ||
                (f.Code.Contains(keyword) || f.Name.Contains(keyword)) ||
                (h.Code.Contains(keyword) || h.Name.Contains(keyword)) ||
                (i.Code.Contains(keyword) || i.Name.Contains(keyword)));
            }
            if (!string.IsNullOrEmpty(inspectDate))
            {
                System.DateTime d;
                // Parsing uses the current culture, and text that cannot be parsed raises a
                // validation error rather than being ignored.
                if (!System.DateTime.TryParse(inspectDate, out d))
                {
                    throw new Domain.Validation.ValidationException("日期格式不正确!".L10N());
                }
                // This is a half-open day window. A parsed value at 14:30 selects from that day's
                // midnight up to, but excluding, the next midnight, so the time part is ignored.
                query.Where(p => p.InspectDateTime >= d.Date && p.InspectDateTime < d.Date.AddDays(1));
            }

            var pagingInfo = new PagingInfo() { PageNumber = pageNumber, PageSize = pageSize };

            // Distinct removes any duplicate rows before the newest inspections are sorted first
            // and the page is cut.
            return query.Distinct().OrderByDescending(p => p.InspectDateTime).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
