/*
 * Configures ProductionTrace metadata: maps all its properties to table MES_PRO_TRACE, then turns
 * on the EnablePhantoms and EnableInvOrg options.
 */
using CYVIVO.Commom.Entities;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Util;


namespace CYVIVO.MES.WorkOrders
{
    internal class ProductionTraceEntityConfig : EntityConfig<ProductionTrace>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_PRO_TRACE").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.EnableInvOrg();
        }        
    }
}
