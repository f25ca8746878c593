/*
 * Defines the supplier-return shipping order as a root entity built on ShippingOrderBase, adding
 * two collections: its detail lines and its assignment records. Each collection is registered once
 * as a static list property, and the instance getter passes that descriptor to GetLazyList to get
 * the list. The ConditionQueryType attribute ties queries to SupplierReturnSOCriteria, and
 * SupplierReturnSOConfig supplies the table mapping.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 发运单（供应商退货）
	/// </summary>
	[Serializable]
	[RootEntity]
	[ConditionQueryType(typeof(SupplierReturnSOCriteria))]
	[DisplayMember("No")]
	[Label("供应商退货")]
	public partial class SupplierReturnSO : ShippingOrderBase
	{
        #region 明细
        /// <summary>
        /// 明细
        /// </summary>
        [Label("明细")]
		public static readonly ListProperty<EntityList<SupplierReturnSODetail>> ShippingOrderDetailListProperty = P<SupplierReturnSO>.RegisterList<EntityList<SupplierReturnSODetail>>(e => e.ShippingOrderDetailList);
		/// <summary>
		/// 明细
		/// </summary>
		public EntityList<SupplierReturnSODetail> ShippingOrderDetailList
		{
			get { return GetLazyList<EntityList<SupplierReturnSODetail>>(ShippingOrderDetailListProperty); }
		}
        #endregion
        #region 订单分配
        /// <summary>
        /// 订单分配
        /// </summary>
        [Label("订单分配")]
		public static readonly ListProperty<EntityList<SupplierReturnSOAssign>> ShippingOrderAssignListProperty = P<SupplierReturnSO>.RegisterList<EntityList<SupplierReturnSOAssign>>(e => e.ShippingOrderAssignList);
		/// <summary>
		/// 订单分配
		/// </summary>
		public EntityList<SupplierReturnSOAssign> ShippingOrderAssignList
		{
			// Assignment rows link both to this order and to one of its detail lines.
			get { return GetLazyList<EntityList<SupplierReturnSOAssign>>(ShippingOrderAssignListProperty); }
		}
        #endregion

    }

}
