/*
 * Query object for stock plans that carries four text filters on warehouse and item code and name.
 * Its Fetch hands the criteria to StockPlanService rather than querying directly.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.StockPlans
{
    /// <summary>
    /// 库存计划Criteria
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("库存计划查询条件")]
    public class StockPlanCriteria : Criteria
    {
        /// <summary>
        /// Filter values are plain strings; an unset one stays null, and how each is matched is
        /// decided in the service's data access layer.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<StockPlanCriteria>.Register(e => e.WarehouseCode);
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }

        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<StockPlanCriteria>.Register(e => e.WarehouseName);
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
            set { SetProperty(WarehouseNameProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<StockPlanCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<StockPlanCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 查询操作
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the service from the runtime container on every fetch and passes the whole
            // criteria object. Any new filter property must therefore also be handled in
            // StockPlanService.QueryDatas and its DAO.
            return AppRuntime.Service.Resolve<StockPlanService>().QueryDatas(this);
        }
    }
}
