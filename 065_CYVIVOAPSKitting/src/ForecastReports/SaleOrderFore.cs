/*
 * Defines the sale order offset report row: a root entity holding one sales order's product,
 * customer, delivery date and three quantities, plus a child list of SaleOrderForeDetail rows that
 * name it as their parent. Queries for it go through SaleOrderForeCriteria, named in the
 * ConditionQueryType attribute, whose Fetch hands the search to the report controller. Values live
 * in registered static properties read and written through GetProperty and SetProperty. The config
 * maps the entity to table APS_SALE_FORE with phantoms disabled.
 */
using System;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Kitting.ForecastReports;
using CYVIVO.APS.Kitting.Forecasts;

namespace CYVIVO.APS.Kitting.ForecastReports
{
    /// <summary>
    /// 销售订单冲销明细数据实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(SaleOrderForeCriteria))]
    [Label("销售订单冲销明细")]
    public class SaleOrderFore : DataEntity
    {
        /// <summary>
        /// 销售订单
        /// </summary>		
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderProperty = P<SaleOrderFore>.Register(e => e.SaleOrder);
        /// <summary>
        /// SaleOrder is a plain string, not a registered reference like the detail's parent id, so
        /// no entity is loaded when it is read.
        /// </summary>
        public string SaleOrder
        {
            get { return GetProperty(SaleOrderProperty); }
            set { SetProperty(SaleOrderProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>		
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<SaleOrderFore>.Register(e => e.ProductCode);
        /// <summary>
        /// Product and customer codes and names are all stored on the row as strings, so reading
        /// them needs no reference lookup.
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
            set { SetProperty(ProductCodeProperty, value); }
        }
        /// <summary>
        /// 产品名称
        /// </summary>		
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<SaleOrderFore>.Register(e => e.ProductName);
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { SetProperty(ProductNameProperty, value); }
        }
        /// <summary>
        /// 订单数量
        /// </summary>		
        [Label("订单数量")]
        public static readonly Property<decimal> QtyProperty = P<SaleOrderFore>.Register(e => e.Qty);
        /// <summary>
        /// Qty, ForecastedQty and NotForecastedQty are separate decimal columns, and nothing in
        /// this class derives one from the others; each must be set on its own.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 交货日期
        /// </summary>		
        [Label("交货日期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<SaleOrderFore>.Register(e => e.RequireDelivery);
        /// <summary>
        /// RequireDelivery is a non-nullable DateTime, unlike the nullable offsets on
        /// ForecastProject, so every row carries a date value.
        /// </summary>
        public DateTime RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// 客户编码
        /// </summary>		
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<SaleOrderFore>.Register(e => e.CustomerCode);
        public string CustomerCode
        {
            get { return GetProperty(CustomerCodeProperty); }
            set { SetProperty(CustomerCodeProperty, value); }
        }
        /// <summary>
        /// 客户名称
        /// </summary>		
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<SaleOrderFore>.Register(e => e.CustomerName);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }
        /// <summary>
        /// 已冲销数量
        /// </summary>		
        [Label("已冲销数量")]
        public static readonly Property<decimal> ForecastedQtyProperty = P<SaleOrderFore>.Register(e => e.ForecastedQty);
        public decimal ForecastedQty
        {
            get { return GetProperty(ForecastedQtyProperty); }
            set { SetProperty(ForecastedQtyProperty, value); }
        }

        /// <summary>
        /// 未冲销数量
        /// </summary>		
        [Label("未冲销数量")]
        public static readonly Property<decimal> NotForecastedQtyProperty = P<SaleOrderFore>.Register(e => e.NotForecastedQty);
        public decimal NotForecastedQty
        {
            get { return GetProperty(NotForecastedQtyProperty); }
            set { SetProperty(NotForecastedQtyProperty, value); }
        }




        /// <summary>
        /// 明细列表
        /// </summary>	
        [Label("订单冲销记录明细")]
        public static readonly ListProperty<EntityList<SaleOrderForeDetail>> SaleOrderForeDetailListProperty = P<SaleOrderFore>.RegisterList(e => e.SaleOrderForeDetailList);
        /// <summary>
        /// The list has only a getter and is read through GetLazyList, so callers add or remove
        /// detail rows on the returned list instead of assigning a new one; each detail points back
        /// here through its SaleOrderForeId parent reference.
        /// </summary>
        public EntityList<SaleOrderForeDetail> SaleOrderForeDetailList { get { return GetLazyList(SaleOrderForeDetailListProperty); } }
    }

    /// <summary>
    /// Internal mapping class; MapAllProperties maps the registered properties without listing them
    /// one by one.
    /// </summary>
    internal class SaleOrderForeConfig : EntityConfig<SaleOrderFore>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_SALE_FORE").MapAllProperties();
         
            // Phantoms are disabled for report rows, the opposite of the ForecastProject setting.
            Meta.DisablePhantoms();
        }
    }
}
