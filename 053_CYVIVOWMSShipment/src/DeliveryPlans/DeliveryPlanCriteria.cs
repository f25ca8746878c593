/*
 * Query entity for delivery plans (WMS). It carries the filter values a user can set: number,
 * state, sales order, customer, item, lading bill, car, shipment number, model and three date
 * ranges. Each value is held as a registered managed property rather than a plain field. When the
 * framework asks for results, Fetch hands the whole criteria object to
 * DeliveryPlanController.GetLists, which decides how each filter is applied.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain.Validation;
using CYVIVO;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.WMS.Shipment.DeliveryPlans
{
    /// <summary>
    /// 发货计划(WMS)查询实体
    /// </summary>
    [QueryEntity]
    [Serializable, Label("发货计划(WMS)查询实体")]
    public class DeliveryPlanCriteria : Criteria
    {
        #region 查询参数属性定义
        /// <summary>
        /// 单号
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<DeliveryPlanCriteria>.Register(e => e.No);
        /// <summary>
        /// 单号
        /// </summary>
        public string No
        {
            // The value lives in the managed property store under NoProperty, not in a backing
            // field. Every property in this class follows the same pattern, so a new filter needs
            // both a registered Property field and matching GetProperty/SetProperty accessors.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<PlanState?> StateProperty = P<DeliveryPlanCriteria>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public PlanState? State
        {
            // State is nullable so the criteria can mean "any state". A non-nullable PlanState
            // would default to Created (0) and could not express that.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> SaleOrderNoProperty = P<DeliveryPlanCriteria>.Register(e => e.SaleOrderNo);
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
        public static readonly Property<string> CustomerCodeProperty = P<DeliveryPlanCriteria>.Register(e => e.CustomerCode);
        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustomerCode
        {
            get { return GetProperty(CustomerCodeProperty); }
            set { SetProperty(CustomerCodeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DeliveryPlanCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 提单号
        /// </summary>
        [Label("提单号")]
        public static readonly Property<string> LadingBillNoProperty = P<DeliveryPlanCriteria>.Register(e => e.LadingBillNo);
        /// <summary>
        /// 提单号
        /// </summary>
        public string LadingBillNo
        {
            get { return GetProperty(LadingBillNoProperty); }
            set { SetProperty(LadingBillNoProperty, value); }
        }

        /// <summary>
        /// 车牌号
        /// </summary>
        [Label("车牌号")]
        public static readonly Property<string> CarNumberProperty = P<DeliveryPlanCriteria>.Register(e => e.CarNumber);
        /// <summary>
        /// 车牌号
        /// </summary>
        public string CarNumber
        {
            get { return GetProperty(CarNumberProperty); }
            set { SetProperty(CarNumberProperty, value); }
        }

		/// <summary>
		/// 运编号
		/// </summary>
		[Label("运编号")]
		public static readonly Property<string> ShipmentNumberProperty = P<DeliveryPlanCriteria>.Register(e => e.ShipmentNumber);
		/// <summary>
		/// 运编号
		/// </summary>
		public string ShipmentNumber
		{
            // Same managed-property pattern as the other string filters, stored under
            // ShipmentNumberProperty.
            get { return GetProperty(ShipmentNumberProperty); }
            set { SetProperty(ShipmentNumberProperty, value); }
        }

		/// <summary>
		/// 型号
		/// </summary>
		[Label("型号")]
        public static readonly Property<string> SpecificationModelProperty = P<DeliveryPlanCriteria>.Register(e => e.SpecificationModel);
        /// <summary>
        /// 型号
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// 通知发货时间
        /// </summary>
        [Label("通知发货时间")]
        public static readonly Property<DateRange> RequirementDeliveryDateProperty = P<DeliveryPlanCriteria>.Register(e => e.RequirementDeliveryDate);
        /// <summary>
        /// 通知发货时间
        /// </summary>
        public DateRange RequirementDeliveryDate
        {
            // This and the other two date filters are DateRange values, so each one carries a span
            // rather than a single day. How the bounds are compared is left to GetLists.
            get { return GetProperty(RequirementDeliveryDateProperty); }
            set { SetProperty(RequirementDeliveryDateProperty, value); }
        }

        /// <summary>
        /// 计划交货日期
        /// </summary>
        [Label("计划交货日期")]
        public static readonly Property<DateRange> PlanDeliveryDateProperty = P<DeliveryPlanCriteria>.Register(e => e.PlanDeliveryDate);
        /// <summary>
        /// 计划交货日期
        /// </summary>
        public DateRange PlanDeliveryDate
        {
            get { return GetProperty(PlanDeliveryDateProperty); }
            set { SetProperty(PlanDeliveryDateProperty, value); }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<DeliveryPlanCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        #endregion

        #region 查询接口
        /// <summary>
        /// Query entry point the Criteria base calls to load results; it returns the list built by
        /// the controller unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on each call and receives this
            // object itself. All filtering therefore happens in GetLists, and a property added
            // here has no effect on results unless GetLists reads it.
            return AppRuntime.Service.Resolve<DeliveryPlanController>().GetLists(this);
        }
        #endregion
    }
}
