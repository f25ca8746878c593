/*
 * Holds filter values for querying NotAssignOrder rows and hands itself to WebAPlanController to
 * run the query. Code and ItemCode are single strings, RequireDelivery is a DateRange and Qty is a
 * NumberRange. Fetch resolves the controller from the app's service container on each call and
 * returns whatever list QueryNotAssignOrder builds from these values.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;

namespace CYVIVO.APS.AdvancePlan.WebAdvancePlans
{
    /// <summary>
    /// 未分配订单查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("未分配订单查询")]
    public class NotAssignOrderCriteria : Criteria
    {
        /// <summary>
        /// 编号
        /// </summary>
        [Label("编号")]
        public static readonly Property<string> CodeProperty = P<NotAssignOrderCriteria>.Register(e => e.Code);

        /// <summary>
        /// 编号
        /// </summary>
        public string Code
        {
            get { return GetProperty<string>(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 客户交期
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateRange> RequireDeliveryProperty = P<NotAssignOrderCriteria>.Register(e => e.RequireDelivery);

        /// <summary>
        /// 客户交期
        /// </summary>
        public DateRange RequireDelivery
        {
            // A DateRange rather than a single date, so the query can bound customer delivery
            // dates from both ends.
            get { return GetProperty<DateRange>(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<NotAssignOrderCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty<string>(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 订单数量
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<NumberRange> QtyProperty = P<NotAssignOrderCriteria>.Register(e => e.Qty);

        /// <summary>
        /// 订单数量
        /// </summary>
        public NumberRange Qty
        {
            // A NumberRange, so order quantity can be filtered between bounds rather than by an
            // exact value.
            get { return GetProperty<NumberRange>(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// The whole criteria object is passed on, so how empty or null filter values are treated
        /// is decided inside QueryNotAssignOrder rather than here.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<WebAPlanController>().QueryNotAssignOrder(this);
        }

    }
}
