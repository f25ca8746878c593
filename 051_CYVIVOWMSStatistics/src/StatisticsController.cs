/*
 * Read-only warehouse statistics and report queries, exposed as controller methods that each take
 * a criteria object and return an entity list or a report view model. Most methods build a query
 * on one entity, add a filter only for each criteria field that is set, pick a sort, and load one
 * page with view properties. The report methods instead load data into memory, group or merge it,
 * and compute totals there. The receipt/stock report works back from current on-hand stock and the
 * transactions since the period start to derive opening and closing quantities. The reel history
 * merges receipt, inventory, shipping and scrap events into one time-ordered list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Common;
using CYVIVO.Core;
using CYVIVO.Inventory.TransactionProcessing;
using System.Linq.Expressions;
using CYVIVO.WMS.Statistics.Trans;
using CYVIVO.WMS.Statistics.DayInSn;
using CYVIVO.WMS.Statistics.DayInStock;
using CYVIVO.WMS.Statistics.DayOutStock;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Statistics.LotList;
using CYVIVO.Items;
using CYVIVO.WMS.Labels;
using CYVIVO.Core.Enums;
using CYVIVO.EventMessages;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.WMS.Statistics.DayOutSn;
using CYVIVO.WMS.INV;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.WMS.Statistics.Performance;
using CYVIVO.Resources;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Statistics.BillStock;
using CYVIVO.Inventory.MonthlyBalances;
using CYVIVO.WMS.Warehouses;
using CYVIVO.WMS.Statistics.LendList;
using CYVIVO.WMS.INV.BorrowLend;
using CYVIVO.WMS.Statistics.MonthlyBalances;
using CYVIVO.WMS.Labeling;
using CYVIVO.WMS.Statistics.Warning;
using CYVIVO.WMS.Statistics.AssignDetailOnhands;
using CYVIVO.WMS.Statistics.ItemOnhandList;
using CYVIVO.CSM;
using System.ComponentModel;
using CYVIVO.Packages;
using GenerationDateModel = CYVIVO.Inventory.Onhands.ViewModels.StockGenerationDateModel;

namespace CYVIVO.WMS.Statistics
{
    /// <summary>
    /// 统计查询控制器
    /// </summary>
    public partial class StatisticsController : DomainController, IReelIdResume
    {
        #region 数据库日期函数
        /// <summary>
        /// 获取当前数据库的当前时间函数
        /// </summary>
        /// <returns></returns>
        private string GetDateSql()
        {
            // The PersonPerformance repository serves only to reach the connection's DbSetting,
            // which decides the SQL dialect below.
            var setting = RdbDataProvider.Get(RepositoryFactory.Find<PersonPerformance>()).DbSetting;
            string dateSql = string.Empty;
            // SQL Server gets GETDATE(), PostgreSQL and MySQL share now(), and any other server
            // falls through to SYSDATE.
            if (setting.IsSqlserverDbServer())
            {
                dateSql = "GETDATE()";
            }
            else if (setting.IsPostgreSqlServer() || setting.IsMysqlDbServer())
            {
                dateSql = "now()";
            }
            else
            {
                dateSql = "SYSDATE";
            }
            return dateSql;
        }

        /// <summary>
        /// 获取取年份的数据库函数
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="colummName"></param>
        /// <returns></returns>
        private string GetYearSql(DbSetting setting, string colummName)
        {
            // Builds a dialect-specific SQL fragment that extracts the year from the given column,
            // e.g. "YEAR(CreateDate)" on MySQL. On SQL Server DateName yields the year as text,
            // while the Oracle and MySQL forms yield a number. On any other server the result
            // stays an empty string.
            string yearSql = string.Empty;
            if (setting.IsOracleDbServer())
            {
                yearSql = string.Format("to_number(to_char({0},'yyyy'))", colummName);
            }
            else if (setting.IsSqlserverDbServer())
            {
                yearSql = string.Format("DateName(year,{0})", colummName);
            }
            else if (setting.IsMysqlDbServer())
            {
                yearSql = string.Format("YEAR({0})", colummName);
            }
            return yearSql;
        }

        /// <summary>
        /// 获取取月份的数据库函数
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="colummName"></param>
        /// <returns></returns>
        private string GetMonthSql(DbSetting setting, string colummName)
        {
            // Same shape as GetYearSql but for the month number; for a server other than Oracle,
            // SQL Server or MySQL the fragment stays empty.
            string monthSql = string.Empty;
            if (setting.IsOracleDbServer())
            {
                monthSql = string.Format("to_number(to_char({0},'MM'))", colummName);
            }
            else if (setting.IsSqlserverDbServer())
            {
                // On SQL Server, DatePart(month) returns the month's number.
                monthSql = string.Format("DatePart(month,{0})", colummName);
            }
            else if (setting.IsMysqlDbServer())
            {
                monthSql = string.Format("MONTH({0})", colummName);
            }
            return monthSql;
        }
        #endregion

        #region 库存预警
        /// <summary>
        /// 查询设置了安全库存的库存预警数据
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<WarningOnhandList> GetWarningOnhandList(WarningOnhandListCriteria criteria)
        {
            // Only rows with a positive safety stock level are candidates, so items with no safety
            // stock configured never appear in the warning list.
            var query = this.Query<WarningOnhandList>();
            query.Where(p => p.SafetyStockQty > 0);
            if (criteria.WarehouseId > 0) query.Where(p => p.WarehouseId == criteria.WarehouseId);
            if (criteria.ItemId > 0) query.Where(p => p.ItemId == criteria.ItemId);
            if (criteria.ItemType.HasValue) query.Where(p => p.Item.Type == criteria.ItemType);
            // With IsLowSafetyQty set, only rows whose on-hand Qty is strictly below
            // SafetyStockQty are kept, e.g. Qty 8 with safety level 10 is kept, Qty 10 is not.
            if (criteria.IsLowSafetyQty) query.Where(p => p.Qty < p.SafetyStockQty);

            var eagerLoad = new EagerLoadOptions();
            // Caller-supplied sort orders win; with none, rows are ordered by warehouse and then
            // item so paging stays deterministic.
            if (criteria.OrderInfoList.Count > 0)
            {
                query.OrderBy(criteria.OrderInfoList);
            }
            else
            {
                query.OrderBy(p => new { p.WarehouseId, p.ItemId });
            }
            // The page is cut by criteria.PagingInfo and view properties are loaded with it.
            return query.ToList(criteria.PagingInfo, eagerLoad.LoadWithViewProperty());
        }
        #endregion

        #region 按日入库查询(检验中)
        /// <summary>
        /// 根据查询条件返回按日统计的已入库的单据明细
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetails(DayInStockViewModelCriteria criteria)
        {
            // The query is not built here but handed to AsnService as a callback, together with
            // eager-load options for the header, its warehouse and view properties.
            var service = AppRuntime.Service.Resolve<AsnService>();

            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(AsnDetail.AsnProperty);
            eagerLoad.LoadWith(BaseAsn.WarehouseProperty);
            eagerLoad.LoadWithViewProperty();

            var list = service.GetAsnDetailList(query =>
             {
                 query.Join<Asn>((p, h) => p.AsnId == h.Id);
                 // Only details whose Asn state is Collected and that actually received a positive
                 // quantity count as stocked in.
                 query.Where(p => p.AsnState == AsnState.Collected && p.ActualQty > 0);
                 // The warehouse table is joined only when a warehouse id or name is filtered on;
                 // both filters, when present, must match.
                 if (criteria.WarehouseId.HasValue || !criteria.WarehouseName.IsNullOrEmpty())
                 {
                     query.Join<Asn, CYVIVO.Warehouses.Warehouse>((h, w) => h.WarehouseId == w.Id);
                     if (criteria.WarehouseId.HasValue) query.Where<Asn, CYVIVO.Warehouses.Warehouse>((p, h, w) => w.Id == criteria.WarehouseId);
                     if (!criteria.WarehouseName.IsNullOrEmpty()) query.Where<Asn, CYVIVO.Warehouses.Warehouse>((p, h, w) => w.Name == criteria.WarehouseName);
                 }
                 if (criteria.OrderType.HasValue) query.Where<Asn>((p, h) => h.OrderType == criteria.OrderType);
                 if (criteria.TransactionId.HasValue) query.Where<Asn>((p, h) => h.TransactionId == criteria.TransactionId);
                 if (criteria.ItemId.HasValue) query.Where(p => p.ItemId == criteria.ItemId);
                 if (!criteria.OrderNo.IsNullOrEmpty()) query.Where(p => p.OrderNo == criteria.OrderNo);
                 if (!criteria.AsnNo.IsNullOrEmpty()) query.Where<Asn>((p, h) => h.No == criteria.AsnNo);
                 if (criteria.StockDate.BeginValue.HasValue) query.Where(p => p.CollectDate >= criteria.StockDate.BeginValue.Value);
                 // The end bound is widened to the start of the next day with a strict less-than,
                 // so the whole end day is included: an end value of day D, at any time of day,
                 // keeps records collected up to just before midnight ending D.
                 if (criteria.StockDate.EndValue.HasValue) query.Where(p => p.CollectDate < criteria.StockDate.EndValue.Value.Date.AddDays(1));
             }, eagerLoad);
            return list;
        }
        #endregion

        #region 按日出库查询(已校验)
        /// <summary>
        /// 根据查询条件返回按日统计的已出库的单据明细
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderDetail> GetDeliverDetails(DayOutStockViewModelCriteria criteria, PagingInfo pagingInfo = null)
        {
            // Eager loading brings each detail's ShippingOrder header and that header's shipping
            // warehouse, so the report can show them without extra queries.
            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(ShippingOrderDetail.ShippingOrderProperty);
            eagerLoad.LoadWith(ShippingOrderBase.ShippingWareHouseProperty);
            eagerLoad.LoadWithViewProperty();

            var query = this.Query<ShippingOrderDetail>();
            query.Join<ShippingOrder>((p, h) => p.ShippingOrderId == h.Id);
            // The header join filters nothing itself; the rows are limited to details with a
            // positive shipped quantity and, on the next step, to those in the Shipped state.
            query.Where<ShippingOrder>((p, h) => p.ShippingQty > 0);

            query.Where(p => (int)p.OrderState == (int)ShippingOrderState.Shipped);

            // Same optional warehouse join as in GetAsnDetails, keyed on the order's
            // ShippingWareHouseId.
            if (criteria.WarehouseId != null || !string.IsNullOrEmpty(criteria.WarehouseName))
            {
                query.Join<ShippingOrder, CYVIVO.Warehouses.Warehouse>((h, w) => h.ShippingWareHouseId == w.Id);
                if (criteria.WarehouseId != null) query.Where<ShippingOrder, CYVIVO.Warehouses.Warehouse>((p, h, w) => w.Id == criteria.WarehouseId);
                if (!string.IsNullOrEmpty(criteria.WarehouseName)) query.Where<ShippingOrder, CYVIVO.Warehouses.Warehouse>((p, h, w) => w.Name == criteria.WarehouseName);
            }
            if (criteria.OrderType != null) query.Where<ShippingOrder>((p, h) => h.OrderType == criteria.OrderType);
            if (criteria.TransactionId != null) query.Where<ShippingOrder>((p, h) => h.TransactionId == criteria.TransactionId);
            if (criteria.ItemId != null) query.Where(p => p.ItemId == criteria.ItemId);
            if (!string.IsNullOrEmpty(criteria.OrderNo)) query.Where(p => p.OrderNo == criteria.OrderNo);
            if (!string.IsNullOrEmpty(criteria.DeliverNo)) query.Where<ShippingOrder>((p, h) => h.No == criteria.DeliverNo);
            if (criteria.StockDate.BeginValue.HasValue) query.Where(p => p.ShippingDate >= criteria.StockDate.BeginValue.Value);
            // As with receipts, the end day is included whole by comparing against the following
            // midnight.
            if (criteria.StockDate.EndValue.HasValue) query.Where(p => p.ShippingDate < criteria.StockDate.EndValue.Value.Date.AddDays(1));
            // pagingInfo defaults to null and is passed through to ToList as given.
            return query.ToList(pagingInfo, eagerLoad);
        }
        #endregion

        #region 交易记录
        public virtual EntityList<TransactionDetail> GetTransactionDetails(TransactionCriteria criteria)
        {
            // Item is joined so item id, name and specification filters can test the item table;
            // name, specification, lot, storer, bill, project and task filters are substring
            // matches, the id filters are exact.
            var query = this.Query<TransactionDetail>();
            query.Join<CYVIVO.Items.Item>((p, m) => p.ItemId == m.Id);
            if (criteria.WarehouseId != null)
            {
                query.Where(p => p.WarehouseId == criteria.WarehouseId);
            }
            if (criteria.LocationId != null)
            {
                query.Where(p => p.LocationId == criteria.LocationId);
            }
            if (criteria.ItemId != null)
            {
                query.Where<CYVIVO.Items.Item>((p, m) => m.Id == criteria.ItemId);
            }

            if (!criteria.ItemName.IsNullOrEmpty())
            {
                query.Where<CYVIVO.Items.Item>((p, m) => m.Name.Contains(criteria.ItemName));
            }

            if (!criteria.SpecificationModel.IsNullOrEmpty())
            {
                query.Where<CYVIVO.Items.Item>((p, m) => m.SpecificationModel.Contains(criteria.SpecificationModel));
            }

            if (!criteria.Lot.IsNullOrEmpty())
            {
                query.Where(p => p.LotCode.Contains(criteria.Lot));
            }
            if (!criteria.StorerCode.IsNullOrEmpty())
            {
                query.Where(p => p.StorerCode.Contains(criteria.StorerCode));
            }
            if (criteria.SupplierId != null)
            {
                query.Where(p => p.SupplierId == criteria.SupplierId);
            }
            if (criteria.OrderType != null)
            {
                query.Where(p => p.OrderType == criteria.OrderType);
            }
            if (criteria.TransactionId != null)
            {
                query.Where(p => p.TransactionId == criteria.TransactionId);
            }
            if (criteria.TransactionType != null)
            {
                query.Where(p => p.TransactionType == criteria.TransactionType);
            }
            if (!criteria.BillNo.IsNullOrEmpty())
            {
                query.Where(p => p.BillNo.Contains(criteria.BillNo));
            }
            if (!criteria.ProjectNo.IsNullOrEmpty())
            {
                query.Where(p => p.ProjectNo.Contains(criteria.ProjectNo));
            }
            if (!criteria.TaskNo.IsNullOrEmpty())
            {
                query.Where(p => p.TaskNo.Contains(criteria.TaskNo));
            }
            if (criteria.CreateById != null)
            {
                query.Where(p => p.CreateById == criteria.CreateById);
            }
            // The date range is half-open: BeginValue is inclusive and EndValue exclusive, taken
            // as given with no whole-day widening.
            if (criteria.TransactionDate.BeginValue != null)
            {
                query.Where(p => p.TransactionDate >= criteria.TransactionDate.BeginValue);
            }
            if (criteria.TransactionDate.EndValue != null)
            {
                query.Where(p => p.TransactionDate < criteria.TransactionDate.EndValue.Value);
            }
            var eagerLoad = new EagerLoadOptions();

            // Without caller sort orders the newest transactions come first, by descending Id.
            if (criteria.OrderInfoList.Count > 0)
            {
                query.OrderBy(criteria.OrderInfoList);
            }
            else
            {
                query.OrderByDescending(p => p.Id);
            }
            return query.ToList(criteria.PagingInfo, eagerLoad.LoadWithViewProperty());
        }
        #endregion

        #region 入库SN查询
        /// <summary>
        /// 查询入库SN
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<DayInSnReport> GetDayInSnReport(DayInSnReportCriteria criteria)
        {
            // Each SN row must join its Asn header and an AsnDetail whose state is one of the five
            // listed values; Item is left-joined so rows with no matching item are still returned.
            var query = DB.Query<DayInSnReport>()
                .Join<Asn>((p, a) => p.AsnId == a.Id)
                .Join<AsnDetail>((p, a) => p.AsnDetailId == a.Id && ((int)a.AsnState == 4 || (int)a.AsnState == 6 || (int)a.AsnState == 8
                || (int)a.AsnState == 9 || (int)a.AsnState == 10))
                .LeftJoin<Item>((p, i) => p.ItemId == i.Id);
            // Id filters apply only when positive, so zero or an unset id means no filter; order,
            // ASN, SN and item code filters are exact matches.
            if (criteria.SupplierId > 0) query.Where<Asn>((p, a) => a.SupplierId == criteria.SupplierId);
            if (criteria.CustomerId > 0) query.Where<Asn>((p, a) => a.CustomerId == criteria.CustomerId);
            if (criteria.EnterpriseId > 0) query.Where<Asn>((p, a) => a.EnterpriseId == criteria.EnterpriseId);
            if (criteria.OrderType.HasValue) query.Where<Asn>((p, a) => a.OrderType == criteria.OrderType);
            if (criteria.TransactionId > 0) query.Where<Asn>((p, a) => a.TransactionId == criteria.TransactionId);
            if (!criteria.OrderNo.IsNullOrEmpty()) query.Where<AsnDetail>((p, d) => d.OrderNo == criteria.OrderNo);
            if (!criteria.AsnNo.IsNullOrEmpty()) query.Where<Asn>((p, a) => a.No == criteria.AsnNo);
            if (!criteria.SN.IsNullOrEmpty()) query.Where(p => p.SN == criteria.SN);
            if (criteria.ItemType != null) query.Where<Item>((p, i) => i.Type == criteria.ItemType.Value);
            if (!criteria.ItemCode.IsNullOrEmpty()) query.Where<Item>((p, i) => i.Code == criteria.ItemCode);
            // The collect-date range is half-open on the detail's CollectDate, inclusive at the
            // start and exclusive at the end.
            if (criteria.CollectDate.BeginValue.HasValue) query.Where<AsnDetail>((p, d) => d.CollectDate >= criteria.CollectDate.BeginValue.Value);
            if (criteria.CollectDate.EndValue.HasValue) query.Where<AsnDetail>((p, d) => d.CollectDate < criteria.CollectDate.EndValue.Value);

            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(DayInSnReport.AsnProperty);
            eagerLoad.LoadWith(BaseAsn.CustomerProperty);
            eagerLoad.LoadWith(BaseAsn.SupplierProperty);
            eagerLoad.LoadWith(BaseAsn.EnterpriseProperty);
            eagerLoad.LoadWithViewProperty();
            // The caller's sort orders are applied as given, with no default order when the list
            // is empty.
            query.OrderBy(criteria.OrderInfoList);

            return query.ToList(criteria.PagingInfo, eagerLoad);
        }
        #endregion

        #region 出库SN查询
        /// <summary>
        /// 查询出库SN
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<DayOutSnReport> GetDayOutSnReport(DayOutSnReportCriteria criteria)
        {
            // Mirrors GetDayInSnReport for outbound: SN rows join their shipping order and a
            // detail that is in the Shipped state, with Item left-joined.
            var query = DB.Query<DayOutSnReport>()
                .Join<ShippingOrder>((p, s) => p.ShippingOrderId == s.Id)
                .Join<ShippingOrderDetail>((p, a) => p.ShippingOrderDetailId == a.Id && (int)a.OrderState == (int)ShippingOrderState.Shipped)
                .LeftJoin<Item>((p, i) => p.ItemId == i.Id);
            if (criteria.SupplierId > 0) query.Where<ShippingOrder>((p, a) => a.SupplierId == criteria.SupplierId);
            if (criteria.CustomerId > 0) query.Where<ShippingOrder>((p, a) => a.CustomerId == criteria.CustomerId);
            if (criteria.EnterpriseId > 0) query.Where<ShippingOrder>((p, a) => a.EnterpriseId == criteria.EnterpriseId);
            if (criteria.OrderType.HasValue) query.Where<ShippingOrder>((p, s) => s.OrderType == criteria.OrderType);
            if (criteria.TransactionId > 0) query.Where<ShippingOrder>((p, s) => s.TransactionId == criteria.TransactionId);
            if (!criteria.OrderNo.IsNullOrEmpty()) query.Where<ShippingOrderDetail>((p, d) => d.OrderNo == criteria.OrderNo);
            if (!criteria.ShippingOrderNo.IsNullOrEmpty()) query.Where<ShippingOrder>((p, s) => s.No == criteria.ShippingOrderNo);
            if (!criteria.SN.IsNullOrEmpty()) query.Where(p => p.SN == criteria.SN);
            if (criteria.ItemType != null) query.Where<Item>((p, i) => i.Type == criteria.ItemType.Value);
            if (!criteria.ItemCode.IsNullOrEmpty()) query.Where<Item>((p, i) => i.Code == criteria.ItemCode);
            if (criteria.ShippingDate.BeginValue.HasValue) query.Where<ShippingOrderDetail>((p, d) => d.ShippingDate >= criteria.ShippingDate.BeginValue.Value);
            if (criteria.ShippingDate.EndValue.HasValue) query.Where<ShippingOrderDetail>((p, d) => d.ShippingDate < criteria.ShippingDate.EndValue.Value);

            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(DayOutSnReport.ShippingOrderProperty);
            eagerLoad.LoadWith(ShippingOrderBase.CustomerProperty);
            eagerLoad.LoadWith(ShippingOrderBase.SupplierProperty);
            eagerLoad.LoadWith(ShippingOrderBase.EnterpriseProperty);
            eagerLoad.LoadWithViewProperty();

            // As for inbound SNs, only the caller's sort orders are applied.
            query.OrderBy(criteria.OrderInfoList);

            return query.ToList(criteria.PagingInfo, eagerLoad);
        }
        #endregion

        #region 按批次查询
        /// <summary>
        /// 按批次查询
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<OnhandLotList> GetOnhandLotList(OnhandLotListCriteria criteria)
        {
            // The string arguments name table aliases for the on-hand table, the item join and the
            // lot join.
            var query = DB.Query<OnhandLotList>("P0")
                .Join<Item>("m", (p, m) => p.ItemId == m.Id)
                .Join<CYVIVO.Inventory.Commom.Lot>("l", (p, l) => p.LotId == l.Id);

            // Lot code and item code filters are substring matches, not exact codes.
            if (!criteria.LotCode.IsNullOrEmpty()) query.Where<Lot>((p, l) => l.Code.Contains(criteria.LotCode));
            if (!criteria.ItemCode.IsNullOrEmpty()) query.Where<Item>((p, i) => i.Code.Contains(criteria.ItemCode));

            //批次属性1
            if (criteria.LotAtt01.BeginValue != null)
                query.Where<CYVIVO.Inventory.Commom.Lot>((p, l) => l.LotAtt01 >= criteria.LotAtt01.BeginValue.Value);
            // Each lot attribute range is half-open: a set begin value keeps lots with the
            // attribute at or above it, a set end value keeps those strictly below it, and either
            // end may be set alone.
            if (criteria.LotAtt01.EndValue != null)
                query.Where<CYVIVO.Inventory.Commom.Lot>((p, l) => l.LotAtt01 < criteria.LotAtt01.EndValue.Value);

            //批次属性2
            if (criteria.LotAtt02.BeginValue != null)
                query.Where<CYVIVO.Inventory.Commom.Lot>((p, l) => l.LotAtt02 >= criteria.LotAtt02.BeginValue.Value);
            if (criteria.LotAtt02.EndValue != null)
                query.Where<CYVIVO.Inventory.Commom.Lot>((p, l) => l.LotAtt02 < criteria.LotAtt02.EndValue.Value);

            //批次属性3
            if (criteria.LotAtt03.BeginValue != null)
                query.Where<CYVIVO.Inventory.Commom.Lot>((p, l) => l.LotAtt03 >= criteria.LotAtt03.BeginValue.Value);
            if (criteria.LotAtt03.EndValue != null)
                query.Where<CYVIVO.Inventory.Commom.Lot>((p, l) => l.LotAtt03 < criteria.LotAtt03.EndValue.Value);

            //批次属性4
            if (!criteria.LotAtt04.IsNullOrEmpty()) query.Where<CYVIVO.Inventory.Commom.Lot>((p, l) => l.LotAtt04.Contains(criteria.LotAtt04));


            var eagerLoad = new EagerLoadOptions();
            // With no caller sort orders the rows are ordered by ItemId.
            if (criteria.OrderInfoList.Count > 0)
            {
                query.OrderBy(criteria.OrderInfoList);
            }
            else
            {
                query.OrderBy(p => new { p.ItemId });
            }

            return query.ToList(criteria.PagingInfo, eagerLoad.LoadWithViewProperty());
        }
        #endregion

        #region 按物料查询
        public virtual EntityList<ItemOnhandListViewModel> GetItemOnhandListViewModels(
        ItemOnhandListViewModelCriteria criteria)
        {
            // All matching lot/LPN on-hand rows are loaded without paging; paging is applied
            // afterwards to the item list, and per-item totals are summed in memory.
            var query = DB.Query<LotLpnOnhand>();
            if (criteria.ItemId != null) query.Where(p => p.ItemId == criteria.ItemId.Value);
            if (criteria.WarehouseId != null) query.Where(p => p.WarehouseId == criteria.WarehouseId.Value);
            if (criteria.StorageAreaId != null) query.Where(p => p.StorageAreaId == criteria.StorageAreaId.Value);
            if (criteria.StorageLocationId != null) query.Where(p => p.StorageLocationId == criteria.StorageLocationId.Value);
            if (criteria.StorerCode.IsNotEmpty()) query.Where(p => p.StorerCode.Contains(criteria.StorerCode));
            if (criteria.LotCode.IsNotEmpty()) query.Where(p => p.LotCode.Contains(criteria.LotCode));
            if (criteria.Lpn.IsNotEmpty()) query.Where(p => p.Lpn.Contains(criteria.Lpn));
            if (criteria.ProjectNo.IsNotEmpty()) query.Where(p => p.ProjectNo.Contains(criteria.ProjectNo));
            if (criteria.TaskNo.IsNotEmpty()) query.Where(p => p.TaskNo.Contains(criteria.TaskNo));
            // Unless IsZero is set, rows with zero or negative quantity are dropped.
            if (!criteria.IsZero) query.Where(p => p.Qty > 0);
            if (criteria.State != null) query.Where(p => p.State == criteria.State);

            var list = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            var rst = new EntityList<ItemOnhandListViewModel>();
            // No on-hand rows means an empty result with no total count set.
            if (list.Count == 0) return rst;

            // Each item id appears once in the list handed to the item and SN lookups.
            var itemIds = list.Select(p => p.ItemId).Distinct().ToList();

            // Item master data is fetched for the distinct ids with criteria.PagingInfo, so the
            // page size applies to items and each page yields one row per item.
            var items = AppRuntime.Service.Resolve<ItemController>().GetItemDataList(itemIds, criteria.PagingInfo, null);

            // SN counts are looked up per item id with the same location, lot, LPN, storer,
            // project and task filters as the on-hand query.
            var itemCountDic = AppRuntime.Service.Resolve<PackingLabelSnService>().GetPackingLabelSnDics(itemIds, criteria.WarehouseId, criteria.LotCode,
                criteria.StorageAreaId, criteria.StorageLocationId, criteria.Lpn, criteria.StorerCode, criteria.ProjectNo, criteria.TaskNo);

            items.ForEach(p =>
            {
                // This lookup searches the same list being iterated, so item is the element p
                // itself.
                var item = items.FirstOrDefault(s => s.Id == p.Id);

                var model = new ItemOnhandListViewModel();
                model.ItemCode = item.Code;
                model.ItemName = item.Name;
                model.ItemSpec = item.SpecificationModel;
                model.UnitName = item.Unit?.Name;
                model.ABCCategory = item.ABCCategory;
                // Quantities are summed over all of the item's on-hand rows, e.g. rows with Qty 5
                // and 7 give Qty 12.
                var itemOnhands = list.Where(s => s.ItemId == p.Id).ToList();
                model.Qty = itemOnhands.Sum(s => s.Qty);
                model.AvailableQty = itemOnhands.Sum(s => s.AvailableQty);
                model.AllottedQty = itemOnhands.Sum(s => s.AllottedQty);
                model.FreezingQty = itemOnhands.Sum(s => s.FreezingQty);
                // Lot and LPN counts are distinct values, so two rows in the same lot count as one
                // lot.
                model.LotCount = itemOnhands.Select(s => s.LotId).Distinct().Count();
                model.LpnCount = itemOnhands.Select(s => s.Lpn).Distinct().Count();
                SnLabelViewModel snModel;
                // Items with no entry in the SN dictionary keep the model's default SnCount.
                if (itemCountDic.TryGetValue(p.Id, out snModel))
                {
                    model.SnCount = snModel.SnCount;
                }
                model.ItemId = item.Id;
                // The filter values are copied onto each row, so every row carries the criteria it
                // was computed under.
                model.WarehouseId = criteria.WarehouseId;
                model.AreaId = criteria.StorageAreaId;
                model.LocationId = criteria.StorageLocationId;
                model.LotCode = criteria.LotCode;
                model.Lpn = criteria.Lpn;
                model.StorerCode = criteria.StorerCode;
                model.ProjectNo = criteria.ProjectNo;
                model.TaskNo = criteria.TaskNo;
                rst.Add(model);
            });

            // The total comes from the item query's TotalCount when positive, otherwise from the
            // number of items on this page.
            rst.SetTotalCount(items.TotalCount > 0 ? items.TotalCount : items.Count());
            return rst;
        }
        #endregion

        #region 流程SN履历

        /// <summary>
        /// Gathers every recorded operation on one reel id from receipts, inventory orders,
        /// shipments and scrapping, each as a scene label, worker and time.
        /// </summary>
        public List<ReelIdResumeData> GetReelIdResumeData(string reelId)
        {
            List<ReelIdResumeData> rst = new List<ReelIdResumeData>();

            // Receipt events use the ASN order type label, the collector and the collect date.
            var inAssn = AppRuntime.Service.Resolve<AsnService>().GetAsnSnsByReelId(reelId);
            inAssn.ForEach(p =>
            {
                ReelIdResumeData data = new ReelIdResumeData();
                data.Scene = p.AsnOrderType.ToLabel().L10N();
                data.Worker = p.CollectByName.L10N();
                data.WorkTime = p.CollectDate.Value;
                rst.Add(data);
            });

            var invAssn = AppRuntime.Service.Resolve<InventoryAllocateController>().GetInvSnsByReelId(reelId);
            invAssn.ForEach(p =>
            {
                ReelIdResumeData data = new ReelIdResumeData();
                // For inventory orders of type AO the scene is a fixed transfer-out label; other
                // types use their order type label.
                if (p.OrderType == OrderType.AO) data.Scene = "调拨出库".L10N();
                else data.Scene = p.OrderType.ToLabel().L10N();
                data.Worker = p.FinishByName;
                data.WorkTime = p.FinishDate.Value;
                rst.Add(data);
            });

            // Shipment events use the shipper name and shipping date.
            var shipAssign = AppRuntime.Service.Resolve<ShippingOrderService>().GetShipAssignByReelId(reelId);
            shipAssign.ForEach(p =>
            {
                ReelIdResumeData data = new ReelIdResumeData();
                data.Scene = p.OrderType.ToLabel().L10N();
                data.Worker = p.ShipperName;
                data.WorkTime = p.ShippingDate.Value;
                rst.Add(data);
            });

            // A packing label found for the reel is reported as one scrap event, timed by its last
            // update.
            var package = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(reelId, true, new EagerLoadOptions().LoadWithViewProperty());
            if (package != null)
            {
                ReelIdResumeData data = new ReelIdResumeData();
                data.Scene = "报废".L10N();
                data.Worker = package.UpdateByName;
                data.WorkTime = package.UpdateDate;
                rst.Add(data);
            }

            // The four sources are merged and sorted ascending by WorkTime into one timeline.
            return rst.OrderBy(p => p.WorkTime).ToList();
        }
        /// <summary>
        /// Maps an order type to one of four localized categories: inbound, outbound, transfer, or
        /// other for any type not listed.
        /// </summary>
        private string GetOperationType(OrderType orderType)
        {
            switch (orderType)
            {
                case OrderType.OT:
                case OrderType.IA:
                case OrderType.OI:
                case OrderType.PI:
                case OrderType.PA:
                case OrderType.RA:
                case OrderType.SI:
                case OrderType.SR:
                case OrderType.QI:
                    return "入库".L10N();
                case OrderType.KT:
                case OrderType.VO:
                case OrderType.PO:
                case OrderType.SO:
                case OrderType.SA:
                case OrderType.KR:
                    return "出库".L10N();
                case OrderType.MI:
                case OrderType.AO:
                case OrderType.MO:
                    return "调拨".L10N();
                default:
                    return "其他".L10N();
            }
        }
        #endregion

        #region 月结报表
        /// <summary>
        /// 月结报表
        /// </summary>
        /// <returns></returns>
        public virtual MonthlyBalanceReportViewModel GetMonthlyBalances(MonthlyBalanceViewModelCriteria criteria)
        {
            // A null criteria throws; LayoutFileName is set from the view model's own type name.
            if (criteria == null)
                throw new ArgumentNullException("criteria");
            MonthlyBalanceReportViewModel rst = new MonthlyBalanceReportViewModel();
            rst.LayoutFileName = rst.GetType().Name;
            EagerLoadOptions op = new EagerLoadOptions();
            op.LoadWithViewProperty();
            // Monthly balance rows come from MonthlyBalanceController with a query callback that
            // adds the filters below.
            EntityList<MonthlyBalances.MonthlyBalance> results = AppRuntime.Service.Resolve<MonthlyBalanceController>().GetMonthlyBalanceList(
                delegate (IEntityQueryer<MonthlyBalances.MonthlyBalance> query)
                {
                    // The item and warehouse filters fire when the Item or Warehouse reference is
                    // set, but compare on ItemId and WarehouseId.
                    if (criteria.Item != null)
                    {
                        query.Where(p => p.ItemId == criteria.ItemId);
                    }
                    if (criteria.Warehouse != null)
                    {
                        query.Where(p => p.WarehouseId == criteria.WarehouseId);
                    }
                    if (!string.IsNullOrEmpty(criteria.AccountPeriod))
                    {
                        query.Where(p => p.AccountPeriod == criteria.AccountPeriod);
                    }
                }, op);
            // Each row is projected into a view model in memory; AccountPeriod is converted with
            // Convert.ToInt32, so it must hold digits, and the operation category comes from
            // GetOperationType.
            var list = results.Select(t => new MonthlyBalanceViewModel
            {
                AccountPeriod = Convert.ToInt32(t.AccountPeriod),
                StorerCode = t.StorerCode,
                WarehouseCode = t.WarehouseCode,
                ItemCode = t.ItemCode,
                ItemName = t.ItemName,
                OpeningInvQty = t.OpeningInvQty,
                EndingInvQty = t.EndingInvQty,
                Qty = t.Qty,
                OrderType = t.OrderType.ToLabel(),
                OperationType = GetOperationType(t.OrderType),
                GenerationDate = t.GenerationDate.ToString()
            });
            rst.InvMonthlyBalanceList.AddRange(list);
            rst.Criteria = criteria;
            rst.MarkSaved();
            return rst;
        }
        #endregion

        #region 获取历史生成日期
        /// <summary>
        /// 获取历史生成日期
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<GenerationDateModel> GetHisGenerationDates(PagingInfo pagingInfo, string keyword = null)
        {
            // Pages through stock generation dates, optionally filtered to one date.
            var query = this.Query<GenerationDateModel>();
            DateTime date;
            // A null keyword or one that does not parse as a date leaves the query unfiltered; a
            // parsed value must equal SourceDate exactly, time part included.
            if (keyword != null && DateTime.TryParse(keyword, out date))
            {
                query.Where(p => date == p.SourceDate);
            }
            return query.ToList(pagingInfo);
        }
        #endregion

        #region 收发存报表
        /// <summary>
        /// 收发存报表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual BillStockReportViewModel GetBillStocks(BillStockViewModelCriteria criteria)
        {
            // Builds the receipt/issue/stock report for a range of at most about one month, then
            // fills its rows from GetTransBillStockDatas.
            if (criteria == null)
                throw new ArgumentNullException("criteria");

            BillStockReportViewModel rst = new BillStockReportViewModel();
            rst.LayoutFileName = rst.GetType().Name;

            // At least one end of the range is required. A missing end falls back to the current
            // time below, and a missing start to the first day of the end's month.
            if (!criteria.StockDate.BeginValue.HasValue && !criteria.StockDate.EndValue.HasValue)
            {
                throw new ValidationException("请选择一个月的时间范围".L10N());
            }

            //2、根据收发存单数据生成统计结果：
            DateTime beginTime = DateTime.Now;
            // A given begin value is cut to midnight of its day.
            if (criteria.StockDate.BeginValue.HasValue)
            {
                beginTime = criteria.StockDate.BeginValue.Value.Date;
            }
            // Without an end value the range ends at the current moment.
            DateTime endTime = DateTime.Now;
            if (criteria.StockDate.EndValue.HasValue)
            {
                // A given end value becomes 23:59:59 of that day, so the whole end day is
                // included.
                endTime = criteria.StockDate.EndValue.Value.Date;
                endTime = endTime.AddHours(23);
                endTime = endTime.AddMinutes(59);
                endTime = endTime.AddSeconds(59);
            }
            if (!criteria.StockDate.BeginValue.HasValue)
            {
                // With no begin value the range starts on the first day of the end time's month.
                beginTime = new DateTime(endTime.Year, endTime.Month, 1);
            }
            // The range may span one calendar month: begin on the 1st and end on the 31st of a
            // 31-day month passes, because begin plus one month lands on the next month's 1st,
            // after the end; an end two days later throws.
            if (beginTime.AddMonths(1) < endTime)
                throw new ValidationException("请选择一个月的时间范围".L10N());



            // The report rows are passed back in the order that method produces them.
            var result = GetTransBillStockDatas(criteria, beginTime, endTime);

            rst.BillStockList.AddRange(result);

            rst.Criteria = criteria;

            rst.MarkSaved();
            return rst;
        }
        /// <summary>
        /// 获取交易数据
        /// </summary>
        /// <returns></returns>
        private IList<BillStockViewModel> GetTransBillStockDatas(BillStockViewModelCriteria criteria, DateTime beginTime, DateTime endTime)
        {
            List<BillStockViewModel> result = new List<BillStockViewModel>();
            #region 获取交易数据
            // Transactions of order type AO are excluded from the report altogether.
            var invData = this.Query<InvTransaction>().Where(p => p.OrderType != OrderType.AO);
            if (criteria.WarehouseId.HasValue)
            {
                // A warehouse filter matches a transaction moving either out of or into that
                // warehouse.
                invData.Where(p => p.FromWarehouseId == criteria.WarehouseId ||
                                p.ToWarehouseId == criteria.WarehouseId);
            }

            if (criteria.ItemId.HasValue)
                invData.Where(m => m.ItemId == criteria.ItemId);

            if (criteria.ItemType != null)
                invData.Where(m => m.Item.Type == criteria.ItemType);
            // Only transactions from the period start on are fetched; SetStartEndQty relies on
            // this when it rolls current stock back.
            invData.Where(p => p.TransactionDate >= beginTime);//处理时间范围外的数据

            var eagerLoadParam = new EagerLoadOptions()
                .LoadWithViewProperty();

            // This list runs up to the present and is kept for the stock back-calculation.
            var invDataToNow = invData.ToList(null, eagerLoadParam);//截止至当前时间的交易数据
            // Only transactions inside the period feed the inbound and outbound rows.
            var data = invDataToNow.Where(p => p.TransactionDate <= endTime).ToList();

            // Transaction types counted as receipts. ReplenishOut, Overage, POClose and Transfer
            // also appear in the outbound list, so such a transaction can add to both sides.
            var toInTypes = new List<TransactionType>() { TransactionType.Inbound, TransactionType.reCollect, TransactionType.IAClose, TransactionType.InboundQC, TransactionType.POClose,
                TransactionType.Transfer, TransactionType.ReplenishOut, TransactionType.Overage };//入库单据
            // Receipts are grouped by order type, destination warehouse name and item, and each
            // group becomes one row with its summed quantity.
            var transIn = data
                .Where(p => p.ToWarehouseId > 0 && toInTypes.Contains(p.TransactionType))
                .GroupBy(p => new { p.OrderType, WarehouseName = p.ToWarehouseName, ItemCode = p.ItemCode, ItemName = p.ItemName, ItemType = p.ItemType });
            transIn.ForEach(p =>
            {
                string orderName = p.Key.OrderType.ToLabel();
                // Order types MO and MI are labelled as transfer-in instead of their own order
                // type label.
                if (p.Key.OrderType == OrderType.MO || p.Key.OrderType == OrderType.MI)
                {
                    orderName = "调拨入库";
                }
                var item = new BillStockViewModel
                {
                    ColumIndex = 0,
                    Warehouse = p.Key.WarehouseName,
                    ItemCode = p.Key.ItemCode,
                    ItemName = p.Key.ItemName,
                    ItemType = p.Key.ItemType,
                    OrderType = p.Key.OrderType,
                    OrderTypeName = orderName,
                    OperationType = "入库".L10N(),
                    ItemTypeName = p.Key.ItemType.ToLabel(),
                    Qty = p.Sum(a => a.Qty)
                };
                result.Add(item);
            });//入库

            // Transaction types counted as issues, grouped by source warehouse.
            var fromOutTypes = new List<TransactionType>() { TransactionType.Outbound, TransactionType.ReplenishOut, TransactionType.ReplenishIn, TransactionType.Overage,
            TransactionType.Fix, TransactionType.POClose, TransactionType.Transfer};//出库单据
            var transOut = data
                .Where(p => p.FromWarehouseId > 0 && fromOutTypes.Contains(p.TransactionType))
                .GroupBy(p => new { p.OrderType, WarehouseName = p.FromWarehouseName, ItemCode = p.ItemCode, ItemName = p.ItemName, ItemType = p.ItemType });
            transOut.ForEach(p =>
            {
                string orderName = p.Key.OrderType.ToLabel();
                // As on the inbound side, MO and MI rows get a transfer-out label.
                if (p.Key.OrderType == OrderType.MO || p.Key.OrderType == OrderType.MI)
                {
                    orderName = "调拨出库";
                }
                var item = new BillStockViewModel
                {
                    ColumIndex = 0,
                    Warehouse = p.Key.WarehouseName,
                    ItemCode = p.Key.ItemCode,
                    ItemName = p.Key.ItemName,
                    ItemType = p.Key.ItemType,
                    OrderType = p.Key.OrderType,
                    OrderTypeName = orderName,
                    OperationType = "出库".L10N(),
                    ItemTypeName = p.Key.ItemType.ToLabel(),
                    Qty = p.Sum(a => a.Qty)
                };
                result.Add(item);
            });//出库
            #endregion

            // Opening and closing quantities are filled in afterwards on the rows built above.
            SetStartEndQty(invDataToNow, criteria, beginTime, endTime, toInTypes, fromOutTypes, result);
            return result;
        }

        /// <summary>
        /// 根据当前库存回推期初和期末库存
        /// </summary>
        private void SetStartEndQty(EntityList<InvTransaction> invDataToNow, BillStockViewModelCriteria criteria, DateTime beginTime, DateTime endTime,
            List<TransactionType> toInTypes, List<TransactionType> fromOutTypes, List<BillStockViewModel> result)
        {
            //当前库存
            var invOnhandQuery = this.Query<LotLpnOnhand>();
            // Current on-hand stock is read with the same warehouse, item and item type filters as
            // the report.
            if (criteria.WarehouseId.HasValue)
            {
                invOnhandQuery.Where(p => p.WarehouseId == criteria.WarehouseId);
            }

            if (criteria.ItemId.HasValue)
                invOnhandQuery.Where(m => m.ItemId == criteria.ItemId);
            if (criteria.ItemType != null)
                invOnhandQuery.Where(m => m.Item.Type == criteria.ItemType);
            var invOnhands = invOnhandQuery.ToList();
            List<LotLpnOnhandQty> lotLpnOnhandQties = new List<LotLpnOnhandQty>();
            List<BillStockViewModel> inboundRows = new List<BillStockViewModel>();

            // Current stock is totalled per warehouse and item.
            invOnhands.GroupBy(p => new { p.WarehouseId, p.ItemId }).ForEach(p =>
            {
                lotLpnOnhandQties.Add(new LotLpnOnhandQty()
                {
                    ItemId = p.Key.ItemId,
                    WarehouseId = p.Key.WarehouseId,
                    Qty = p.Sum(a => a.Qty)
                });
            });//库存数量
            //入库|退回处理
            invDataToNow.Where(a => a.ToWarehouseId > 0 && toInTypes.Contains(a.TransactionType)).GroupBy(p => new { p.ToWarehouseId, ItemCode = p.ItemCode, WarehouseName = p.ToWarehouseName, ItemId = p.ItemId })
                .ForEach(p =>
                {
                    // No on-hand record for the pair means current stock is taken as zero.
                    decimal nowQty = 0;//当前库存
                    var lotLpnOnhandQty = lotLpnOnhandQties.FirstOrDefault(a => a.WarehouseId == p.Key.ToWarehouseId && a.ItemId == p.Key.ItemId);
                    if (lotLpnOnhandQty != null)
                        nowQty = lotLpnOnhandQty.Qty;
                    // Receipts after the period end are taken back out of current stock to give
                    // the closing figure.
                    decimal inQty = p.Where(a => a.TransactionDate > endTime).Sum(a => a.Qty);//大于结束时间的入库
                    // Because invDataToNow starts at beginTime, this sums every receipt in the
                    // group; current stock less all receipts since the period start gives the
                    // opening figure. Example: stock 100, 10 received after the end, 30 since the
                    // start, gives end 90 and start 70.
                    decimal inQty2 = p.Where(a => a.TransactionDate >= beginTime).Sum(a => a.Qty);//大于开始时间的入库
                    // Rows are matched by item code and warehouse name only, so every row for that
                    // pair, whatever its order type, gets the same figures.
                    result.Where(f => f.ItemCode == p.Key.ItemCode && f.Warehouse == p.Key.WarehouseName).ForEach(f =>
                    {
                        f.EndInvQty = nowQty - inQty;
                        f.StartInvQty = nowQty - inQty2;
                        // Rows set here are remembered so the outbound pass adds to them instead
                        // of overwriting.
                        inboundRows.Add(f);
                    });
                });

            //处理出库退回
            invDataToNow.Where(a => a.FromWarehouseId > 0 && fromOutTypes.Contains(a.TransactionType)).GroupBy(p => new { p.FromWarehouseId, ItemCode = p.ItemCode, WarehouseName = p.FromWarehouseName, ItemId = p.ItemId })
                .ForEach(p =>
                {
                    // The outbound pass reads current stock for the source warehouse and item the
                    // same way.
                    decimal nowQty = 0;//当前库存
                    var lotLpnOnhandQty = lotLpnOnhandQties.FirstOrDefault(a => a.WarehouseId == p.Key.FromWarehouseId && a.ItemId == p.Key.ItemId);
                    if (lotLpnOnhandQty != null)
                        nowQty = lotLpnOnhandQty.Qty;
                    // Issues after the period end are added back for the closing figure; issues
                    // since the start are added back for the opening figure.
                    decimal outQty = p.Where(a => a.TransactionDate > endTime).Sum(a => a.Qty);//大于结束时间的出库
                    decimal outQty2 = p.Where(a => a.TransactionDate >= beginTime).Sum(a => a.Qty);

                    // Continuing the example: 5 issued after the end and 20 since the start move
                    // an inbound-set row to end 95 and start 90.
                    result.Where(f => f.ItemCode == p.Key.ItemCode && f.Warehouse == p.Key.WarehouseName).ForEach(f =>
                    {
                        // If the inbound pass already set it from current stock, only the
                        // outbound quantity is added. Otherwise the figure starts from current
                        // stock.
                        bool setByInbound = inboundRows.Exists(x => ReferenceEquals(x, f));
                        if (setByInbound)
                        {
                            f.EndInvQty += outQty;
                        }
                        else
                        {
                            f.EndInvQty = nowQty + outQty;
                        }

                        if (setByInbound)
                        {
                            f.StartInvQty += outQty2;
                        }
                        else
                        {
                            f.StartInvQty = nowQty + outQty2;
                        }
                    });
                });
        }
        #endregion

        #region 按日领用明细
        /// <summary>
        /// 按日领用明细
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual LendListReportViewModel GetLendListReports(LendListCriteria criteria)
        {
            // A null criteria throws; a null detail list returns the report with no rows and no
            // criteria attached.
            if (criteria == null)
                throw new ArgumentNullException("criteria");

            LendListReportViewModel rst = new LendListReportViewModel();
            rst.LayoutFileName = rst.GetType().Name;
            var dataList = GetLendDetailByItemId(criteria.ItemId);
            if (dataList == null)
                return rst;
            rst.Criteria = criteria;
            // Every lend detail for the item becomes one report row through
            // ToInvLendDetailListViewModel.
            rst.LendListList.AddRange(
              dataList
              .ToList()
              .Select(ToInvLendDetailListViewModel));
            rst.MarkSaved();
            return rst;
        }

        /// <summary>
        /// 借出明细 → 借出明细报表行
        /// </summary>
        private static CYVIVO.WMS.Statistics.LendList.InvLendDetailListViewModel ToInvLendDetailListViewModel(CYVIVO.WMS.INV.BorrowLend.InventoryLendDetail m)
        {
            // Copies a lend detail into a report row; the outstanding quantity is Qty less
            // ReturnQty only for finished lines, e.g. 10 lent, 7 returned, finished gives 3, while
            // an unfinished line shows 0.
            return new CYVIVO.WMS.Statistics.LendList.InvLendDetailListViewModel
            {
                InvLendNo = m.InvLendNo,
                InvLendLineNo = m.LineNo,
                IsFinish = m.IsFinish,
                ItemCode = m.ItemCode,
                WarehouseCode = m.WarehouseCode,
                LocationCode = m.StorageLocationCode,
                LotCode = m.LotCode,
                ItemName = m.ItemName,
                InvLender = m.InvLender,
                InvLendDepartment = m.EnterpriseName,
                InvLendDate = m.InvLendDate,
                InvLendQty = m.Qty,
                ExpectReturnDate = m.ExpectReturnDate,
                ReturnQty = m.ReturnQty,
                NoItemQty = m.IsFinish ? m.Qty - m.ReturnQty : 0,
                ItemUnitName = m.ItemUnitName,
                Lpn = m.Lpn,
                WarehouseName = m.WarehouseName,
                LocationName = m.StorageLocationName,
                ItemSpecificationModel = m.ItemSpecificationModel,
                ItemExtPropName = m.ItemExtPropName,
                CreateName = m.CreateByName,
                CreateDate = m.CreateDate,
                UpdateName = m.UpdateByName,
                UpdateDate = m.UpdateDate
            };
        }
        #endregion

        #region 获取生产订单领料明单报表
        /// <summary>
        /// 获取生产订单领料明单报表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<AssignDetailOnhandViewModel> GetAssignDetailOnhands(AssignDetailOnhandCriteria criteria)
        {

            // A warehouse is required; a null criteria or null WarehouseId throws the same
            // validation error.
            if (criteria?.WarehouseId == null)
            {
                throw new ValidationException("查询条件中的仓库不能为空".L10N());
            }

            var assignDtlOnhandViewModels = new EntityList<AssignDetailOnhandViewModel>();
            // The seven helpers each append their own kind of allocation detail to the shared list
            // in turn, and the combined list is then sorted and paged in memory.
            SetInvMoveDetailData(assignDtlOnhandViewModels, criteria);
            SetInvAdjustDetailData(assignDtlOnhandViewModels, criteria);
            SetInvAllotDetailData(assignDtlOnhandViewModels, criteria);
            SetReplenishDetailData(assignDtlOnhandViewModels, criteria);
            SetSoAssignDetailData(assignDtlOnhandViewModels, criteria);
            SetVirtualWhOutSoAssignDetailData(assignDtlOnhandViewModels, criteria);
            SetWavePlanAssignDetailData(assignDtlOnhandViewModels, criteria);

            // An empty combined list returns an empty result with no total count set.
            var rst = new EntityList<AssignDetailOnhandViewModel>();
            //如果为空就直接返回了
            if (!assignDtlOnhandViewModels.Any()) return rst;

            List<AssignDetailOnhandViewModel> listTemp;
            // Caller sort orders, if any, are applied in memory through SetSortField; otherwise
            // the helpers' insertion order stands.
            if (criteria.OrderInfoList.Any())
            {
                listTemp = SetSortField(assignDtlOnhandViewModels.ToList(), criteria.OrderInfoList);
            }
            else
            {
                listTemp = assignDtlOnhandViewModels.ToList();
            }

            // Paging is 1-based and done in memory: PageSize 20 and PageNumber 3 skip 40 rows and
            // take the next 20.
            var items = listTemp.Skip(criteria.PagingInfo.PageSize * (criteria.PagingInfo.PageNumber - 1))
                .Take(criteria.PagingInfo.PageSize);
            rst.AddRange(items);
            // The total is the full combined count, not the page size.
            rst.SetTotalCount(assignDtlOnhandViewModels.Count);
            // The sort orders are cleared and the criteria marked saved after they have been used
            // for this call.
            criteria.OrderInfoList.Clear();
            criteria.MarkSaved();

            return rst;
        }
        #region 根据排序条件排序

        /// <summary>
        /// 根据排序条件排序
        /// </summary>
        /// <param name="sortList">待排序列表</param>
        /// <param name="orderInfos">排序条件</param>
        /// <returns></returns>
        private List<T> SetSortField<T>(List<T> sortList, IList<OrderInfo> orderInfos) where T : ViewModel
        {
            // Only the first sort order is honoured; any further entries are ignored.
            var orderInfo = orderInfos.First();
            List<T> items;

            if (orderInfo.SortOrder == ListSortDirection.Ascending)
            {
                // Values are read by property name through reflection for every comparison and
                // compared as objects, so the property's values must be mutually comparable.
                items = sortList.OrderBy(x => GetPropertyValue(x, orderInfo.Property)).ToList();
            }
            else
            {
                items = sortList.OrderByDescending(x => GetPropertyValue(x, orderInfo.Property)).ToList();
            }

            return items;
        }

        private static object GetPropertyValue(object obj, string property)
        {
            // The property is looked up on the runtime type by exact name; a name with no matching
            // public property yields a null PropertyInfo before GetValue is called.
            System.Reflection.PropertyInfo propertyInfo = obj.GetType().GetProperty(property);
            return propertyInfo.GetValue(obj, null);
        }
        #endregion
        #endregion
    }
}
