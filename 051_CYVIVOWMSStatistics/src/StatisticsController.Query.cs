/*
 * Answers several statistics queries on the same controller. Risk and expiry stock lists are
 * filtered and paged as entity queries. The day in and day out reports group detail lines in
 * memory into one row per day and warehouse, and the serial number stock report applies many
 * optional text filters. Each method reads only its own criteria object and returns a new list or
 * report view model.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.WMS.Statistics.DayInStock;
using CYVIVO.WMS.Statistics.DayOutStock;
using CYVIVO.WMS.Statistics.Risk;
using CYVIVO.WMS.Statistics.SnInStock;
using CYVIVO.WMS.Statistics.TimoutOnhand;

namespace CYVIVO.WMS.Statistics
{
    /// <summary>
    /// 统计查询控制器：风险库存、超期库存
    /// </summary>
    public partial class StatisticsController
    {
        #region 风险库存
        /// <summary>
        /// 查询低于最低存量、低于安全库存或高于最高存量的库存
        /// </summary>
        public virtual EntityList<RiskOnhandList> GetRiskOnhandList(RiskOnhandListCriteria criteria)
        {
            var query = this.Query<RiskOnhandList>();
            // An id of 0 or less means no warehouse or item is chosen, so no condition is added.
            if (criteria.WarehouseId > 0) query.Where(p => p.WarehouseId == criteria.WarehouseId);
            if (criteria.ItemId > 0) query.Where(p => p.ItemId == criteria.ItemId);
            if (criteria.ItemType.HasValue) query.Where(p => p.Item.Type == criteria.ItemType);
            // Each level compares Qty with one threshold, and only when that threshold is above 0,
            // so an unset limit of 0 never flags an item. For example, MinStockQty 10 with Qty 4
            // matches BelowMinQty.
            switch (criteria.RiskLevel)
            {
                case RiskLevel.BelowMinQty:
                    query.Where(p => p.MinStockQty > 0 && p.Qty < p.MinStockQty);
                    break;
                case RiskLevel.BelowSafetyQty:
                    query.Where(p => p.SafetyStockQty > 0 && p.Qty < p.SafetyStockQty);
                    break;
                case RiskLevel.AboveMaxQty:
                    query.Where(p => p.MaxStockQty > 0 && p.Qty > p.MaxStockQty);
                    break;
                // A row with Qty 3, MinStockQty 5 and SafetyStockQty 8 passes two of the tests but
                // is listed once.
                default:
                    // 未指定风险等级时列出任一风险
                    query.Where(p => (p.MinStockQty > 0 && p.Qty < p.MinStockQty)
                        || (p.SafetyStockQty > 0 && p.Qty < p.SafetyStockQty)
                        || (p.MaxStockQty > 0 && p.Qty > p.MaxStockQty));
                    break;
            }

            // Without caller sort fields, rows come ordered by warehouse and then by item, giving
            // a fixed order across pages.
            if (criteria.OrderInfoList.Count > 0)
                query.OrderBy(criteria.OrderInfoList);
            else
                query.OrderBy(p => new { p.WarehouseId, p.ItemId });
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion

        #region 按日入库报表
        /// <summary>
        /// 按日入库报表：按收货日期、仓库汇总已收货的明细（入库单数、入库品数、收货数量）
        /// </summary>
        public virtual DayInStockReportViewModel GetDayInStocks(DayInStockViewModelCriteria criteria)
        {
            if (criteria == null)
                throw new ArgumentNullException("criteria");
            var rst = new DayInStockReportViewModel();
            // The layout file name is the report class name, DayInStockReportViewModel.
            rst.LayoutFileName = rst.GetType().Name;
            // Lines without a CollectDate cannot be placed on a day, so they are dropped before
            // grouping.
            var details = GetAsnDetails(criteria).Where(p => p.CollectDate.HasValue).ToList();
            // Grouping uses the date part only, so receipts at 09:00 and 17:00 of one day in one
            // warehouse form one row. ColumIndex is the 0-based position after sorting by date and
            // then by warehouse name.
            var rows = details
                .GroupBy(p => new { Date = p.CollectDate.Value.Date, Warehouse = p.AsnWarehouseName })
                .OrderBy(g => g.Key.Date).ThenBy(g => g.Key.Warehouse)
                .Select((g, i) => new DayInStockViewModel
                {
                    Year = g.Key.Date.Year,
                    Month = g.Key.Date.Month,
                    InStockDate = g.Key.Date,
                    Warehouse = g.Key.Warehouse,
                    BillQty = g.Select(p => p.AsnId).Distinct().Count(),
                    ItemQty = g.Select(p => p.ItemId).Distinct().Count(),
                    CollectQty = g.Sum(p => p.ActualQty ?? 0),
                    ColumIndex = i,
                });
            // Each row counts distinct ASNs and distinct items and sums ActualQty, with null
            // counted as 0. Three lines of one ASN for two items give BillQty 1 and ItemQty 2.
            rst.DayInStockList.AddRange(rows);
            rst.Criteria = criteria;
            rst.MarkSaved();
            return rst;
        }
        #endregion

        #region 按日出库报表
        /// <summary>
        /// 按日出库报表：按发货日期、发货仓库汇总已发货的明细（发货单数、发货品数、发货数量）
        /// </summary>
        public virtual DayOutStockReportViewModel GetDayOutStocks(DayOutStockViewModelCriteria criteria)
        {
            if (criteria == null)
                throw new ArgumentNullException("criteria");
            var rst = new DayOutStockReportViewModel();
            rst.LayoutFileName = rst.GetType().Name;
            // Same shape as the inbound report but keyed on ShippingDate; lines without one are
            // dropped.
            var details = GetDeliverDetails(criteria).Where(p => p.ShippingDate.HasValue).ToList();
            // The warehouse name is read through the shipping order with null checks. Lines
            // missing the order or the warehouse therefore group under a null name, which sorts
            // ahead of named warehouses.
            var rows = details
                .GroupBy(p => new { Date = p.ShippingDate.Value.Date, Warehouse = p.ShippingOrder?.ShippingWareHouse?.Name })
                .OrderBy(g => g.Key.Date).ThenBy(g => g.Key.Warehouse)
                .Select((g, i) => new DayOutStockViewModel
                {
                    Year = g.Key.Date.Year,
                    Month = g.Key.Date.Month,
                    OutStockDate = g.Key.Date,
                    Warehouse = g.Key.Warehouse,
                    BillQty = g.Select(p => p.ShippingOrderId).Distinct().Count(),
                    ItemQty = g.Select(p => p.ItemId).Distinct().Count(),
                    DeliverQty = g.Sum(p => p.ShippingQty),
                    ColumIndex = i,
                });
            // BillQty counts distinct shipping orders, and DeliverQty sums the ShippingQty of that
            // day's lines.
            rst.DayOutStockList.AddRange(rows);
            rst.Criteria = criteria;
            rst.MarkSaved();
            return rst;
        }
        #endregion

        #region 序列号库存
        /// <summary>
        /// 按查询条件获取序列号在库报表
        /// </summary>
        public virtual EntityList<SnInStockReport> GetSnInStockReport(SnInStockReportCriteria criteria)
        {
            var query = this.Query<SnInStockReport>();
            // Most text filters here match by substring; only the item group and the inventory
            // organisation match exactly.
            if (!string.IsNullOrEmpty(criteria.PackageNo)) query.Where(p => p.PackageNo.Contains(criteria.PackageNo));
            if (!string.IsNullOrEmpty(criteria.SN)) query.Where(p => p.SN.Contains(criteria.SN));
            if (!string.IsNullOrEmpty(criteria.ItemCode)) query.Where(p => p.ItemCode.Contains(criteria.ItemCode));
            if (!string.IsNullOrEmpty(criteria.ItemName)) query.Where(p => p.ItemName.Contains(criteria.ItemName));
            if (criteria.ItemGroup != null)
            {
                // The group code is read into a local first, so the condition compares with a
                // plain string.
                var groupCode = criteria.ItemGroup.Code;
                query.Where(p => p.ItemGroupCode == groupCode);
            }
            if (!string.IsNullOrEmpty(criteria.WarehouseCode)) query.Where(p => p.WarehouseCode.Contains(criteria.WarehouseCode));
            if (!string.IsNullOrEmpty(criteria.StorageLocationCode)) query.Where(p => p.StorageLocationCode.Contains(criteria.StorageLocationCode));
            if (!string.IsNullOrEmpty(criteria.Lot)) query.Where(p => p.Lot.Contains(criteria.Lot));
            if (!string.IsNullOrEmpty(criteria.VolumeNoSortie)) query.Where(p => p.VolumeNoSortie.Contains(criteria.VolumeNoSortie));
            // 销售订单号即序列号的项目号
            if (!string.IsNullOrEmpty(criteria.SaleOrderNo)) query.Where(p => p.ProjectNo.Contains(criteria.SaleOrderNo));
            if (!string.IsNullOrEmpty(criteria.TaskNo)) query.Where(p => p.TaskNo.Contains(criteria.TaskNo));
            if (!string.IsNullOrEmpty(criteria.BranchDesc)) query.Where(p => p.BranchDesc.Contains(criteria.BranchDesc));
            if (!string.IsNullOrEmpty(criteria.DeliveryPartyDesc)) query.Where(p => p.DeliveryPartyDesc.Contains(criteria.DeliveryPartyDesc));
            if (!string.IsNullOrEmpty(criteria.ProductionSchemeCode)) query.Where(p => p.ProductionSchemeCode.Contains(criteria.ProductionSchemeCode));
            if (!string.IsNullOrEmpty(criteria.ColorMasterBatch)) query.Where(p => p.ColorMasterBatch.Contains(criteria.ColorMasterBatch));
            if (!string.IsNullOrEmpty(criteria.ItemDescription)) query.Where(p => p.ItemDescription.Contains(criteria.ItemDescription));
            if (!string.IsNullOrEmpty(criteria.CustomerName)) query.Where(p => p.CustomerName.Contains(criteria.CustomerName));
            if (criteria.InvOrgF.HasValue)
            {
                // InvOrgF is cast to int so it can be compared with InvOrgId.
                var invOrgId = (int)criteria.InvOrgF.Value;
                query.Where(p => p.InvOrgId == invOrgId);
            }
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion

        #region 超期库存
        /// <summary>
        /// 查询已超过失效日期，或处于失效预警提前期内的批次库存
        /// </summary>
        public virtual EntityList<TimoutOnhandList> GetTimoutOnhandList(TimoutOnhandListCriteria criteria)
        {
            // now is read once, so every comparison in this call uses the same instant.
            var now = DateTime.Now;
            var query = this.Query<TimoutOnhandList>();
            if (criteria.WarehouseId > 0) query.Where(p => p.WarehouseId == criteria.WarehouseId);
            if (criteria.ItemType.HasValue) query.Where(p => p.ItemType == criteria.ItemType.Value);
            if (!string.IsNullOrEmpty(criteria.ItemCode)) query.Where(p => p.ItemCode.Contains(criteria.ItemCode));
            if (!string.IsNullOrEmpty(criteria.LotCode)) query.Where(p => p.LotCode.Contains(criteria.LotCode));
            // The sort is set before the split below, so both the database path and the in-memory
            // path keep it. The default sort is by LotLotAtt02.
            if (criteria.OrderInfoList.Count > 0)
                query.OrderBy(criteria.OrderInfoList);
            else
                query.OrderBy(p => p.LotLotAtt02);

            // The Expired type keeps rows whose LotLotAtt02 is before now, and this branch pages
            // in the database.
            if (criteria.TimeoutType == TimeoutType.Expired)
            {
                query.Where(p => p.LotLotAtt02 < now);
                return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            }

            // 预警期按每行的提前天数计算，在内存中筛选后分页
            if (criteria.TimeoutType == TimeoutType.EarlyWarn)
                query.Where(p => p.LotLotAtt02 >= now);
            // Each row's own EarlyWarnPeriod, with null counted as 0, sets its window: with 10
            // days, a lot expiring in 7 days is kept and one expiring in 12 days is dropped.
            // EarlyWarn has already excluded expired lots, while any other type keeps both expired
            // rows and rows in the warning window.
            var all = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty())
                .Where(p => p.LotLotAtt02 < now || p.LotLotAtt02 <= now.AddDays((double)(p.EarlyWarnPeriod ?? 0)))
                .ToList();
            var rst = new EntityList<TimoutOnhandList>();
            var pi = criteria.PagingInfo;
            // Paging is done by hand: PageNumber 2 with PageSize 20 skips 20 rows and takes 20.
            // Missing paging info or a size of 0 or less returns all rows.
            var rows = pi == null || pi.PageSize <= 0 ? all : all.Skip(pi.PageSize * (pi.PageNumber - 1)).Take(pi.PageSize).ToList();
            rst.AddRange(rows);
            // The total is the count before paging, so it covers every matching row rather than
            // one page.
            rst.SetTotalCount(all.Count);
            return rst;
        }
        #endregion
    }
}
