/*
 * Holds the filter values for looking up combination replace rules: plant code and name, customer
 * code and name, product code and name, and an optional state. The CombinationReplace entity names
 * this type in its ConditionQueryType attribute, which ties the rule list to these filters. Each
 * value is a registered framework property with a label, so it carries the same kind of metadata
 * as the entity fields. State is nullable here while the entity's State is not, so a criteria
 * object can hold no state at all. Loading goes through Fetch, which passes the whole object to
 * the service instead of building the query itself.
 */
using CYVIVO.APS.Kitting.CombinationReplaces.Services;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using System;

namespace CYVIVO.APS.Kitting.CombinationReplaces 
{
    /// <summary>
    /// 组合替代规则条件类
    /// </summary>
    [Serializable]
    [QueryEntity]
	[Label("组合替代规则查询条件")]
    public  class CombinationReplaceCriteria : Criteria
    {
        #region 属性

        /// <summary>
        /// 工厂编码
        /// </summary>
        [Label("工厂编码")]
        public static readonly Property<string> PlantCodeProperty = P<CombinationReplaceCriteria>.Register(e => e.PlantCode);
        /// <summary>
        /// 工厂编码
        /// </summary>
        public string PlantCode { get { return GetProperty(PlantCodeProperty); } set { SetProperty(PlantCodeProperty, value); } }

        /// <summary>
        /// 工厂名称
        /// </summary>
        [Label("工厂名称")]
        public static readonly Property<string> PlantNameProperty = P<CombinationReplaceCriteria>.Register(e => e.PlantName);
        /// <summary>
        /// 工厂名称
        /// </summary>
        public string PlantName { get { return GetProperty(PlantNameProperty); } set { SetProperty(PlantNameProperty, value); } }

        /// <summary>
        /// 客户编码
        /// </summary>
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<CombinationReplaceCriteria>.Register(e => e.CustomerCode);
        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustomerCode { get { return GetProperty(CustomerCodeProperty); } set { SetProperty(CustomerCodeProperty, value); } }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<CombinationReplaceCriteria>.Register(e => e.CustomerName);
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get { return GetProperty(CustomerNameProperty); } set { SetProperty(CustomerNameProperty, value); } }

        /// <summary>
        /// 成品编码
        /// </summary>
        [Label("成品编码")]
        public static readonly Property<string> ProductCodeProperty = P<CombinationReplaceCriteria>.Register(e => e.ProductCode);
        /// <summary>
        /// 成品编码
        /// </summary>
        public string ProductCode { get { return GetProperty(ProductCodeProperty); } set { SetProperty(ProductCodeProperty, value); } }

        /// <summary>
        /// 成品名称
        /// </summary>
        [Label("成品名称")]
        public static readonly Property<string> ProductNameProperty = P<CombinationReplaceCriteria>.Register(e => e.ProductName);
        /// <summary>
        /// 成品名称
        /// </summary>
        public string ProductName { get { return GetProperty(ProductNameProperty); } set { SetProperty(ProductNameProperty, value); } }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State?> StateProperty = P<CombinationReplaceCriteria>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public State? State { get { return GetProperty(StateProperty); } set { SetProperty(StateProperty, value); } }
        #endregion

        #region 方法

        /// <summary>
        /// Overrides the base Criteria fetch so that the result list comes from
        /// CombinationReplaceService.Query, with this criteria object as the entire filter. The
        /// service is resolved from AppRuntime.Service on every call rather than kept in a field.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Fetch does nothing else with the properties, so a filter field added to this class
            // takes effect only if Query reads it.
            return AppRuntime.Service.Resolve<CombinationReplaceService>().Query(this);
        }

        #endregion
    }
}
