/*
 * A query object carrying three optional text filters for production order BOMs: order code, item
 * code and item name. Fetch resolves ProductionOrderBomController from AppRuntime.Service and
 * passes itself to the criteria overload of GetProductionOrderBoms. That overload matches each
 * non-empty field as a substring and pages by the criteria's PagingInfo.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Warehouses;
using CYVIVO.APS.Common;

namespace CYVIVO.APS.ProductionOrderBoms
{
    /// <summary>
    /// 生产订单Bom查询
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("生产订单Bom查询")]
    public class ProductionOrderBomCriteria : Criteria
    {
        //生产订单编码
        [Label("生产订单编号")]
        public static readonly Property<string> ProductionOrderCodeProperty = P<ProductionOrderBomCriteria>.Register(e => e.ProductionOrderCode);
        public string ProductionOrderCode
        {
            get { return GetProperty(ProductionOrderCodeProperty); }
            set { SetProperty(ProductionOrderCodeProperty, value); }
        }

        //物料编码
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProductionOrderBomCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        //物料名称
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProductionOrderBomCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// Leaving all three fields empty adds no filters, so the result is every BOM, limited only
        /// by paging.
        /// </summary>
        protected override EntityList Fetch()
        {
            var poBoms = AppRuntime.Service.Resolve<ProductionOrderBomController>().GetProductionOrderBoms(this);
            return poBoms;
        }
    }
}
