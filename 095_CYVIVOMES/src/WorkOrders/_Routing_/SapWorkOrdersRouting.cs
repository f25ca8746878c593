using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders._Routing_
{
	/// <summary>
	/// SAP工单工序清单
	/// </summary>
	[Serializable]
	[ChildEntity]
	[DisplayMember("Name")]
	[Label("SAP工单工序清单")]
	public class SapWorkOrdersRouting : DataEntity
	{
		/// <summary>
		/// 工段
		/// </summary>
		[Label("工段")]
		public static readonly Domain.Property<string> ProcessSegmentProperty =
			P<SapWorkOrdersRouting>.Register(e => e.ProcessSegment);
		/// <summary>
		/// Get or set the ProcessSegment.
		/// </summary>
		public string ProcessSegment
		{
			get { return GetProperty(ProcessSegmentProperty); }
			set { SetProperty(ProcessSegmentProperty, value); }
		}

		/// <summary>
		/// 工单
		/// </summary>
		[Label("工单")]
		public static readonly Domain.IRefIdProperty WorkOrderIdProperty =
			P<SapWorkOrdersRouting>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Parent);
		/// <summary>
		/// Gets or sets the WorkOrder id.
		/// </summary>
		public double WorkOrderId
		{
			// This is a Parent reference and a non-nullable double, so every routing row belongs
			// to exactly one work order.
			get { return GetRefId(WorkOrderIdProperty); }
			set { SetRefId(WorkOrderIdProperty, value); }
		}
		/// <summary>
		/// 工单
		/// </summary>
		[Label("工单")]
		public static readonly Domain.RefEntityProperty<WorkOrder> WorkOrderProperty =
			P<SapWorkOrdersRouting>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
		/// <summary>
		/// Gets or sets the WorkOrder.
		/// </summary>
		public WorkOrder WorkOrder
		{
			get { return GetRefEntity(WorkOrderProperty); }
			set { SetRefEntity(WorkOrderProperty, value); }
		}

		/// <summary>
		/// 控制码
		/// </summary>
		[Label("控制码")]
		public static readonly Domain.Property<string> ControlCodeProperty =
			P<SapWorkOrdersRouting>.Register(e => e.ControlCode);
		/// <summary>
		/// Get or set the ControlCode.
		/// </summary>
		public string ControlCode
		{
			get { return GetProperty(ControlCodeProperty); }
			set { SetProperty(ControlCodeProperty, value); }
		}

		/// <summary>
		/// 工序名称
		/// </summary>
		[Label("工序名称")]
		public static readonly Domain.Property<string> ProcessNameProperty =
			P<SapWorkOrdersRouting>.Register(e => e.ProcessName);
		/// <summary>
		/// Get or set the ProcessName.
		/// </summary>
		public string ProcessName
		{
			get { return GetProperty(ProcessNameProperty); }
			set { SetProperty(ProcessNameProperty, value); }
		}

		/// <summary>
		/// 工序序列
		/// </summary>
		[Label("工序序列")]
		public static readonly Domain.Property<decimal> ProcessIndexProperty =
			P<SapWorkOrdersRouting>.Register(e => e.ProcessIndex);
		/// <summary>
		/// Get or set the ProcessIndex.
		/// </summary>
		public decimal ProcessIndex
		{
			// Stored as decimal, not as an integer, so sequence values are not limited to whole
			// numbers.
			get { return GetProperty(ProcessIndexProperty); }
			set { SetProperty(ProcessIndexProperty, value); }
		}

		/// <summary>
		/// 工作中心
		/// </summary>
		[Label("工作中心")]
		public static readonly Domain.Property<string> WorkCenterProperty =
			P<SapWorkOrdersRouting>.Register(e => e.WorkCenter);
		/// <summary>
		/// Get or set the WorkCenter.
		/// </summary>
		public string WorkCenter
		{
			get { return GetProperty(WorkCenterProperty); }
			set { SetProperty(WorkCenterProperty, value); }
		}
	}

	/// <summary>
	/// The EntityConfig class for SapWorkOrdersRouting.
	/// </summary>
	internal class SapWorkOrdersRoutingConfig : EntityConfig<SapWorkOrdersRouting>
	{
		protected override void ConfigMeta()
		{
			// MapAllProperties maps every property registered above to a column of SAP_WO_RT_PROC,
			// so a newly registered property needs a matching column.
			Meta.MapTable("SAP_WO_RT_PROC").MapAllProperties();
			// WorkOrderId is left out of foreign key mapping, so the database does not enforce
			// that the parent work order row exists.
			Meta.Property(SapWorkOrdersRouting.WorkOrderIdProperty).ColumnMeta.IgnoreFK();
			// Turns on phantom support for this entity's metadata.
			EntityMetaPhantomExtension.EnablePhantoms(Meta);
		}
	}
}
