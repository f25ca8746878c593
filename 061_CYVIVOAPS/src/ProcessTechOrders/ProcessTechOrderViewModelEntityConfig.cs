/*
 * Maps ProcessTechOrderViewModel onto a view whose rows come from the query built by
 * APSFactoryQueries.Query. It maps every registered property and flags the entity as not a tree.
 */
using CYVIVO;
using CYVIVO.MetaModel;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;

namespace CYVIVO.APS.ProcessTechOrders
{
    /// <summary>
    /// ProcessTechOrderEntityConfig 制程工艺单
    /// </summary>
    internal class ProcessTechOrderViewModelEntityConfig : EntityConfig<ProcessTechOrderViewModel>
    {
        protected override void ConfigMeta()
        {
            Meta.MapView(() =>
            {
                var query = CYVIVO.APS.APSFactoryQueries.Query(@"");
                return query;
            }).MapAllProperties();
            Meta.IsTreeEntity = false;
        }
    }

}
