/*
 * Holds the filter inputs for a query of already arranged orders. These are text criteria for
 * order code, item, sale order, product model, customer and top order, an optional review status,
 * and date ranges for customer and factory delivery. Each field is a managed property whose static
 * registration carries the label shown for it. Each accessor reads and writes only through that
 * registration and adds no logic.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.AdvancePlan.ViewModels
{
    /// <summary>
    /// 己排单查询视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.ObjectModel.Label("已排单查询")]
    public class AssignedOrderQueryViewModel : ViewModel
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<AssignedOrderQueryViewModel>.Register(e => e.ProductOrderCode);
        /// <summary>
        /// 订单编号
        /// </summary>
        public string ProductOrderCode
        {
            // The label reads production order code while the summary says order code. Both name
            // this one string.
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// 料号或物料说明
        /// </summary>
        [Label("物料")]
        public static readonly Property<string> ItemCodeOrNameProperty = P<AssignedOrderQueryViewModel>.Register(e => e.ItemCodeOrName);
        /// <summary>
        /// 料号或物料说明
        /// </summary>
        public string ItemCodeOrName
        {
            // One text value stands for either an item code or an item description, as its label
            // and summary say.
            get { return GetProperty(ItemCodeOrNameProperty); }
            set { SetProperty(ItemCodeOrNameProperty, value); }
        }
        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单编号")]
        public static readonly Property<string> SaleOrderCodeProperty = P<AssignedOrderQueryViewModel>.Register(e => e.SaleOrderCode);
        /// <summary>
        /// 销售订单号
        /// </summary>
        public string SaleOrderCode
        {
            get { return GetProperty(SaleOrderCodeProperty); }
            set { SetProperty(SaleOrderCodeProperty, value); }
        }

        /// <summary>
        /// 产品机型
        /// </summary>
        [Label("产品机型")]
        public static readonly Property<string> ProductModelCodeOrNameProperty = P<AssignedOrderQueryViewModel>.Register(e => e.ProductModelCodeOrName);
        /// <summary>
        /// 产品机型
        /// </summary>
        public string ProductModelCodeOrName
        {
            // Follows the same pattern as ItemCodeOrName, with a single string for the product
            // model code or its name.
            get { return GetProperty(ProductModelCodeOrNameProperty); }
            set { SetProperty(ProductModelCodeOrNameProperty, value); }
        }
        /// <summary>
        /// 评审状态
        /// </summary>
        [Label("评审状态")]
        public static readonly Property<ReviewStatus?> ReviewStatusProperty = P<AssignedOrderQueryViewModel>.Register(e => e.ReviewStatus);
        /// <summary>
        /// 评审状态
        /// </summary>
        public ReviewStatus? ReviewStatus
        {
            // Nullable so the status can be left unset. A plain enum would instead read as its
            // zero member.
            get { return GetProperty(ReviewStatusProperty); }
            set { SetProperty(ReviewStatusProperty, value); }
        }


        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> CustomerCodeOrNameProperty = P<AssignedOrderQueryViewModel>.Register(e => e.CustomerCodeOrName);
        /// <summary>
        /// 客户
        /// </summary>
        public string CustomerCodeOrName
        {
            // Uses a single string for the customer code or name, the same pattern as the item and
            // model fields.
            get { return GetProperty(CustomerCodeOrNameProperty); }
            set { SetProperty(CustomerCodeOrNameProperty, value); }
        }

        /// <summary>
        /// 顶层订单
        /// </summary>
        [Label("顶层订单")]
        public static readonly Property<string> TopOrderProperty = P<AssignedOrderQueryViewModel>.Register(e => e.TopOrder);
        /// <summary>
        /// 顶层订单
        /// </summary>
        public string TopOrder
        {
            get { return GetProperty(TopOrderProperty); }
            set { SetProperty(TopOrderProperty, value); }
        }

        /// <summary>
        /// 客户交期
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateRange> RequireDeliveryProperty = P<AssignedOrderQueryViewModel>.Register(e => e.RequireDelivery);
        /// <summary>
        /// 客户交期
        /// </summary>
        public DateRange RequireDelivery
        {
            // A DateRange rather than one date, so the customer's required delivery is entered as
            // a range.
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// 工厂交期
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<DateRange> PromiseDeliveryProperty = P<AssignedOrderQueryViewModel>.Register(e => e.PromiseDelivery);
        /// <summary>
        /// 工厂交期
        /// </summary>
        public DateRange PromiseDelivery { 
            // The factory's promised delivery is likewise a DateRange, kept separate from the
            // customer's required delivery above.
            get { return GetProperty(PromiseDeliveryProperty); }
            set { SetProperty(PromiseDeliveryProperty, value); }
        }
    }
}
