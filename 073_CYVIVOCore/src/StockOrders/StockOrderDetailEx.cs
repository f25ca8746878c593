/*
 * Defines a root entity whose only member is an ErpKey string. StockOrderDetailExConfig maps it to
 * table STOCK_ORDER_DTL, and StockOrderSnEx references it.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.Core.StockOrders
{
    [Serializable]
    [RootEntity]
    public class StockOrderDetailEx : DataEntity
    {
        [Label("ErpKey")]
        public static readonly Property<string> ErpKeyProperty = P<StockOrderDetailEx>.Register(e => e.ErpKey);
        public string ErpKey
        {
            get { return GetProperty(ErpKeyProperty); }
            set { SetProperty(ErpKeyProperty, value); }
        }
    }
}
