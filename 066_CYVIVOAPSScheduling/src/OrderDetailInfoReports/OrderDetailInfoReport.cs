/*
 * Defines the order detail report row as an entity whose every column is a static managed property
 * paired with a CLR property that reads and writes through GetProperty and SetProperty, so values
 * are kept in the entity's property store instead of backing fields. Class attributes make the
 * type serializable, mark it as a root entity, give it a display label and link it to
 * OrderDetailInfoReportCriteria as its condition query type. The nested config class sets the
 * entity's metadata by mapping it to a view and enabling tree support.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.APS.Scheduling.OrderDetailInfoReports;
using CYVIVO.APS.Scheduling.OrderDetailInfoReports.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.OrderDetailInfoReports
{
    /// <summary>
    /// The ConditionQueryType attribute ties this entity to OrderDetailInfoReportCriteria, so a
    /// change to the criteria type has to stay consistent with the columns declared here.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("订单明细表")]
    [ConditionQueryType(typeof(OrderDetailInfoReportCriteria))]
    public class OrderDetailInfoReport : DataEntity
    {
        /// <summary>
        /// Registration takes a lambda so the property's name and type come from the ProductOrderId
        /// member itself; renaming the CLR property updates the registration with it.
        /// </summary>
        [Label("生产订单ID")]
        public static readonly Property<double?> ProductOrderIdProperty = P<OrderDetailInfoReport>.Register(e => e.ProductOrderId);

        /// <summary>
        /// Reads and writes go through the registered ProductOrderIdProperty rather than a field,
        /// and the same pattern repeats for every column below.
        /// </summary>
        public double? ProductOrderId
        {
            get { return this.GetProperty(ProductOrderIdProperty); }
            set { this.SetProperty(ProductOrderIdProperty, value); }
        }

        /// <summary>
        /// Nullable, like the production order ID, so a report row can exist without a process tech
        /// order.
        /// </summary>
        [Label("制程单ID")]
        public static readonly Property<double?> ProcessTechOrderIdProperty = P<OrderDetailInfoReport>.Register(e => e.ProcessTechOrderId);

        public double? ProcessTechOrderId
        {
            get { return this.GetProperty(ProcessTechOrderIdProperty); }
            set { this.SetProperty(ProcessTechOrderIdProperty, value); }
        }

        [Label("订单编号")]
        public static readonly Property<string> OrderCodeProperty = P<OrderDetailInfoReport>.Register(e => e.OrderCode);

        public string OrderCode
        {
            get { return this.GetProperty(OrderCodeProperty); }
            set { this.SetProperty(OrderCodeProperty, value); }
        }

        /// <summary>
        /// Uses the OrderType enum from the Enums namespace instead of a string, unlike State
        /// further down.
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<OrderDetailInfoReport>.Register(e => e.OrderType);

        public OrderType OrderType
        {
            get { return this.GetProperty(OrderTypeProperty); }
            set { this.SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// The process tech code and name are separate string columns, and neither one is derived
        /// from ProcessTechOrderId in this class.
        /// </summary>
        [Label("制程编号")]
        public static readonly Property<string> ProcessTechCodeProperty = P<OrderDetailInfoReport>.Register(e => e.ProcessTechCode);

        public string ProcessTechCode
        {
            get { return this.GetProperty(ProcessTechCodeProperty); }
            set { this.SetProperty(ProcessTechCodeProperty, value); }
        }

        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<OrderDetailInfoReport>.Register(e => e.ProcessTechName);

        public string ProcessTechName
        {
            get { return this.GetProperty(ProcessTechNameProperty); }
            set { this.SetProperty(ProcessTechNameProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<OrderDetailInfoReport>.Register(e => e.ItemCode);

        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<OrderDetailInfoReport>.Register(e => e.ItemName);

        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<OrderDetailInfoReport>.Register(e => e.SpecificationModel);

        public string SpecificationModel
        {
            get { return this.GetProperty(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// Holds the item's extension attributes as one display string, not as structured data.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<OrderDetailInfoReport>.Register(e => e.ItemExtPropName);

        public string ItemExtPropName
        {
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }

        [Label("客户")]
        public static readonly Property<string> CustomerNameProperty = P<OrderDetailInfoReport>.Register(e => e.CustomerName);

        public string CustomerName
        {
            get { return this.GetProperty(CustomerNameProperty); }
            set { this.SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// The sales order is stored as a string and not as a numeric ID like the production and
        /// process tech orders.
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderProperty = P<OrderDetailInfoReport>.Register(e => e.SaleOrder);

        public string SaleOrder
        {
            get { return this.GetProperty(SaleOrderProperty); }
            set { this.SetProperty(SaleOrderProperty, value); }
        }

        /// <summary>
        /// The customer's required date is kept separately from the factory's promised date below.
        /// Both are nullable, so either one can be missing.
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime?> RequireDeliveryProperty = P<OrderDetailInfoReport>.Register(e => e.RequireDelivery);

        public DateTime? RequireDelivery
        {
            get { return this.GetProperty(RequireDeliveryProperty); }
            set { this.SetProperty(RequireDeliveryProperty, value); }
        }

        [Label("工厂交期")]
        public static readonly Property<DateTime?> PromiseDeliveryProperty = P<OrderDetailInfoReport>.Register(e => e.PromiseDelivery);

        public DateTime? PromiseDelivery
        {
            get { return this.GetProperty(PromiseDeliveryProperty); }
            set { this.SetProperty(PromiseDeliveryProperty, value); }
        }

        /// <summary>
        /// Unlike the ID and date columns, the quantity is a non-nullable decimal, so it is never
        /// null.
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<decimal> OrderQtyProperty = P<OrderDetailInfoReport>.Register(e => e.OrderQty);

        public decimal OrderQty
        {
            get { return this.GetProperty(OrderQtyProperty); }
            set { this.SetProperty(OrderQtyProperty, value); }
        }

        /// <summary>
        /// The process route is a single string column, and no part of it is parsed in this class.
        /// </summary>
        [Label("制程路线")]
        public static readonly Property<string> ProcessTechRouteProperty = P<OrderDetailInfoReport>.Register(e => e.ProcessTechRoute);

        public string ProcessTechRoute
        {
            get { return this.GetProperty(ProcessTechRouteProperty); }
            set { this.SetProperty(ProcessTechRouteProperty, value); }
        }

        /// <summary>
        /// The factory ID and factory name are set independently. Nothing here keeps the two values
        /// in step, so callers must set both.
        /// </summary>
        [Label("分配工厂ID")]
        public static readonly Property<double?> FactoryIdProperty = P<OrderDetailInfoReport>.Register(e => e.FactoryId);

        public double? FactoryId
        {
            get { return this.GetProperty(FactoryIdProperty); }
            set { this.SetProperty(FactoryIdProperty, value); }
        }

        [Label("分配工厂")]
        public static readonly Property<string> FactoryProperty = P<OrderDetailInfoReport>.Register(e => e.Factory);

        public string Factory
        {
            get { return this.GetProperty(FactoryProperty); }
            set { this.SetProperty(FactoryProperty, value); }
        }

        /// <summary>
        /// The state is a free-form string rather than an enum, so no set of allowed values is
        /// enforced at this level.
        /// </summary>
        [Label("状态")]
        public static readonly Property<string> StateProperty = P<OrderDetailInfoReport>.Register(e => e.State);

        public string State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// The config class is nested and internal, so only this assembly can see it; it is bound
        /// to the entity by its EntityConfig&lt;OrderDetailInfoReport&gt; base.
        /// </summary>
        internal class OrderDetailInfoReportEntityConfig : EntityConfig<OrderDetailInfoReport>
        {
            protected override void ConfigMeta()
            {
                // ConfigMeta works on the type-level Meta, so these settings apply to the entity
                // type as a whole and not to any single row.
                Meta.MapView("");
                // Tree support is turned on right after the view mapping, within the same
                // ConfigMeta call.
                Meta.SupportTree();
            }
        }
    }
}
