/*
 * Defines the order-area assignment rule entity. Each public accessor reads or writes through its
 * static property registration. Customer and product model are nullable references, each paired
 * with an id property, where empty means any. Factory is a required reference with a non-nullable
 * id. Customer name is registered as a view over the referenced customer's name and has only a
 * getter. The config class maps every property to one table, widens the delivery area column and
 * enables phantoms.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Core;
using CYVIVO.CSM.Customers;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using PropertyChangedSource = CYVIVO.ManagedProperty.ManagedPropertyChangedSource;

namespace CYVIVO.APS.AdvancePlan.OrderAreaAssignRules
{
    /// <summary>
    /// 订单区域分配规则
    /// </summary>
    [global::System.Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(OrderAreaAssignRuleCriteria))]
    [LabelAttribute("订单区域分配规则")]
    public class OrderAreaAssignRule : DataEntity
    {
        /// <summary>
        /// 优先级
        /// </summary>
        [MinValue(1)]
        [MaxValue(100)]
        [LabelAttribute("优先级")]
        public static readonly Property<int> PriorityProperty = P<OrderAreaAssignRule>.Register(e => e.Priority);

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority
        {
            // The registration's MinValue and MaxValue attributes declare the range 1 to 100 for
            // this value.
            get { return GetProperty(PriorityProperty); }
            set { this.SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// 属地
        /// </summary>
        [MaxLength(1000)]
        [LabelAttribute("属地")]
        public static readonly Property<string> DeliverAreaProperty = P<OrderAreaAssignRule>.Register(e => e.DeliverArea);

        /// <summary>
        /// 属地
        /// </summary>
        public string DeliverArea
        {
            // The property registration declares a 1000-character maximum, which is independent of
            // the column length set in the config below.
            get { return GetProperty(DeliverAreaProperty); }
            set { this.SetProperty(DeliverAreaProperty, value); }
        }

        /// <summary>
        /// 客户外键(空表示任何客户)
        /// </summary>
        public static readonly IRefIdProperty CustomerIdProperty = P<OrderAreaAssignRule>.RegisterRefId<double>(e => e.CustomerId);
        /// <summary>
        /// 客户外键(空表示任何客户)
        /// </summary>
        public double? CustomerId
        {
            // A null id is the any-customer case, which both the require rule and the list query's
            // null branch depend on.
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { this.SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户(空表示任何客户)
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.CSM.Customers.Customer> CustomerProperty = P<OrderAreaAssignRule>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 客户(空表示任何客户)
        /// </summary>
        public CYVIVO.CSM.Customers.Customer Customer
        {
            // Linked to CustomerIdProperty at registration, so the reference and its id describe
            // the same customer.
            get { return this.GetRefEntity(CustomerProperty); }
            set { this.SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 工厂外键
        /// </summary>
        [ObjectModel.LabelAttribute("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<OrderAreaAssignRule>.RegisterRefId<double>(e => e.FactoryId);
        /// <summary>
        /// 工厂外键
        /// </summary>
        public double FactoryId
        {
            // Unlike customer and product model, the factory id is non-nullable and cast straight
            // to double, so every rule carries one factory.
            get { return (double)GetRefId(FactoryIdProperty); }
            set { this.SetRefId(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 工厂
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Enterprises.Enterprise> FactoryProperty = P<OrderAreaAssignRule>.RegisterRef(e => e.Factory,FactoryIdProperty);
        /// <summary>
        /// 工厂
        /// </summary>
        public CYVIVO.Resources.Enterprises.Enterprise Factory
        {
            get { return this.GetRefEntity(FactoryProperty); }
            set { this.SetRefEntity(FactoryProperty, value); }
        }
        
        /// <summary>
        /// 分配级别
        /// </summary>
        [ObjectModel.LabelAttribute("级别")]
        public static readonly Property<AssignLevel> AssignLevelProperty = P<OrderAreaAssignRule>.Register(e => e.AssignLevel);
        /// <summary>
        /// 分配级别
        /// </summary>
        public AssignLevel AssignLevel
        {
            // Part of the combination the duplicate rule checks, together with customer, factory,
            // product model and delivery area.
            get { return GetProperty(AssignLevelProperty); }
            set { this.SetProperty(AssignLevelProperty, value); }
        }

        /// <summary>
        /// 产品机型外键(空表示任何产品机型)
        /// </summary>
        public static readonly IRefIdProperty ProductModelIdProperty = P<OrderAreaAssignRule>.RegisterRefId<double>(e => e.ProductModelId);
        /// <summary>
        /// 产品机型外键(空表示任何产品机型)
        /// </summary>
        public double? ProductModelId
        {
            // Null means any product model, so the list query returns null rows alongside the
            // rules for a requested model.
            get { return (double?)GetRefNullableId(ProductModelIdProperty); }
            set { this.SetRefNullableId(ProductModelIdProperty, value); }
        }

        /// <summary>
        /// 产品机型(空表示任何产品机型)
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.ProductModel> ProductModelProperty = P<OrderAreaAssignRule>.RegisterRef(e => e.ProductModel, ProductModelIdProperty);
        /// <summary>
        /// 产品机型(空表示任何产品机型)
        /// </summary>
        public CYVIVO.Items.ProductModel ProductModel
        {
            get { return this.GetRefEntity(ProductModelProperty); }
            set { this.SetRefEntity(ProductModelProperty, value); }
        }
        
        /// <summary>
        /// 客户名字
        /// </summary>
        [LabelAttribute("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<OrderAreaAssignRule>.RegisterView(e => e.CustomerName, p => p.Customer.Name);

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            // There is no setter because the value comes from the registered view over
            // Customer.Name.
            get { return GetProperty(CustomerNameProperty); }
        }
    }

    /// <summary>
    /// Entity metadata: table mapping, column length and phantom support.
    /// </summary>
    internal class OrderAreaAssignRuleConfig : EntityConfig<OrderAreaAssignRule>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property of the entity to a column of this table.
            Meta.MapTable("APS_ORDERAREA_ASSIGN_RULE")
                .MapAllProperties();

            // A column length of 2000 exceeds the 1000 declared by MaxLength, so the validation
            // limit is reached before the column limit.
            Meta.Property(OrderAreaAssignRule.DeliverAreaProperty).ColumnMeta.HasLength(2000); //修改长度从1000+1000
            Meta.EnablePhantoms();
        }
    }
}
