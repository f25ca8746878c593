/*
 * Serves data to a demo dashboard: each method builds a query over one demo entity type and
 * returns it as an EntityList with view properties loaded. The methods come in pairs per entity:
 * one takes PagingInfo and queries the whole set page by page, and the other filters by warehouse
 * id, sometimes with dates, and loads without paging. The methods share no fields, and each call
 * starts a fresh query from Query<T>().
 */
using CYVIVO.Common.Algorithm;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using System;
using System.Linq;
using System.Linq.Expressions;


namespace CYVIVO.WMS.DashboardDemo
{
    /// <summary>
    /// 数据展示Demo控制器
    /// </summary>
    public class DashboardDemoController : DomainController
    {
        /// <summary>
        /// 查询有分页:收货看板数据
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<DemoReceiveDashboard> GetReceiveDashboardDatas(PagingInfo pagingInfo)
        {
            // No condition is added here, so rows from every warehouse are eligible and only
            // pagingInfo limits what comes back.
            var entityQueryer = Query<DemoReceiveDashboard>();
            // LoadWithViewProperty asks the load to fill view properties, such as a WarehouseCode
            // declared as a path through the referenced Warehouse, on the returned entities.
            return entityQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 按时间段查询:收货看板数据
        /// </summary>
        /// <param name="wareHouseId">仓库ID</param>
        /// <param name="dtFrom">开始时间</param>
        /// <param name="dtTo">结束时间</param>
        /// <returns></returns>
        public virtual EntityList<DemoReceiveDashboard> GetReceiveDashboardDatas(double wareHouseId, DateTime? dtFrom = null, DateTime? dtTo = null)
        {
            // The warehouse filter is applied first, and its result is kept in entityQueryer so
            // the later steps build on the filtered queryer.
            var entityQueryer = Query<DemoReceiveDashboard>().Where(p => p.WarehouseId == wareHouseId);
            entityQueryer.Where(p => p.ReceiveDate >= dtFrom && p.ReceiveDate <= dtTo);
            // Passing null instead of a PagingInfo is what separates this overload from the paged
            // one: the matching rows come back as one list.
            return entityQueryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 查询有分页:每月收货员工数据
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<DemoEmployeeReceiveQty> GetDemoEmployeeReceives(PagingInfo pagingInfo)
        {
            IEntityQueryer<DemoEmployeeReceiveQty> entityQueryer = Query<DemoEmployeeReceiveQty>();
            return entityQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 按时间段查询:每月收货员工数据
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="dtFrom"></param>
        /// <param name="dtTo"></param>
        /// <returns></returns>
        public virtual EntityList<DemoEmployeeReceiveQty> GetDemoEmployeeReceives(double warehouseId, DateTime? dtFrom = null, DateTime? dtTo = null)
        {
            // Same shape as the receive dashboard overload: a warehouse filter, a combined
            // date-range step, then one unpaged load with view properties.
            var entityQueryer = Query<DemoEmployeeReceiveQty>().Where(p => p.WarehouseId == warehouseId);
            entityQueryer.Where(p => p.ReceiveDate >= dtFrom && p.ReceiveDate <= dtTo);
            return entityQueryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 查询未收货详情数据:有分页
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<DemoNotReceiveDetail> GetNotReceiveDetails(PagingInfo pagingInfo)
        {
            var entityQueryer = Query<DemoNotReceiveDetail>();
            return entityQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 按仓库进行查询
        /// </summary>
        /// <param name="wareHouseId"></param>
        /// <param name="IsUrgent"></param>
        /// <returns></returns>
        public virtual EntityList<DemoNotReceiveDetail> GetNotReceiveDetails(double wareHouseId, bool IsUrgent = false)
        {
            // The warehouse id is the only condition applied, so every not-received detail row of
            // that warehouse is loaded.
            var entityQueryer = Query<DemoNotReceiveDetail>().Where(p => p.WarehouseId == wareHouseId);
            return entityQueryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 查询当天销售单详情:有分页
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<DemoTodaySoDetailOrder> GetDemoTodaySoDetailOrders(PagingInfo pagingInfo)
        {
            var entityQueryer = Query<DemoTodaySoDetailOrder>();
            return entityQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 按仓库进行查询
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <returns></returns>
        public virtual EntityList<DemoTodaySoDetailOrder> GetDemoTodaySoDetailOrders(double warehouseId)
        {
            // The warehouse id is the only condition here, with no date condition added.
            var entityQueryer = Query<DemoTodaySoDetailOrder>().Where(p => p.WarehouseId == warehouseId);
            return entityQueryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 查询:当日出库客户总计
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<DemoTodayOutStorageTotal> GetDemoTodayOutStorageTotals(PagingInfo pagingInfo)
        {
            var entityQueryer = Query<DemoTodayOutStorageTotal>();
            return entityQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 按仓库进行查询
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <returns></returns>
        public virtual EntityList<DemoTodayOutStorageTotal> GetDemoTodayOutStorageTotals(double warehouseId)
        {
            var entityQueryer = Query<DemoTodayOutStorageTotal>().Where(p => p.WarehouseId == warehouseId);
            return entityQueryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 查询近7天出库客户总计
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<DemoWeekOutStorageTotal> GetDemoWeekOutStorageTotals(PagingInfo pagingInfo)
        {
            var entityQueryer = Query<DemoWeekOutStorageTotal>();
            return entityQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 按仓库和时间来查询
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <returns></returns>
        public virtual EntityList<DemoWeekOutStorageTotal> GetDemoWeekOutStorageTotals(double warehouseId, DateTime? fromDate, DateTime? toDate)
        {
            // The dates are handled differently from the other date overloads, which always add
            // one combined range condition.
            var entityQueryer = Query<DemoWeekOutStorageTotal>().Where(p => p.WarehouseId == warehouseId);
            // Each bound is checked on its own, so a null fromDate or toDate adds no Where call
            // for that side of the range.
            if (fromDate != null)
                entityQueryer.Where(p => p.DailyDate >= fromDate);
            if (toDate != null)
                entityQueryer.Where(p => p.DailyDate <= toDate);
            // Like the other warehouse overloads, this load is unpaged and includes view
            // properties.
            return entityQueryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
