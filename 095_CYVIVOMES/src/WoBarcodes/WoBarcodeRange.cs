/*
 * Defines a barcode range tied to one work order by adding that link to the BarcodeRange base.
 * WorkOrderId holds the stored id and WorkOrder resolves the entity, and both are backed by the
 * same registered reference, so setting one is reflected by the other.
 */
using System;
using CYVIVO.Barcodes;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WoBarcodes
{
	[Serializable]
	[RootEntity]
	[Label("条码领用")]
	[ConditionQueryType(typeof(WoBarcodeRangeCriteria))]
	public class WoBarcodeRange : BarcodeRange
	{
		#region
		/// <summary>
		/// 工单
		/// </summary>
		[Label("工单")]
		public static readonly Domain.IRefIdProperty WorkOrderIdProperty =
			P<WoBarcodeRange>.RegisterRefId(e => e.WorkOrderId);
		/// <summary>
		/// Non-nullable id read through GetRefId, so every range is expected to belong to a work
		/// order.
		/// </summary>
		public double WorkOrderId
		{
			get { return GetRefId(WorkOrderIdProperty); }
			set { SetRefId(WorkOrderIdProperty, value); }
		}
		/// <summary>
		/// 工单
		/// </summary>
		public static readonly Domain.RefEntityProperty<WorkOrder> WorkOrderProperty =
			P<WoBarcodeRange>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
		/// <summary>
		/// Reference registered against WorkOrderIdProperty, so assigning an entity here updates
		/// the id and the reverse.
		/// </summary>
		public WorkOrder WorkOrder
		{
			get { return GetRefEntity(WorkOrderProperty); }
			set { SetRefEntity(WorkOrderProperty, value); }
		}
		#endregion
	}
}
