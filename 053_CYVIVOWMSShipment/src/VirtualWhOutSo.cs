/*
 * Declares the virtual-warehouse shipping order as a root entity built on ShippingOrderBase, with
 * two child lists: detail lines and order assignments. The config class maps every property to the
 * SHIPPING_ORDER table, widens several inherited text columns and keeps two inherited properties
 * out of the table.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.Inventory;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 虚仓出库: 虚仓发运单
    /// </summary>	
    [RootEntity]
    [DisplayMember(nameof(No))]
    [ConditionQueryType(typeof (VirtualWhOutSoCriteria))]
    [Label("虚仓出库")]
    [Serializable]
    public class VirtualWhOutSo : ShippingOrderBase
    {

        // 明细
        [Label("明细")]
        public static readonly ListProperty<EntityList<VirtualWhOutSoDetail>> ShippingOrderDetailListProperty = P<VirtualWhOutSo>.RegisterList(e => e.ShippingOrderDetailList);
        /// <summary>
        /// Detail lines of the order, typed as VirtualWhOutSoDetail; it has no setter and is always
        /// read through ShippingOrderDetailListProperty.
        /// </summary>
        public EntityList<VirtualWhOutSoDetail> ShippingOrderDetailList
        {
            get { return GetLazyList(ShippingOrderDetailListProperty); }
        }
        // 订单分配
        [Label("订单分配")]
        public static readonly ListProperty<EntityList<VirtualWhOutSoAssign>> ShippingOrderAssignListProperty = P<VirtualWhOutSo>.RegisterList(e => e.ShippingOrderAssignList);
        /// <summary>
        /// Assignment rows of the order; each VirtualWhOutSoAssign links back here through its
        /// ShippingOrderId, which is registered as a Parent reference.
        /// </summary>
        public EntityList<VirtualWhOutSoAssign> ShippingOrderAssignList
        {
            get { return GetLazyList(ShippingOrderAssignListProperty); }
        }

    }
    #region Config 类
    internal class VirtualWhOutSoConfig : EntityConfig<VirtualWhOutSo>
    {
        protected override void ConfigMeta()
        {

            Meta.MapTable("SHIPPING_ORDER")
                .MapAllProperties();
            // Address, CancelReason and Remark get 4000-length columns and TransportCompany gets
            // 480; properties not named here keep the length MapAllProperties gave them.
            Meta.Property(ShippingOrderBase.AddressProperty).ColumnMeta.HasLength(4000);

            Meta.Property(ShippingOrderBase.CancelReasonProperty).ColumnMeta.HasLength(4000);

            Meta.Property(ShippingOrderBase.TransportCompanyProperty).ColumnMeta.HasLength(480);

            Meta.Property(ShippingOrderBase.RemarkProperty).ColumnMeta.HasLength(4000);

            // HasDetail and TransactionName come from ShippingOrderBase but have no column, so
            // DontMapColumn takes them back out of the mapping that MapAllProperties set up above.
            Meta.Property(ShippingOrderBase.HasDetailProperty).DontMapColumn();

            Meta.Property(ShippingOrderBase.TransactionNameProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
    #endregion Config 类


}
