/*
 * Carries the product code and product name filters for the sale order offset report and, when the
 * query runs, passes itself to ForecastReportController.FetchSaleOrderForeReports, which builds
 * the list that is returned.
 */
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Kitting.ForecastReports
{
    /// <summary>
    /// 销售订单冲销明细
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("销售订单冲销明细主表视图模型查询")]
    public class SaleOrderForeCriteria : Criteria
    {
        /// <summary>
        /// 产品编码
        /// </summary>		
        [Label("产品编码")]
        public static readonly CYVIVO.Domain.Property<string> ProductCodeProperty = P<CYVIVO.APS.Kitting.ForecastReports.SaleOrderForeCriteria>.Register(e => e.ProductCode);
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
            set { SetProperty(ProductCodeProperty, value); }
        }
        /// <summary>
        /// 产品名称
        /// </summary>		
        [Label("产品名称")]
        public static readonly CYVIVO.Domain.Property<string> ProductNameProperty = P<CYVIVO.APS.Kitting.ForecastReports.SaleOrderForeCriteria>.Register(e => e.ProductName);
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { SetProperty(ProductNameProperty, value); }
        }
        /// <summary>
        /// Resolves the controller from AppRuntime.Service on every call and passes this criteria
        /// object, so both filters reach the controller exactly as set; any filtering on them
        /// happens there, not here.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ForecastReportController>().FetchSaleOrderForeReports(this);
        }
    }

}
