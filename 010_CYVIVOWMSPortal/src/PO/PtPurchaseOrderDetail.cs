/*
 * Portal purchase order line that re-registers its parent reference, so the parent is typed as
 * PtPurchaseOrder. The double id is paired with a resolved entity through the framework's ref
 * properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;


namespace CYVIVO.WMS.Portal.PO
{
	/// <model>
	///   <entity name="PtPurchaseOrderDetail" baseType="PurchaseOrderDetail" label="采购订单明细" childEntity="true" displayMember="LineNo">
	///     <property name="PurchaseOrderId" type="RefId" refEntity="PtPurchaseOrder" parentChildType="Parent" label="采购订单" />
	///   </entity>
	/// </model>
	[Serializable][ChildEntity]
	[Label("采购订单明细")]
	[DisplayMember("LineNo")]
	public class PtPurchaseOrderDetail : PurchaseOrderDetail
	{
		#region 构造方法
		/// <summary>
		/// 构造方法
		/// </summary>
		public PtPurchaseOrderDetail()
			: base()
		{ }
		#endregion

		#region 与主表 PtPurchaseOrder
		/// <summary>
		/// 采购订单关联属性定义
		/// </summary>
		[Label("采购订单")]
		public new static readonly IRefIdProperty PurchaseOrderIdProperty = P<PtPurchaseOrderDetail>.RegisterRefId<double>(e => e.PurchaseOrderId, ReferenceType.Parent);

		/// <summary>
		/// Registered as a Parent reference, pairing with PtPurchaseOrder.PurchaseOrderDetailList.
		/// The getter casts the stored id to double.
		/// </summary>
		public new double PurchaseOrderId
		{
			get { return (Double)GetRefId(PurchaseOrderIdProperty); }
			set { SetRefId(PurchaseOrderIdProperty, value); }
		}

		public static readonly RefEntityProperty<PtPurchaseOrder> PurchaseOrderProperty = P<PtPurchaseOrderDetail>.RegisterRef(e => e.PurchaseOrder, PurchaseOrderIdProperty);

		/// <summary>
		/// Reads and writes go through PurchaseOrderProperty, which is tied to the id property, so
		/// setting the entity and setting the id address the same reference.
		/// </summary>
		public new PtPurchaseOrder PurchaseOrder
		{
			get { return (PtPurchaseOrder)GetRefEntity(PurchaseOrderProperty); }
			set { SetRefEntity(PurchaseOrderProperty, value); }
		}
		#endregion

	}
}
