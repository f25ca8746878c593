/*
 * Registers persistence metadata for LawnWOProdNote: all its properties map to table
 * LAWN_PROD_NOTE and phantoms are enabled.
 */
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.LawnWorkOrders
{
    class LawnWOProdNodeConfig : EntityConfig<LawnWOProdNote>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("LAWN_PROD_NOTE").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
