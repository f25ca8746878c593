/*
 * Defines the transfer-out shipping order entity and how it is stored. AllocateSO takes the shared
 * shipping-order fields from ShippingOrderBase and adds two child lists, detail rows and
 * assignment rows, both loaded lazily when first read. AllocateSOConfig maps the entity onto the
 * SHIPPING_ORDER table, widens several text columns and keeps two base properties out of the
 * table.
 */
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;
using CYVIVO.Resources;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>调拨出库</summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(No))]
    [ConditionQueryType(typeof(AllocateSOCriteria))]
    [Label("调拨出库")]
    public class AllocateSO : ShippingOrderBase
    {
        /// <summary>
        /// Registering the list ties AllocateSODetail rows to this order; GetLazyList fetches them
        /// only when the getter is first used.
        /// </summary>
        [Label("明细")]
        public static readonly ListProperty<EntityList<AllocateSODetail>> ShippingOrderDetailListProperty = P<AllocateSO>.RegisterList(e => e.ShippingOrderDetailList);
        ///<summary>明细</summary>
        public EntityList<AllocateSODetail> ShippingOrderDetailList
        {
            get { return GetLazyList(ShippingOrderDetailListProperty); }
        }

        /// <summary>
        /// Holds the AllocateSOAssign rows, which point back here through their parent reference
        /// ShippingOrderId.
        /// </summary>
        [Label("订单分配")]
        ///<summary>订单分配</summary>
        public static readonly ListProperty<EntityList<AllocateSOAssign>> ShippingOrderAssignListProperty = P<AllocateSO>.RegisterList(e => e.ShippingOrderAssignList);
        public EntityList<AllocateSOAssign> ShippingOrderAssignList
        {
            get { return GetLazyList(ShippingOrderAssignListProperty); }
        }
    }

    internal class AllocateSOConfig : EntityConfig<AllocateSO>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIPPING_ORDER")
                .MapAllProperties();
            Meta.Property(ShippingOrderBase.AddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ShippingOrderBase.AddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ShippingOrderBase.CancelReasonProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ShippingOrderBase.TransportCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(ShippingOrderBase.RemarkProperty).ColumnMeta.HasLength(4000);
            // HasDetail and TransactionName have no column, so their values are neither read from
            // nor written to SHIPPING_ORDER.
            Meta.Property(ShippingOrderBase.HasDetailProperty).DontMapColumn();
            Meta.Property(ShippingOrderBase.TransactionNameProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}
