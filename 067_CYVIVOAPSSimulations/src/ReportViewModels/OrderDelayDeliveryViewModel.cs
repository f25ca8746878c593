/*
 * Defines the row type of the order delay report, four plain data-carrier classes, and the
 * metadata that binds the row type to a database view. OrderDelayDeliveryViewModel is a root
 * entity with a double Id, and its properties are registered managed properties. Its
 * ConditionQueryType attribute pairs it with OrderDelayDeliveryCriteria.
 * OrderDelayDeliveryViewModelEntityConfig builds the view from a ProductOrder query, maps every
 * property and then unbinds the plan, state, progress and rate properties. As a result, only
 * order, item, customer, delivery, priority, quantity, material date and route values come from
 * the view; the rest get values only through their setters. The four model classes hold nothing
 * but auto-properties.
 */
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using System;
using System.Linq;
using CYVIVO.Domain.Validation;
using System.Linq.Expressions;
using CYVIVO.Items;
using System.Data;
using CYVIVO.Core;
using CYVIVO.APS.Simulations;
using CYVIVO.APS.Simulations.ReportViewModels;
using CYVIVO;

namespace CYVIVO.APS.Simulations.ReportViewModels
{
    /// <summary>
    /// Entity&lt;double&gt; makes Id a double, matching the x.Id column the view selects from
    /// ProductOrder; ConditionQueryType names OrderDelayDeliveryCriteria as the condition type used
    /// to query this entity.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(OrderDelayDeliveryCriteria))]
    [Label("订单延期报表")]

