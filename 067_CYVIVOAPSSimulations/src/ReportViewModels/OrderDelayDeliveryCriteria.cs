/*
 * Holds the filter values for the order delay report and checks them before the query runs. The
 * constructor seeds both date ranges and sets IsScheduled to true. Each public property reads and
 * writes through its registered managed Property field. Fetch first requires either a complete
 * date range or at least one order or item code, then rejects any code shorter than three
 * characters. Only after those checks does it hand the whole criteria object to the resolved
 * OrderDelayDeliveryController, whose list it returns.
 */
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using System;
using CYVIVO.Domain.Validation;
using System.Linq.Expressions;
using CYVIVO.APS.Simulations;
using CYVIVO.Services;
using CYVIVO.Items;
using CYVIVO;

namespace CYVIVO.APS.Simulations.ReportViewModels
{
    /// <summary>
    /// OrderDelayDeliveryViewModel names this type in its ConditionQueryType attribute, which is
    /// what ties this criteria form to that report row type.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("订单延期报表")]
    public class OrderDelayDeliveryCriteria : Criteria
    {
        public OrderDelayDeliveryCriteria()
        {
            // Both ranges start as DateRange objects rather than null, because Fetch reads
            // BeginValue and EndValue on them without a null check; these properties must stay
            // non-null.
            PromiseDeliveryRange = new DateRange();
            RequireDeliveryRange = new DateRange();
            // Scheduled orders are the default filter; Fetch never reads this value itself, it
            // only reaches the controller along with the rest of the criteria.
            IsScheduled = true;
        }
        /// <summary>
        /// 产品订单编号属性
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<OrderDelayDeliveryCriteria>.Register(e => e.ProductOrderCode);
        /// <summary>
        /// 产品订单编号
        /// </summary>
        public string ProductOrderCode
        {
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }
        /// <summary>
        /// 物料编码属性
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<OrderDelayDeliveryCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

		/// <summary>
        /// 销售订单编号属性
        /// </summary>
        [Label("销售订单编号")]
        public static readonly Property<string> SalesOrderCodeProperty = P<OrderDelayDeliveryCriteria>.Register(e => e.SalesOrderCode);
        /// <summary>
        /// 销售订单编号
        /// </summary>
        public string SalesOrderCode
        {
            get { return GetProperty(SalesOrderCodeProperty); }
            set { SetProperty(SalesOrderCodeProperty, value); }
        }

		/// <summary>
        /// 客户属性
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<OrderDelayDeliveryCriteria>.Register(e => e.CustomerName);
        /// <summary>
        /// 客户
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }
		
        
		/// <summary>
        /// 工厂交期属性
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<DateRange> PromiseDeliveryProperty = P<OrderDelayDeliveryCriteria>.Register(e => e.PromiseDeliveryRange);
		public DateRange PromiseDeliveryRange
		{
			get { return GetProperty(PromiseDeliveryProperty); }
			set { SetProperty(PromiseDeliveryProperty, value); }
		}

        /// <summary>
        /// 客户交期属性
        /// </summary>
        [Label("(或)客户交期")]
        public static readonly Property<DateRange> RequireDeliveryRangeProperty = P<OrderDelayDeliveryCriteria>.Register(e => e.RequireDeliveryRange);
        public DateRange RequireDeliveryRange
        {
            get { return GetProperty(RequireDeliveryRangeProperty); }
            set { SetProperty(RequireDeliveryRangeProperty, value); }
        }
        /// <summary>
        /// 是否排程属性
        /// </summary>
        [Label("是否已排程")]
        public static readonly Property<bool> IsScheduledProperty = P<OrderDelayDeliveryCriteria>.Register(e => e.IsScheduled);
		public bool IsScheduled
		{
			get { return GetProperty(IsScheduledProperty); }
			set { SetProperty(IsScheduledProperty, value); }
		}

        /// <summary>
        /// 查询
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // A range counts only when both ends are set: a BeginValue with a null EndValue falls
            // through to the next check, exactly like an empty range.
            if (!(PromiseDeliveryRange.BeginValue != null && PromiseDeliveryRange.EndValue != null))
            {
                // The customer delivery range is the alternative; either complete range on its own
                // lets the query through without any code.
                if (!(RequireDeliveryRange.BeginValue != null && RequireDeliveryRange.EndValue != null))
                {
                    // With no complete range, one non-empty code among sales order, production
                    // order and item is enough; CustomerName is not considered, so a customer name
                    // alone still throws here.
                    if (SalesOrderCode.IsNullOrEmpty() && ProductOrderCode.IsNullOrEmpty() && ItemCode.IsNullOrEmpty())
                    {
                        throw new ValidationException("请选择完整填写【客户交期】或者【出厂交期】");
                    }
                }
            }

            // Length checks run after the range check and apply even when a range was given:
            // SalesOrderCode "AB" throws with both ranges complete, "ABC" passes, and a null or
            // empty code skips its check.
            if (!SalesOrderCode.IsNullOrEmpty() && !(SalesOrderCode.Length >= 3))
            {
                throw new ValidationException("输入的销售订单号至少3位");
            }
            if (!ProductOrderCode.IsNullOrEmpty() && !(ProductOrderCode.Length >= 3))
            {
                throw new ValidationException("输入的生产订单号至少3位");
            }
            if (!ItemCode.IsNullOrEmpty() && !(ItemCode.Length >= 3))
            {
                throw new ValidationException("输入的物料编码至少3位");
            }

            // The criteria object itself is passed, so the controller sees every filter, including
            // CustomerName and IsScheduled, which no check above touches.
            return AppRuntime.Service.Resolve<OrderDelayDeliveryController>().GetOrderDelayDeliveryList(this);
         }

    }

}
