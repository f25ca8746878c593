/*
 * Defines the outsourced work-order material issue header, built the same way as OtherOutSO. It is
 * a root shipping order with lists of OutWorkFeedSODetail lines and OutWorkFeedSOAssign records.
 * Its config maps it onto the same SHIPPING_ORDER table as OtherOutSO, with the same column
 * lengths and the same unmapped properties. The visible differences are the element types of the
 * two lists and the condition query type, which is OutWorkFeedSOCriteria instead of
 * ShippingOrderCriteria.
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
    /// OutWorkFeedSO
    /// 外协工单发料表头
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("No")]
    [Label("外协工单发料")]
    [MetaModel.ConditionQueryType(typeof(OutWorkFeedSOCriteria))]
    public partial class OutWorkFeedSO : ShippingOrderBase
    {        
        /// <summary>
        /// 明细
        /// </summary>
        [Label("明细")]
        public static readonly ListProperty<EntityList<OutWorkFeedSODetail>> ShippingOrderDetailListProperty = P<OutWorkFeedSO>.RegisterList(e => e.ShippingOrderDetailList);
        /// <summary>
        /// The property has no setter and is obtained through GetLazyList, so detail lines are
        /// added or edited through the returned list.
        /// </summary>
        public EntityList<OutWorkFeedSODetail> ShippingOrderDetailList
        {
            get { return GetLazyList(ShippingOrderDetailListProperty); }
        }
		
		/// <summary>
        /// 订单分配
        /// </summary>
        [Label("订单分配")]
        public static readonly ListProperty<EntityList<OutWorkFeedSOAssign>> ShippingOrderAssignListProperty = P<OutWorkFeedSO>.RegisterList(e => e.ShippingOrderAssignList);
        /// <summary>
        /// Assignment records are reached the same way, through GetLazyList on the registered list
        /// property.
        /// </summary>
        public EntityList<OutWorkFeedSOAssign> ShippingOrderAssignList
        {
            get { return GetLazyList(ShippingOrderAssignListProperty); }
        }
        
    }

    /// <summary>
    /// OutWorkFeedSOConfig
    /// </summary>
    internal class OutWorkFeedSOConfig : EntityConfig<OutWorkFeedSO>
    {
        protected override void ConfigMeta()
        {
            // This is the same SHIPPING_ORDER table that OtherOutSOConfig maps, so rows of both
            // header types share its columns.
            Meta.MapTable("SHIPPING_ORDER").MapAllProperties();

            Meta.Property(OutWorkFeedSO.AddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(OutWorkFeedSO.AddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(OutWorkFeedSO.CancelReasonProperty).ColumnMeta.HasLength(4000);
            Meta.Property(OutWorkFeedSO.TransportCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(OutWorkFeedSO.RemarkProperty).ColumnMeta.HasLength(4000);

            Meta.Property(OutWorkFeedSO.HasDetailProperty).DontMapColumn();
            Meta.Property(OutWorkFeedSO.TransactionNameProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }

}
