/*
 * Defines a domestic shipment root entity and the configuration that maps it to a table and
 * validates it. Every field lives in a framework-managed property instead of a backing field, and
 * each public property reads and writes through the static property object registered for it. The
 * customer is held twice: as a numeric reference id and as a reference entity bound to that id. A
 * read-only view property projects the customer's name through that reference, and the detail rows
 * come from a lazily provided list. The config class adds a duplicate check that applies only to
 * added entities and maps every registered property to the SHIPPING_IN_CN table.
 */
using System;
namespace CYVIVO.ShipPlan.ShippingInCns
{
    using System.Linq.Expressions;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Domain;
 using CYVIVO.MetaModel;
 using CYVIVO.ObjectModel; 
 
    /// <summary>
    /// 国内发货
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ShippingInCnCriteria))]
    [Label(@"国内发货")]
    public class ShippingInCn : DataEntity
    {
        #region 属性定义
        /// <summary>
        /// 客户执行器
        /// </summary>
        [Label(@"客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<ShippingInCn>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Default);

        /// <summary>
        /// 客户执行器
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.CSM.Customers.Customer> CustomerProperty = P<ShippingInCn>.RegisterRef<CYVIVO.CSM.Customers.Customer>(e => e.Customer, CustomerIdProperty);

        /// <summary>
        /// 需求时间
        /// </summary>
        [Label(@"需求时间")]
        public static readonly Property<DateTime> RequireDateProperty = P<ShippingInCn>.Register<DateTime>(e => e.RequireDate);

        /// <summary>
        /// 地址
        /// </summary>
        [MaxLength(500)]
        [Label(@"地址")]
        public static readonly Property<string> AddressProperty = P<ShippingInCn>.Register<string>(e => e.Address);

        /// <summary>
        /// 装箱完成
        /// </summary>
        [Label(@"装箱完成")]
        public static readonly Property<ShippingNoticePlans.CompleteState> CompleteStateProperty = P<ShippingInCn>.Register<ShippingNoticePlans.CompleteState>(e => e.CompleteState);

        /// <summary>
        /// 是否齐套
        /// </summary>
        [Label(@"是否齐套")]
        public static readonly Property<ShippingNoticePlans.CompleteState> IsKittingProperty = P<ShippingInCn>.Register<ShippingNoticePlans.CompleteState>(e => e.IsKitting);

        /// <summary>
        /// 发货状态
        /// </summary>
        [Label(@"发货状态")]
        public static readonly Property<ShippingNoticePlans.ShippingState> ShippingStateProperty = P<ShippingInCn>.Register<ShippingNoticePlans.ShippingState>(e => e.ShippingState);

        /// <summary>
        /// 国内发货明细列表
        /// </summary>
        public static readonly ListProperty<EntityList<ShippingInCnDetail>> ShippingInCnDetailListProperty = P<ShippingInCn>.RegisterList<EntityList<ShippingInCnDetail>>(e => e.ShippingInCnDetailList);
        #endregion

        #region 属性
        /// <summary>
        /// 客户执行器标识
        /// </summary>
        public double CustomerId
        { 
            get
            {
                // The id is registered as double, so the value from GetRefId is unboxed with a
                // double cast.
                return (double)this.GetRefId(CustomerIdProperty);
            }
            set
            {
                // Writes the id of the same reference that CustomerProperty is registered against.
                this.SetRefId(CustomerIdProperty, value);
            }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public CYVIVO.CSM.Customers.Customer Customer
        { 
            get
            {
                // Returns the customer for the reference registered with CustomerIdProperty; how
                // and when it is loaded is left to GetRefEntity.
                return this.GetRefEntity<CYVIVO.CSM.Customers.Customer>(CustomerProperty);
            }
            set
            {
                // CustomerProperty is bound to CustomerIdProperty, so setting the entity and
                // setting the id act on one reference.
                this.SetRefEntity(CustomerProperty, value);
            }
        }

        /// <summary>
        /// 需求时间
        /// </summary>
        public System.DateTime RequireDate
        { 
            get
            {
                return this.GetProperty(RequireDateProperty);
            }
            set
            {
                this.SetProperty(RequireDateProperty, value);
            }
        }

        /// <summary>
        /// 地址
        /// </summary>
        public string Address
        { 
            get
            {
                // The property carries a MaxLength attribute of 500; this getter does no trimming
                // or checking of its own.
                return this.GetProperty(AddressProperty);
            }
            set
            {
                this.SetProperty(AddressProperty, value);
            }
        }

        /// <summary>
        /// 装箱完成
        /// </summary>
        public ShippingNoticePlans.CompleteState CompleteState
        { 
            get
            {
                return this.GetProperty(CompleteStateProperty);
            }
            set
            {
                this.SetProperty(CompleteStateProperty, value);
            }
        }

        /// <summary>
        /// 是否齐套
        /// </summary>
        public ShippingNoticePlans.CompleteState IsKitting
        { 
            get
            {
                // IsKitting reuses the CompleteState enum from ShippingNoticePlans, so it takes
                // the same values as CompleteState rather than a boolean.
                return this.GetProperty(IsKittingProperty);
            }
            set
            {
                this.SetProperty(IsKittingProperty, value);
            }
        }

        /// <summary>
        /// 发货状态
        /// </summary>
        public ShippingNoticePlans.ShippingState ShippingState
        { 
            get
            {
                // The value is returned as stored; neither this getter nor the setter enforces any
                // order of shipping states.
                return this.GetProperty(ShippingStateProperty);
            }
            set
            {
                this.SetProperty(ShippingStateProperty, value);
            }
        }

        /// <summary>
        /// 国内发货明细列表
        /// </summary>
        public CYVIVO.Domain.EntityList<ShippingInCnDetail> ShippingInCnDetailList
        {
            get 
            {
                // There is no setter; callers add or remove details on the list returned by
                // GetLazyList for ShippingInCnDetailListProperty.
                return this.GetLazyList(ShippingInCnDetailListProperty);
            }
        }
        #endregion

        #region 视图属性
        /// <summary>
        /// 客户名称
        /// </summary>
        [Label(@"客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<ShippingInCn>.RegisterView<string>(e => e.CustomerName, p => p.Customer.Name);
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        { 
            get
            {
                // Read-only view value registered on the path Customer.Name, so it follows the
                // referenced customer's name and cannot be assigned here.
                return this.GetProperty(CustomerNameProperty);
            }
        }
        #endregion
    }
}
namespace CYVIVO.ShipPlan.ShippingInCns
{
    using System;
    using System.Linq.Expressions;
    using System.Reflection;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Common;
    using CYVIVO.MetaModel;

    /// <summary>
    /// Entity configuration for ShippingInCn, declaring its validation rules and its table mapping.
    /// </summary>
    internal class ShippingInCnConfig : EntityConfig<ShippingInCn>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Keeps any rules declared by the base configuration before this entity's own rule is
            // added.
            base.AddValidations(rules);
            // Rejects a new entity when customer id, address and required date together match an
            // existing record; only the combination must be unique. For example, a second add for
            // customer 5 with the same address and date is rejected, but the same customer and
            // date with a different address passes. Because the scope is Add, edits to existing
            // records are not checked by this rule.
            rules.AddRule(new NotDuplicateRule()
            { Properties ={ShippingInCn.CustomerIdProperty,ShippingInCn.AddressProperty,ShippingInCn.RequireDateProperty},MessageBuilder = o => "相同客户已存在相同时间的数据".L10N()},
                new RuleMeta()
                { Scope =EntityStatusScopes.Add});
        
        }
        protected override void ConfigMeta()
        {
            // Maps the entity to table SHIPPING_IN_CN and every registered property to a column.
            Meta.MapTable("SHIPPING_IN_CN").MapAllProperties();
            // Runs after MapAllProperties and sets the address column length in the mapping to
            // 1000.
            Meta.Property(ShippingInCn.AddressProperty).ColumnMeta.HasLength(1000);
            // Turns on the framework's phantom handling for this entity.
            Meta.EnablePhantoms();
        }
    }
}
