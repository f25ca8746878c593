/*
 * Defines a stock order serial row whose only member is a required reference to
 * StockOrderDetailEx. It is mapped to table STOCK_ORDER_SN with phantoms enabled.
 */
using System;
using CYVIVO.Api;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Utils;




namespace CYVIVO.Core.StockOrders
{
    [Serializable]
    [RootEntity]
    public class StockOrderSnEx : DataEntity
    {
        #region refs

        /// <summary>
        /// Non-nullable, so every row must name a detail; the getter casts the stored id to double.
        /// </summary>
        public double StockOrderDetailId
        {
            get => (double)GetRefId(StockOrderDetailIdProperty);
            set => SetRefId(StockOrderDetailIdProperty, value);
        }

        /// <summary>
        /// This id field must stay above StockOrderDetailProperty. Static initializers run in
        /// textual order, so moving it below would pass null into the reference registration.
        /// </summary>
        public static readonly IRefIdProperty StockOrderDetailIdProperty = P<StockOrderSnEx>.RegisterRefId(e => e.StockOrderDetailId);
        public StockOrderDetailEx StockOrderDetail
        {
            get => GetRefEntity(StockOrderDetailProperty);
            set => SetRefEntity(StockOrderDetailProperty, value);
        }

        public static readonly RefEntityProperty<StockOrderDetailEx> StockOrderDetailProperty = P<StockOrderSnEx>.RegisterRef(e => e.StockOrderDetail, StockOrderDetailIdProperty);

        #endregion

    }

    internal class StockOrderSnExConfig : EntityConfig<StockOrderSnEx>
    {
        protected override void ConfigMeta()
        {
            #region table & columns
            Meta.MapTable("STOCK_ORDER_SN").MapAllProperties();
            #endregion

            #region others
            Meta.EnablePhantoms();
            #endregion
        }
    }
}
