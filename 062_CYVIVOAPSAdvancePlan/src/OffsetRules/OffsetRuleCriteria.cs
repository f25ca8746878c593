/*
 * Holds the search fields of the offset rule list: a nullable factory id, a nullable customer id,
 * their reference entities, and an area text. OffsetRule's ConditionQueryType attribute names this
 * type. Fetch resolves OffsetRuleController and passes the whole criteria object to
 * GetOffsetRuleList. That method turns each field that is set into a filter and pages the result
 * with the criteria's PagingInfo.
 */
using System;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;

namespace CYVIVO.APS.AdvancePlan.OffsetRules
{
    [QueryEntity]
    [Label(@"补偿规则查询")]
    [Serializable]
    public class OffsetRuleCriteria : Criteria
    {
        /// <summary>
        /// 工厂ID
        /// </summary>
        [Label("工厂Id")]
        public static readonly IRefIdProperty FactoryIdProperty = P<OffsetRuleCriteria>.RegisterRefId<double>(e => e.FactoryId);

		/// <summary>
		/// Null leaves the factory unfiltered; a value restricts results to that factory.
		/// </summary>
		public double? FactoryId
		{
			get
			{
				return (double?)GetRefNullableId(FactoryIdProperty);
			}
			set
			{
				SetRefNullableId(FactoryIdProperty, value);
			}
		}

        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<OffsetRuleCriteria>.RegisterRef(e => e.Factory, FactoryIdProperty);
        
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
        /// 客户ID
        /// </summary>
        public static readonly IRefIdProperty CustomerIdProperty = P<OffsetRuleCriteria>.RegisterRefId<double>(e => e.CustomerId);

		/// <summary>
		/// When set, results include the rules for this customer as well as every rule with no
		/// customer.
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

        public static readonly RefEntityProperty<Customer> CustomerProperty = P<OffsetRuleCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);
        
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

        [Label("属地")]
        public static readonly Property<string> AreaProperty = P<OffsetRuleCriteria>.Register(e => e.Area);
        
        /// <summary>
        /// Matched with Contains, so "North" also finds "North East"; null or empty skips the area
        /// filter.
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
        /// Runs the query through the controller resolved from the service container, passing this
        /// criteria object with its paging info.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<OffsetRuleController>().GetOffsetRuleList(this);
        }
    }
}
