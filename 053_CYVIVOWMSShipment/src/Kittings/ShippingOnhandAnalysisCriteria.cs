/*
 * Holds the query criteria for ShippingOnhandAnalysis lists, carrying a single No filter. Fetch
 * resolves KittingController and passes this object to GetShippingOnhandAnalyses, so that method
 * decides how No filters the result. ShippingOnhandAnalysis names this type in its
 * ConditionQueryType attribute.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment.Kittings
{
    [Serializable]
    [QueryEntity]
    [Label("计划查询")]
    public class ShippingOnhandAnalysisCriteria : Criteria
    {
        /// <summary>
        /// 分析号
        /// </summary>
        [Label("分析号")]
        public static readonly Property<string> NoProperty = P<ShippingOnhandAnalysisCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        protected override EntityList Fetch()
        {
            return Resolve<KittingController>().GetShippingOnhandAnalyses(this);
        }
    }
}