    public class OrderDelayDeliveryViewModel : Entity<double>
    {
        /// <summary>
        /// 生产订单编号属性
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.ProductOrderCode);
        /// <summary>
        /// 生产订单编号
        /// </summary>
        public string ProductOrderCode
        {
            // Filled from the view's Product_Order_Code column, which is ProductOrder.Code.
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称属性
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 物料编码属性
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.ItemCode);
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
        public static readonly Property<string> SaleOrderCodeProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.SaleOrderCode);
        /// <summary>
        /// 销售订单编号
        /// </summary>
        public string SaleOrderCode
        {
            // Filled from Sale_Order_Code, which the view takes from ProductOrder.SaleNo; the
            // criteria class spells its matching filter SalesOrderCode.
            get { return GetProperty(SaleOrderCodeProperty); }
            set { SetProperty(SaleOrderCodeProperty, value); }
        }

        /// <summary>
        /// 客户名称属性
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.CustomerName);
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            // Filled from Customer_Name, read through the order's Customer navigation as
            // x.Customer.Name.
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }
        /// <summary>
        /// 计划开始时间属性
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateTime?> PlanTimeBeginProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.PlanTimeBegin);
        /// <summary>
        /// 计划开始时间
        /// </summary>
        public DateTime? PlanTimeBegin
        {
            // PlanTimeBegin and PlanTimeEnd are excluded from column mapping in ConfigMeta, so the
            // view supplies neither; any value they hold comes only through these setters.
            get { return GetProperty(PlanTimeBeginProperty); }
            set { SetProperty(PlanTimeBeginProperty, value); }
        }
        /// <summary>
        /// 计划结束时间属性
        /// </summary>
        [Label("计划结束时间")]
        public static readonly Property<DateTime?> PlanTimeEndProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.PlanTimeEnd);
        /// <summary>
        /// 计划结束时间
        /// </summary>
        public DateTime? PlanTimeEnd
        {
            get { return GetProperty(PlanTimeEndProperty); }
            set { SetProperty(PlanTimeEndProperty, value); }
        }
        /// <summary>
        /// 延期天数属性
        /// </summary>
        [Label("延期天数")]
        public static readonly Property<int?> DelayedDaysProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.DelayedDays);
        /// <summary>
        /// 延期天数
        /// </summary>
        public int? DelayedDays
        {
            // Also unmapped: the view carries delivery dates but no day count, so this figure is
            // never read from the database.
            get { return GetProperty(DelayedDaysProperty); }
            set { SetProperty(DelayedDaysProperty, value); }
        }
        /// <summary>
        /// 客户交期属性
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.RequireDelivery);
        /// <summary>
        /// 客户交期
        /// </summary>
        public DateTime RequireDelivery
        {
            // RequireDelivery and PromiseDelivery are mapped from the Require_Delivery and
            // Promise_Delivery columns and are non-nullable, unlike the unmapped plan times above.
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }
        /// <summary>
        /// 工厂交期属性
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<DateTime> PromiseDeliveryProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.PromiseDelivery);
        /// <summary>
        /// 工厂交期
        /// </summary>
        public DateTime PromiseDelivery
        {
            get { return GetProperty(PromiseDeliveryProperty); }
            set { SetProperty(PromiseDeliveryProperty, value); }
        }
        /// <summary>
        /// 制程路线属性
        /// </summary>
        [Label("制程路线")]
        public static readonly Property<string> ProcessTechRouteNameProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.ProcessTechRouteName);
        /// <summary>
        /// 制程路线
        /// </summary>
        public string ProcessTechRouteName
        {
            // Filled from Process_Tech_Route_Name, read through the order's ProcessTechRoute
            // navigation.
            get { return GetProperty(ProcessTechRouteNameProperty); }
            set { SetProperty(ProcessTechRouteNameProperty, value); }
        }
        /// <summary>
        /// 优先级属性
        /// </summary>
        [Label("优先级")]
        public static readonly Property<string> PriorityProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.Priority);
        /// <summary>
        /// 优先级
        /// </summary>
        public string Priority
        {
            // Mapped from the column named Priority, which with Id is one of only two projected
            // columns that keep their source name without an alias.
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }
        /// <summary>
        /// 生产状态属性
        /// </summary>
        [Label("生产状态")]
        public static readonly Property<string> OrderStateProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.OrderState);
        /// <summary>
        /// 生产状态
        /// </summary>
        public string OrderState
        {
            // Not mapped, so the view never fills it even though ProductOrder.OrderState drives
            // the view's filter; this is a string, while the filter compares against
            // ProductOrder.OrderStates.已停工.
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }
        /// <summary>
        /// 计划状态属性
        /// </summary>
        [Label("计划状态")]
        public static readonly Property<string> PlanStateProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.PlanState);
        /// <summary>
        /// 计划状态
        /// </summary>
        public string PlanState
        {
            // Unmapped like the plan times; it gets a value only through this setter.
            get { return GetProperty(PlanStateProperty); }
            set { SetProperty(PlanStateProperty, value); }
        }   
        /// <summary>
        /// 齐料日期属性
        /// </summary>
        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.RawMaterialDate);
        /// <summary>
        /// 齐料日期
        /// </summary>
        public DateTime? RawMaterialDate
        {
            // Filled from Raw_Material_Date and nullable, so a row can carry no material date.
            get { return GetProperty(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }
        /// <summary>
        /// 订单数量属性
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<decimal> QuantityProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.Quantity);
        /// <summary>
        /// 订单数量
        /// </summary>
        public decimal Quantity
        {
            // Filled from the Quantity column, which the view takes from ProductOrder.Qty;
            // PlanQuantity and ActualQuantity below are unmapped and nullable.
            get { return GetProperty(QuantityProperty); }
            set { SetProperty(QuantityProperty, value); }
        }
        /// <summary>
        /// 计划数量属性
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<decimal?> PlanQuantityProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.PlanQuantity);
        /// <summary>
        /// 计划数量
        /// </summary>
        public decimal? PlanQuantity
        {
            get { return GetProperty(PlanQuantityProperty); }
            set { SetProperty(PlanQuantityProperty, value); }
        }
        /// <summary>
        /// 实际数量属性
        /// </summary>
        [Label("实际数量")]
        public static readonly Property<decimal?> ActualQuantityProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.ActualQuantity);
        /// <summary>
        /// 实际数量
        /// </summary>
        public decimal? ActualQuantity
        {
            get { return GetProperty(ActualQuantityProperty); }
            set { SetProperty(ActualQuantityProperty, value); }
        }
        /// <summary>
        /// 达成率
        /// </summary>
        [Label("达成率")]
        public static readonly Property<decimal?> AchievingRateProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.AchievingRate);
        /// <summary>
        /// 达成率
        /// </summary>
        public decimal? AchievingRate
        {
            // Neither rate is computed in this class or mapped from the view; each gets a value
            // only through its setter.
            get { return GetProperty(AchievingRateProperty); }
            set { SetProperty(AchievingRateProperty, value); }
        }
        /// <summary>
        /// 延误率
        /// </summary>
        [Label("延误率")]
        public static readonly Property<decimal?> DelayRateProperty = P<OrderDelayDeliveryViewModel>.Register(e => e.DelayRate);
        /// <summary>
        /// 延误率
        /// </summary>
        public decimal? DelayRate
        {
            get { return GetProperty(DelayRateProperty); }
            set { SetProperty(DelayRateProperty, value); }
        }


    }

    /// <summary>
    /// 工艺时间模型
    /// </summary>
    public class ProcessTechItemTimeModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
    }

    /// <summary>
    /// 每天工序实际数量及完成时间模型
    /// </summary>
    public class ProcessTechDailyModel
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public double ProductOrderId { get; set; }
        /// <summary>
        /// 工艺ID
        /// </summary>
        public double ProcessTechId { get; set; }
        /// <summary>
        /// 完成工序任务标识
        /// </summary>
        public string TaskId { get; set; }
        /// <summary>
        /// 实际数量
        /// </summary>
        public decimal ActualQuantity { get; set; }
        /// <summary>
        /// 下一工序任务
        /// </summary>
        public double? NextProceTechTaskId { get; set; }
    }

    /// <summary>
    /// 最后工序数量模型
    /// </summary>
    public class ProcessLastTechItemAmountModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Quantity { get; set; }
    }

    /// <summary>
    /// 资源日历模型
    /// </summary>
    public class ResourceCalendarModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 资源Id
        /// </summary>
        public double ResourceId { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 产品订单ID
        /// </summary>
        public double ProductOrderId { get; set; }
        /// <summary>
        /// 订单ID
        /// </summary>
        public double OrderId { get; set; }
        /// <summary>
        /// 计划任务ID
        /// </summary>
        public string PlanTaskId { get; set; }
        /// <summary>
        /// 标准时间
        /// </summary>
        public decimal Sam { get; set; }
        /// <summary>
        /// 计划数量
        /// </summary>
        public double PlanAmount { get; set; }
        /// <summary>
        /// 效率
        /// </summary>
        public decimal Eff { get; set; }
        /// <summary>
        /// 转接时间
        /// </summary>
        public double? TransferTime { get; set; }
    }

    /// <summary>
    /// 订单延期报表元数据配置
    /// </summary>
    public class OrderDelayDeliveryViewModelEntityConfig : EntityConfig<OrderDelayDeliveryViewModel>
    {
        /// <summary>
        /// 配置
        /// </summary>
        protected override void ConfigMeta()
        {
            // The view starts from ProductOrder rows, drops those whose OrderState equals
            // ProductOrder.OrderStates.已停工, and projects one row per remaining order. Item,
            // Customer and ProcessTechRoute are read through as navigations, so x.Item.Name
            // becomes Item_Name. Each alias spells a view-model property name with underscores
            // between its words, for example Product_Order_Code for ProductOrderCode and
            // Sale_Order_Code for SaleOrderCode. That is how the columns line up with the
            // properties MapAllProperties maps, so each alias must be kept in step with its
            // property.
            Meta.MapAllProperties(Meta.MapView(() => DB.Query<ProductOrder>().Where(x => x.OrderState != ProductOrder.OrderStates.已停工).Select(x => new
            {
                x.Id,
                Product_Order_Code = x.Code,
                Item_Name = x.Item.Name,
                Item_Code = x.Item.Code,
                Sale_Order_Code = x.SaleNo,
                Customer_Name = x.Customer.Name,
                Require_Delivery = x.RequireDelivery,
                Promise_Delivery = x.PromiseDelivery,
                x.Priority,
                Quantity = x.Qty,
                Raw_Material_Date = x.RawMaterialDate,
                Process_Tech_Route_Name = x.ProcessTechRoute.Name
            }).ToQuery()));
            // Report rows form a flat list with no parent-child structure.
            Meta.IsTreeEntity = false;

            // MapAllProperties maps every registered property, including ones the projection has
            // no column for; each DontMapColumn call takes one back out. This leaves delayed days,
            // order and plan states, plan quantity and times, actual quantity and both rates
            // unbound to the view. A new property with no matching alias in the projection needs
            // the same call.
            Meta.Property(OrderDelayDeliveryViewModel.DelayedDaysProperty).DontMapColumn();
            Meta.Property(OrderDelayDeliveryViewModel.OrderStateProperty).DontMapColumn();
            Meta.Property(OrderDelayDeliveryViewModel.PlanQuantityProperty).DontMapColumn();
            Meta.Property(OrderDelayDeliveryViewModel.PlanStateProperty).DontMapColumn();
            Meta.Property(OrderDelayDeliveryViewModel.PlanQuantityProperty).DontMapColumn();
            Meta.Property(OrderDelayDeliveryViewModel.PlanTimeBeginProperty).DontMapColumn();
            Meta.Property(OrderDelayDeliveryViewModel.PlanTimeEndProperty).DontMapColumn();
            Meta.Property(OrderDelayDeliveryViewModel.ActualQuantityProperty).DontMapColumn();
            Meta.Property(OrderDelayDeliveryViewModel.AchievingRateProperty).DontMapColumn();
            Meta.Property(OrderDelayDeliveryViewModel.DelayRateProperty).DontMapColumn();
        }
    }
}
