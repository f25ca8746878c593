/*
 * Defines the stored offset rule: a factory, an optional customer and a free-text area, together
 * with a day count and a remark. Each property is a registered managed property, and its accessors
 * delegate to GetProperty/SetProperty or to the reference-id helpers. The customer and factory
 * references each pair a reference entity property with the id property it is registered against.
 * CustomerName is a read-only view property taken from Customer.Name, and it is filled when a
 * query eager-loads view properties. The constructor sets OffsetDays to 1, the lowest value
 * OffsetRuleRule accepts.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using System;

namespace CYVIVO.APS.AdvancePlan.OffsetRules
{
    [RootEntity]
    [Label("补偿规则")]
    [ConditionQueryType(typeof(OffsetRuleCriteria))]
    [Serializable]
    public class OffsetRule : DataEntity
    {
        /// <summary>
        /// A new rule starts with one offset day, so it passes OffsetRuleRule without further
        /// edits.
        /// </summary>
        public OffsetRule()
        {
            OffsetDays = 1;
        }

        /// <summary>
        /// 属地
        /// </summary>
        [Label("属地")]
        public static readonly Property<string> AreaProperty = P<OffsetRule>.Register(e => e.Area);
        
        /// <summary>
        /// OffsetRuleNotDuplicate compares the area exactly, while criteria searches match it as a
        /// substring.
        /// </summary>
        public string Area
        {
            get
            {
                return GetProperty(AreaProperty);
            }
            set
            {
                this.SetProperty(AreaProperty, value);
            }
        }

        /// <summary>
        /// 补偿天数
        /// </summary>
        [Label("补偿天数")]
        [Required]
        public static readonly Property<int> OffsetDaysProperty = P<OffsetRule>.Register(e => e.OffsetDays);
        
        /// <summary>
        /// This value is required, and OffsetRuleRule rejects anything below 1.
        /// </summary>
        public int OffsetDays
        {
            get
            {
                return GetProperty(OffsetDaysProperty);
            }
            set
            {
                this.SetProperty(OffsetDaysProperty, value);
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(400)]
        public static readonly Property<string> RemarkProperty = P<OffsetRule>.Register(e => e.Remark);
        
        /// <summary>
        /// Validation caps the remark at 400 characters, while OffsetRuleConfig sets the mapped
        /// column length to 800.
        /// </summary>
        public string Remark
        {
            get
            {
                return GetProperty(RemarkProperty);
            }
            set
            {
                this.SetProperty(RemarkProperty, value);
            }
        }

        /// <summary>
        /// 客户ID
        /// </summary>
        public static readonly IRefIdProperty CustomerIdProperty = P<OffsetRule>.RegisterRefId<double>(e => e.CustomerId);

		/// <summary>
		/// A null customer id means the rule names no customer, and criteria searches for any
		/// customer also return these rules.
		/// </summary>
		public double? CustomerId
		{
			get
			{
				return (double?)GetRefNullableId(CustomerIdProperty);
			}
			set
			{
				SetRefNullableId(CustomerIdProperty, value);
			}
		}

        /// <summary>
        /// Registered against CustomerIdProperty, so the loaded customer is the one that CustomerId
        /// identifies.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<OffsetRule>.RegisterRef(e => e.Customer, CustomerIdProperty);
        
        public Customer Customer
        {
            get
            {
                return GetRefEntity(CustomerProperty);
            }
            set
            {
                SetRefEntity(CustomerProperty, value);
            }
        }

        /// <summary>
        /// 工厂ID
        /// </summary>
        public static readonly IRefIdProperty FactoryIdProperty = P<OffsetRule>.RegisterRefId<double>(e => e.FactoryId);

		/// <summary>
		/// The factory id is not nullable, unlike the customer id, so every rule carries a factory.
		/// </summary>
		public double FactoryId
		{
			get
			{
				return (double)GetRefId(FactoryIdProperty);
			}
			set
			{
				SetRefId(FactoryIdProperty, value);
			}
		}

        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<OffsetRule>.RegisterRef(e => e.Factory, FactoryIdProperty);
        
        public Enterprise Factory
        {
            get
            {
                return GetRefEntity(FactoryProperty);
            }
            set
            {
                SetRefEntity(FactoryProperty, value);
            }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<OffsetRule>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        
        /// <summary>
        /// There is no setter, because the value comes from Customer.Name and is filled when a
        /// query requests view properties, as GetOffsetRuleList(criteria) does.
        /// </summary>
        public string CustomerName
        {
            get
            {
                return GetProperty(CustomerNameProperty);
            }
        }
        
    }
}
