/*
 * Defines the other-outbound shipping order header as a root entity that owns two lists, its
 * detail lines and its assignment records. OtherOutSOConfig maps every property onto the
 * SHIPPING_ORDER table, sets column lengths for the text fields, and keeps HasDetail and
 * TransactionName out of the column mapping.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// OtherOutSO
    /// 其他出库订单表头
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("No")]
    [Label("其他出库")]
    [MetaModel.ConditionQueryType(typeof(ShippingOrderCriteria))]
    public partial class OtherOutSO : ShippingOrderBase
    {        
        /// <summary>
        /// 明细
        /// </summary>
        [Label("明细")]
        public static readonly ListProperty<EntityList<OtherOutSODetail>> ShippingOrderDetailListProperty = P<OtherOutSO>.RegisterList(e => e.ShippingOrderDetailList);
        /// <summary>
        /// The property has no setter and is obtained through GetLazyList with the registered list
        /// property, so callers work through the returned list instead of replacing it.
        /// </summary>
        public EntityList<OtherOutSODetail> ShippingOrderDetailList
        {
            get { return GetLazyList(ShippingOrderDetailListProperty); }
        }
		
		/// <summary>
        /// 订单分配
        /// </summary>
        [Label("订单分配")]
        public static readonly ListProperty<EntityList<OtherOutSOAssign>> ShippingOrderAssignListProperty = P<OtherOutSO>.RegisterList(e => e.ShippingOrderAssignList);
        /// <summary>
        /// Built the same way as the detail list, but it holds OtherOutSOAssign records.
        /// </summary>
        public EntityList<OtherOutSOAssign> ShippingOrderAssignList
        {
            get { return GetLazyList(ShippingOrderAssignListProperty); }
        }
        
    }

    /// <summary>
    /// OtherOutSOConfig
    /// </summary>
    internal class OtherOutSOConfig : EntityConfig<OtherOutSO>
    {
        protected override void ConfigMeta()
        {
            // OutWorkFeedSO in this namespace also maps to SHIPPING_ORDER, so both header types
            // share one table. MapAllProperties runs before the per-property calls below.
            Meta.MapTable("SHIPPING_ORDER").MapAllProperties();

            Meta.Property(OtherOutSO.AddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(OtherOutSO.AddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(OtherOutSO.CancelReasonProperty).ColumnMeta.HasLength(4000);
            Meta.Property(OtherOutSO.TransportCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(OtherOutSO.RemarkProperty).ColumnMeta.HasLength(4000);

            // HasDetail and TransactionName get no column, so their values are not stored in
            // SHIPPING_ORDER.
            Meta.Property(OtherOutSO.HasDetailProperty).DontMapColumn();
            Meta.Property(OtherOutSO.TransactionNameProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }

}
