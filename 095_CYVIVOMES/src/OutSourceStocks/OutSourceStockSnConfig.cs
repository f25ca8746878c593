/*
 * Configures OutSourceStockSn metadata: it binds the entity to table OS_STOCK_SN, maps its
 * properties in one call, then enables phantoms.
 */
using System.Linq.Expressions;
using System.Reflection.Emit;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using Entity=CYVIVO.MES.OutSourceStocks.OutSourceStockSn;

namespace CYVIVO.MES.OutSourceStocks
{
    internal class OutSourceStockSnConfig : EntityConfig<OutSourceStockSn>
    {
        protected override void ConfigMeta()
        {
{
    var tableMeta = Meta.MapTable("OS_STOCK_SN");
            tableMeta.MapAllProperties();
}
        Meta.EnablePhantoms();
        }
    }
}
