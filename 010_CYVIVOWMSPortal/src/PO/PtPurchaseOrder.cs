/*
 * Portal-side purchase order that narrows the inherited detail list to PtPurchaseOrderDetail rows.
 * Its query attributes send form-style criteria and advanced criteria queries through
 * PtPurchaseOrderController.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
namespace CYVIVO.WMS.Portal.PO
{
	/// <model>
	///   <entity name="PtPurchaseOrder" baseType="PurchaseOrder" label="采购订单" rootEntity="true" displayMember="No">
	///     <property name="PurchaseOrderDetailList" label="采购订单明细列表" type="List" refEntity="PurchaseOrderDetail" />
	///   </entity>
	/// </model>
	[Serializable][RootEntity]
	[ConditionQueryType(typeof(PtPurchaseOrderCriteria))]
	[CriteriaQueryProvider(typeof(PtPurchaseOrderCriteriaProvider))]
	[Label("采购订单")]
	[DisplayMember("No")]
	public class PtPurchaseOrder : PurchaseOrder
	{
		#region 构造方法
		/// <summary>
		/// 构造方法
		/// </summary>
		public PtPurchaseOrder()
			: base()
		{ }
		#endregion

		#region 与明细表


		/// <summary>
		/// PurchaseOrderDetailList属性定义
		/// </summary> 
		[Label("采购订单明细列表")]
		public new static readonly ListProperty<EntityList<PtPurchaseOrderDetail>> PurchaseOrderDetailListProperty = P<PtPurchaseOrder>.RegisterList(e => e.PurchaseOrderDetailList);

		/// <summary>
		/// Hides the base list so callers get portal detail rows. The list is read through
		/// GetLazyList on the re-registered list property, not fetched together with the order.
		/// </summary>
		public new EntityList<PtPurchaseOrderDetail> PurchaseOrderDetailList
		{
			get { return (EntityList<PtPurchaseOrderDetail>)GetLazyList(PurchaseOrderDetailListProperty); }
		}
		#endregion

	}
}
