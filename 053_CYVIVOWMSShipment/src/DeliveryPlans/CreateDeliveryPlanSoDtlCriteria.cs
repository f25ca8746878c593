/*
 * Query object behind the sale-order-line picker for delivery plans. It holds three optional text
 * filters: sale order number, customer code and model. Its Fetch passes itself to
 * DeliveryPlanController.GetCreateDeliveryPlanSoDtlModels, which does the actual lookup and
 * returns the rows. The filter values are only carried here; how empty or partial values are
 * matched is decided by the controller.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items.Items;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment.DeliveryPlans
{
    /// <summary>
    /// 选择订单查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("发货计划(WMS)选择SO单查询")]
    public class CreateDeliveryPlanSoDtlCriteria : Criteria
    {
        #region 字段
        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> SaleOrderNoProperty = P<CreateDeliveryPlanSoDtlCriteria>.Register(e => e.SaleOrderNo);

        /// <summary>
        /// 销售订单号
        /// </summary>
        public string SaleOrderNo
        {
            get { return GetProperty(SaleOrderNoProperty); }
            set { SetProperty(SaleOrderNoProperty, value); }
        }

        /// <summary>
        /// 客户编码
        /// </summary>
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<CreateDeliveryPlanSoDtlCriteria>.Register(e => e.CustomerCode);

        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustomerCode
        {
            get { return GetProperty(CustomerCodeProperty); }
            set { SetProperty(CustomerCodeProperty, value); }
        }

        /// <summary>
        /// 型号
        /// </summary>
        [Label("型号")]
        public static readonly Property<string> SpecificationModelProperty = P<CreateDeliveryPlanSoDtlCriteria>.Register(e => e.SpecificationModel);

        /// <summary>
        /// 型号
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }
        #endregion 字段

        /// <summary>
        /// The controller is resolved from AppRuntime.Service on every call and nothing is cached,
        /// so each Fetch runs a fresh query with the current filter values.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<DeliveryPlanController>().GetCreateDeliveryPlanSoDtlModels(this);
        }
    }
}
