/*
 * Holds the search criteria for order-area assignment rules. The optional filters are factory,
 * product model, customer and delivery area, each stored as a registered property. Each reference
 * keeps a nullable id paired with an entity property, and a filter stays off while its id is null.
 * Fetch passes the whole criteria object to the controller resolved from the service container.
 * The controller turns each set field into a where clause and applies the paging info.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources;
using CYVIVO.Core;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using PropertyChangedSource = CYVIVO.ManagedProperty.ManagedPropertyChangedSource;

namespace CYVIVO.APS.AdvancePlan.OrderAreaAssignRules
{
    /// <summary>
    /// 订单区域分配规则查询
    /// </summary>
    [global::System.Serializable]
    [QueryEntity]
    [LabelAttribute("订单区域分配规则查询")]
    public class OrderAreaAssignRuleCriteria : Criteria
    {
        /// <summary>
        /// 工厂外键
        /// </summary>
        public static readonly IRefIdProperty FactoryIdProperty = P<OrderAreaAssignRuleCriteria>.RegisterRefId<double>(e => e.FactoryId);
        /// <summary>
        /// 工厂外键
        /// </summary>
        public double? FactoryId
        {
            // Null leaves the factory unfiltered; a value restricts the results to exactly that
            // factory.
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { this.SetRefNullableId(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 工厂
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Enterprises.Enterprise> FactoryProperty = P<OrderAreaAssignRuleCriteria>.RegisterRef(e => e.Factory, FactoryIdProperty);
        /// <summary>
        /// 工厂
        /// </summary>
        public CYVIVO.Resources.Enterprises.Enterprise Factory
        {
            // Linked at registration to FactoryIdProperty; the query reads only the id.
            get { return this.GetRefEntity(FactoryProperty); }
            set { this.SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>
        /// 产品机型外键
        /// </summary>
        public static readonly IRefIdProperty ProductModelIdProperty = P<OrderAreaAssignRuleCriteria>.RegisterRefId<double>(e => e.ProductModelId);
        /// <summary>
        /// 产品机型外键
        /// </summary>
        public double? ProductModelId
        {
            // A value matches the rules for that model and also the rules with no model set.
            get { return (double?)GetRefNullableId(ProductModelIdProperty); }
            set { this.SetRefNullableId(ProductModelIdProperty, value); }
        }

        /// <summary>
        /// 产品机型
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.ProductModel> ProductModelProperty = P<OrderAreaAssignRuleCriteria>.RegisterRef(e => e.ProductModel, ProductModelIdProperty);
        /// <summary>
        /// 产品机型
        /// </summary>
        public CYVIVO.Items.ProductModel ProductModel
        {
            // The entity side of the product model filter; the query reads only the paired id.
            get { return this.GetRefEntity(ProductModelProperty); }
            set { this.SetRefEntity(ProductModelProperty, value); }
        }

        /// <summary>
        /// 客户外键
        /// </summary>
        public static readonly IRefIdProperty CustomerIdProperty = P<OrderAreaAssignRuleCriteria>.RegisterRefId<double>(e => e.CustomerId);
        /// <summary>
        /// 客户外键
        /// </summary>
        public double? CustomerId
        {
            // A value matches the rules for that customer and also the any-customer rules with no
            // customer set.
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { this.SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.CSM.Customers.Customer> CustomerProperty = P<OrderAreaAssignRuleCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 客户
        /// </summary>
        public CYVIVO.CSM.Customers.Customer Customer
        {
            // The entity side of the customer filter, paired with CustomerIdProperty at
            // registration.
            get { return this.GetRefEntity(CustomerProperty); }
            set { this.SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 属地
        /// </summary>
        [MaxLength(1000)]
        [LabelAttribute("属地")]
        public static readonly Property<string> DeliverAreaProperty = P<OrderAreaAssignRuleCriteria>.Register(e => e.DeliverArea);

        /// <summary>
        /// 属地
        /// </summary>
        public string DeliverArea
        {
            // Empty or null leaves the area unfiltered; otherwise the query returns the rules
            // whose area contains this text.
            get { return GetProperty(DeliverAreaProperty); }
            set { this.SetProperty(DeliverAreaProperty, value); }
        }

        /// <summary>
        /// Runs the query for these criteria and returns one page of rules, with view properties
        /// such as the customer name loaded eagerly.
        /// </summary>
        protected override CYVIVO.Domain.EntityList Fetch()
        {
            // The controller is resolved on each call and receives this object, so it can read the
            // filters and the paging info.
            return AppRuntime.Service.Resolve<OrderAreaAssignRuleController>().GetOrderAreaAssignRuleList(this);
        }
    }
}
