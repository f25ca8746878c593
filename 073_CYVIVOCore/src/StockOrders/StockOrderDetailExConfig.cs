/*
 * Maps StockOrderDetailEx to table STOCK_ORDER_DTL with every property as a column and enables
 * phantoms. Unlike the packing label configs, it makes no DisableDataSync call.
 */
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac;

namespace CYVIVO.Core.StockOrders
{
    internal class StockOrderDetailExConfig : EntityConfig<StockOrderDetailEx>
    {
        protected override void ConfigMeta()
        {
            #region table & columns
            Meta.MapTable("STOCK_ORDER_DTL").MapAllProperties();
            #endregion

            #region others
            Meta.EnablePhantoms();
            #endregion
        }
    }
}
