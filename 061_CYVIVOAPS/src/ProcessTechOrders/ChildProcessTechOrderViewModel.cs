/*
 * Defines a serializable child view model that gathers, for one process-tech order row, its
 * referenced records, values shown from those records, and its own scheduling fields. Each value
 * is a static descriptor registered through P<ChildProcessTechOrderViewModel>, plus an instance
 * accessor that reads and writes through the base ViewModel using that descriptor, so the
 * descriptor is the only storage key. References come in pairs: a weak id descriptor holding a
 * double key, and an entity descriptor registered against that id. View descriptors name a path
 * through one of those references, so they depend on the matching reference being set. Plain
 * registered fields hold the row's own dates, states and quantities.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.ProcessTechOrders
{
    /// <summary>
    /// The ChildEntity attribute and the ViewModel base mark this type as a child row; Serializable
    /// lets instances, with their registered values, pass through .NET serialization.
    /// </summary>
    [Serializable]
    [ChildEntity]
	[Label("制程工艺单")]
	public class ChildProcessTechOrderViewModel : ViewModel
	{
		#region Properties

		#region ProcessTechOrderId

		/// <summary>
		/// The double type argument fixes the key type for this weak reference, and the nullable
		/// accessor below lets the row exist without a process-tech order.
		/// </summary>
		public static readonly IRefIdProperty ProcessTechOrderIdProperty = P<ChildProcessTechOrderViewModel>.RegisterRefId<double>(e => e.ProcessTechOrderId, ReferenceType.Weak);
		public double? ProcessTechOrderId
		{
			get { return GetRefNullableId(ProcessTechOrderIdProperty); }
			set { SetRefNullableId(ProcessTechOrderIdProperty, value); }
		}

		/// <summary>
		/// RegisterRef receives the id descriptor above, so this entity accessor and
		/// ProcessTechOrderId describe one reference rather than two independent values.
		/// </summary>
		public static readonly RefEntityProperty<ProcessTechOrder> ProcessTechOrderProperty = P<ChildProcessTechOrderViewModel>.RegisterRef(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);
		public ProcessTechOrder ProcessTechOrder
		{
			get { return GetRefEntity(ProcessTechOrderProperty); }
			set { SetRefEntity(ProcessTechOrderProperty, value); }
		}

		#endregion


		#region ProcessTech
		public static readonly IRefIdProperty ProcessTechIdProperty = P<ChildProcessTechOrderViewModel>.RegisterRefId<double>(e => e.ProcessTechId, ReferenceType.Weak);
		public double ProcessTechId
		{
			// The getter unboxes GetRefId's object result straight to double, so it needs a value
			// to be present; if GetRefId returns null, the cast throws instead of giving zero.
			get { return (double)GetRefId(ProcessTechIdProperty); }
			set { SetRefId(ProcessTechIdProperty, value); }
		}

		public static readonly RefEntityProperty<Resources.ProcessTechs.ProcessTech> ProcessTechProperty = P<ChildProcessTechOrderViewModel>.RegisterRef(e => e.ProcessTech, ProcessTechIdProperty);
		public Resources.ProcessTechs.ProcessTech ProcessTech
		{
			get { return GetRefEntity(ProcessTechProperty); }
			set { SetRefEntity(ProcessTechProperty, value); }
		}

		#endregion


		#region ProcessTechItem
		public static readonly IRefIdProperty ProcessTechItemIdProperty = P<ChildProcessTechOrderViewModel>.RegisterRefId<double>(e => e.ProcessTechItemId, ReferenceType.Weak);
		/// <summary>
		/// The item reference uses the nullable pair, so a row may have no item; the item code and
		/// name views below then have no source record.
		/// </summary>
		public double? ProcessTechItemId
		{
			get { return GetRefNullableId(ProcessTechItemIdProperty); }
			set { SetRefNullableId(ProcessTechItemIdProperty, value); }
		}

		/// <summary>
		/// The item entity comes from the CYVIVO.Items namespace, not from this module, and is
		/// keyed by ProcessTechItemId.
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.Items.Item> ProcessTechItemProperty = P<ChildProcessTechOrderViewModel>.RegisterRef(e => e.ProcessTechItem, ProcessTechItemIdProperty);
		public CYVIVO.Items.Item ProcessTechItem
		{
			get { return GetRefEntity(ProcessTechItemProperty); }
			set { SetRefEntity(ProcessTechItemProperty, value); }
		}

		#endregion


		#region ProcessTechCode
		/// <summary>
		/// RegisterView takes a path through the ProcessTech reference, so this code is read from
		/// the referenced record's Code rather than kept as an independent field. The name view
		/// below works the same way.
		/// </summary>
		[Label("制程编号")]
		public static readonly Property<string> ProcessTechCodeProperty = P<ChildProcessTechOrderViewModel>.RegisterView(e => e.ProcessTechCode, p => p.ProcessTech.Code);
		public string ProcessTechCode
		{
			get { return GetProperty(ProcessTechCodeProperty); }
			set { this.SetProperty(ProcessTechCodeProperty, value); }
		}
		#endregion


		#region ProcessTechName
		[Label("制程名称")]
		public static readonly Property<string> ProcessTechNameProperty = P<ChildProcessTechOrderViewModel>.RegisterView(e => e.ProcessTechName, p => p.ProcessTech.Name);
		public string ProcessTechName
		{
			get { return GetProperty(ProcessTechNameProperty); }
			set { this.SetProperty(ProcessTechNameProperty, value); }
		}
		#endregion


		#region ProcessTechItemCode
		/// <summary>
		/// These item views follow the ProcessTechItem path; because ProcessTechItemId is nullable,
		/// they are the views most likely to lack a source.
		/// </summary>
		[Label("物料编号")]
		public static readonly Property<string> ProcessTechItemCodeProperty = P<ChildProcessTechOrderViewModel>.RegisterView(e => e.ProcessTechItemCode, p => p.ProcessTechItem.Code);
		public string ProcessTechItemCode
		{
			get { return GetProperty(ProcessTechItemCodeProperty); }
			set { this.SetProperty(ProcessTechItemCodeProperty, value); }
		}
		#endregion


		#region ProcessTechItemName
		[Label("物料名称")]
		public static readonly Property<string> ProcessTechItemNameProperty = P<ChildProcessTechOrderViewModel>.RegisterView(e => e.ProcessTechItemName, p => p.ProcessTechItem.Name);
		public string ProcessTechItemName
		{
			get { return GetProperty(ProcessTechItemNameProperty); }
			set { this.SetProperty(ProcessTechItemNameProperty, value); }
		}
		#endregion


		#region Qty
		/// <summary>
		/// Qty, OrderState and MergeOrderAttr are all views on the ProcessTechOrder path, which
		/// hangs on the nullable ProcessTechOrderId; with no order set, none of the three has a
		/// referenced record.
		/// </summary>
		[Label("数量")]
		public static readonly Property<decimal> QtyProperty = P<ChildProcessTechOrderViewModel>.RegisterView(e => e.Qty, p => p.ProcessTechOrder.Qty);
		public decimal Qty
		{
			get { return GetProperty(QtyProperty); }
			set { this.SetProperty(QtyProperty, value); }
		}
		#endregion


		#region OrderState
		[Label("状态")]
		public static readonly Property<Common.Schedulings.ProcessTechOrderState> OrderStateProperty = P<ChildProcessTechOrderViewModel>.RegisterView(e => e.OrderState, p => p.ProcessTechOrder.OrderState);
		public Common.Schedulings.ProcessTechOrderState OrderState
		{
			get { return GetProperty(OrderStateProperty); }
			set { this.SetProperty(OrderStateProperty, value); }
		}
		#endregion


		#region MergeOrderAttr
		[Label("合并特性")]
		public static readonly Property<string> MergeOrderAttrProperty = P<ChildProcessTechOrderViewModel>.RegisterView(e => e.MergeOrderAttr, p => p.ProcessTechOrder.MergeOrderAttr);
		public string MergeOrderAttr
		{
			get { return GetProperty(MergeOrderAttrProperty); }
			set { this.SetProperty(MergeOrderAttrProperty, value); }
		}
		#endregion


		#region ProductOrder
		public static readonly IRefIdProperty ProductOrderIdProperty = P<ChildProcessTechOrderViewModel>.RegisterRefId<double>(e => e.ProductOrderId, ReferenceType.Weak);
		public double ProductOrderId
		{
			// This is the same non-nullable unboxing pattern as ProcessTechId, so ProductOrderId
			// must hold a value before it is read.
			get { return (double)GetRefId(ProductOrderIdProperty); }
			set { SetRefId(ProductOrderIdProperty, value); }
		}

		public static readonly RefEntityProperty<ProductionOrders.ProductOrder> ProductOrderProperty = P<ChildProcessTechOrderViewModel>.RegisterRef(e => e.ProductOrder, ProductOrderIdProperty);
        public ProductionOrders.ProductOrder ProductOrder
		{
			get { return GetRefEntity(ProductOrderProperty); }
			set { SetRefEntity(ProductOrderProperty, value); }
		}

		#endregion

		#region MergeState
		/// <summary>
		/// Register, not RegisterView, is used from here on, so MergeState and the fields after it
		/// are held on this view model rather than read through a reference.
		/// </summary>
		[Label("合单状态")]
		public static readonly Property<MergeState> MergeStateProperty = P<ChildProcessTechOrderViewModel>.Register(e => e.MergeState);
		public MergeState MergeState
		{
			get { return GetProperty(MergeStateProperty); }
			set { SetProperty(MergeStateProperty, value); }
		}
		#endregion


		#region RawMaterialDate
		/// <summary>
		/// All four dates are DateTime?, so null can mean that no date was set, distinct from any
		/// real date.
		/// </summary>
		[Label("齐料日期")]
		public static readonly Property<DateTime?> RawMaterialDateProperty = P<ChildProcessTechOrderViewModel>.Register(e => e.RawMaterialDate);
		public DateTime? RawMaterialDate
		{
			get { return GetProperty(RawMaterialDateProperty); }
			set { SetProperty(RawMaterialDateProperty, value); }
		}
		#endregion


		#region CruxCompleteDate
		[Label("关键事件完成期")]
		public static readonly Property<DateTime?> CruxCompleteDateProperty = P<ChildProcessTechOrderViewModel>.Register(e => e.CruxCompleteDate);
		public DateTime? CruxCompleteDate
		{
			get { return GetProperty(CruxCompleteDateProperty); }
			set { SetProperty(CruxCompleteDateProperty, value); }
		}
		#endregion


		#region SuggestStart
		[Label("建议开工日期")]
		public static readonly Property<DateTime?> SuggestStartProperty = P<ChildProcessTechOrderViewModel>.Register(e => e.SuggestStart);
		public DateTime? SuggestStart
		{
			get { return GetProperty(SuggestStartProperty); }
			set { SetProperty(SuggestStartProperty, value); }
		}
		#endregion


		#region SuggestEnd
		[Label("建议结束日期")]
		public static readonly Property<DateTime?> SuggestEndProperty = P<ChildProcessTechOrderViewModel>.Register(e => e.SuggestEnd);
		public DateTime? SuggestEnd
		{
			get { return GetProperty(SuggestEndProperty); }
			set { SetProperty(SuggestEndProperty, value); }
		}
		#endregion


		#region ResourceGroup
		/// <summary>
		/// The Label is placed on the id descriptor here, unlike the other reference pairs. The
		/// group stays optional through the nullable id.
		/// </summary>
		[Label("分配资源组")]
		public static readonly IRefIdProperty ResourceGroupIdProperty = P<ChildProcessTechOrderViewModel>.RegisterRefId<double>(e => e.ResourceGroupId, ReferenceType.Weak);
		public double? ResourceGroupId
		{
			get { return GetRefNullableId(ResourceGroupIdProperty); }
			set { SetRefNullableId(ResourceGroupIdProperty, value); }
		}

		public static readonly RefEntityProperty<Common.ResourceGroups.ResourceGroup> ResourceGroupProperty = P<ChildProcessTechOrderViewModel>.RegisterRef(e => e.ResourceGroup, ResourceGroupIdProperty);
		public Common.ResourceGroups.ResourceGroup ResourceGroup
		{
			get { return GetRefEntity(ResourceGroupProperty); }
			set { SetRefEntity(ResourceGroupProperty, value); }
		}
		#endregion

		#region MasterOrder

		public static readonly IRefIdProperty MasterOrderIdProperty = P<ChildProcessTechOrderViewModel>.RegisterRefId<double>(e => e.MasterOrderId, ReferenceType.Weak);


		public double? MasterOrderId
		{
			get { return GetRefNullableId(MasterOrderIdProperty); }
			set { SetRefNullableId(MasterOrderIdProperty, value); }
		}

		/// <summary>
		/// The master reference targets ProcessTechOrderViewModel, a view model type, while the
		/// other references in this class target domain entities.
		/// </summary>
		public static readonly RefEntityProperty<ProcessTechOrderViewModel> MasterOrderProperty = P<ChildProcessTechOrderViewModel>.RegisterRef(e => e.MasterOrder, MasterOrderIdProperty);
		public ProcessTechOrderViewModel MasterOrder
		{
			get { return GetRefEntity(MasterOrderProperty); }
			set { SetRefEntity(MasterOrderProperty, value); }
		}
		#endregion


		#region TransferBatch
		/// <summary>
		/// TransferBatch is a non-nullable int, so an unset batch cannot be told apart from a batch
		/// of 0.
		/// </summary>
		[Label("转运批量")]
		public static readonly Property<int> TransferBatchProperty = P<ChildProcessTechOrderViewModel>.Register(e => e.TransferBatch);
		public int TransferBatch
		{
			get { return GetProperty(TransferBatchProperty); }
			set { SetProperty(TransferBatchProperty, value); }
		}
		#endregion


		#region TransportTime
		/// <summary>
		/// The label gives the unit as seconds, so a value of 90 means one and a half minutes, held
		/// as a whole number.
		/// </summary>
		[Label("运输时间(秒)")]
		public static readonly Property<int> TransportTimeProperty = P<ChildProcessTechOrderViewModel>.Register(e => e.TransportTime);
		public int TransportTime
		{
			get { return GetProperty(TransportTimeProperty); }
			set { SetProperty(TransportTimeProperty, value); }
		}
		#endregion


		#region ProductRelation
		/// <summary>
		/// ProductRelation is a nullable enum, so "no relation given" is a separate state from
		/// every named member.
		/// </summary>
		[Label("生产关系")]
		public static readonly Property<Common.Schedulings.ProductRelation?> ProductRelationProperty = P<ChildProcessTechOrderViewModel>.Register(e => e.ProductRelation);
		public Common.Schedulings.ProductRelation? ProductRelation
		{
			get { return GetProperty(ProductRelationProperty); }
			set { SetProperty(ProductRelationProperty, value); }
		}
		#endregion


		#region NextSchedulingOrder

		public static readonly IRefIdProperty NextSchedulingOrderIdProperty = P<ChildProcessTechOrderViewModel>.RegisterRefId<double>(e => e.NextSchedulingOrderId, ReferenceType.Weak);
		public double? NextSchedulingOrderId
		{
			get { return GetRefNullableId(NextSchedulingOrderIdProperty); }
			set { SetRefNullableId(NextSchedulingOrderIdProperty, value); }
		}

		/// <summary>
		/// NextSchedulingOrder uses the same ProcessTechOrder entity type as ProcessTechOrder, but
		/// under its own id descriptor, so the two references are stored and changed separately.
		/// </summary>
		public static readonly RefEntityProperty<ProcessTechOrder> NextSchedulingOrderProperty = P<ChildProcessTechOrderViewModel>.RegisterRef(e => e.NextSchedulingOrder, NextSchedulingOrderIdProperty);
		public ProcessTechOrder NextSchedulingOrder
		{
			get { return GetRefEntity(NextSchedulingOrderProperty); }
			set { SetRefEntity(NextSchedulingOrderProperty, value); }
		}

		#endregion


		#region CriticalEventFlowId

		/// <summary>
		/// Like the other weak references, the flow id is optional; CriticalEventFlowName below
		/// depends on it.
		/// </summary>
		public static readonly IRefIdProperty CriticalEventFlowIdProperty = P<ChildProcessTechOrderViewModel>.RegisterRefId<double>(e => e.CriticalEventFlowId, ReferenceType.Weak);
		
		public double? CriticalEventFlowId
		{
			get { return GetRefNullableId(CriticalEventFlowIdProperty); }
			set { SetRefNullableId(CriticalEventFlowIdProperty, value); }
		}


		public static readonly RefEntityProperty<CriticalEvents.CriticalEventFlow> CriticalEventFlowProperty = P<ChildProcessTechOrderViewModel>.RegisterRef(e => e.CriticalEventFlow, CriticalEventFlowIdProperty);
		
		public CriticalEvents.CriticalEventFlow CriticalEventFlow
		{
			get { return GetRefEntity(CriticalEventFlowProperty); }
			set { SetRefEntity(CriticalEventFlowProperty, value); }
		}

		#endregion

		#region CriticalEventFlowName

		/// <summary>
		/// This view reads Name through the CriticalEventFlow reference, so it follows whatever
		/// flow CriticalEventFlowId points to.
		/// </summary>
		[Label("关键事件流程名称")]
		public static readonly Property<String> CriticalEventFlowNameProperty = P<ChildProcessTechOrderViewModel>.RegisterView(e => e.CriticalEventFlowName, p => p.CriticalEventFlow.Name);

		public String CriticalEventFlowName
		{
			get { return GetProperty(CriticalEventFlowNameProperty); }
			set { SetProperty(CriticalEventFlowNameProperty, value); }
		}
		#endregion

		#region IntervalDays

		/// <summary>
		/// IntervalDays is a nullable decimal, so fractional day counts such as 1.5 can be held,
		/// and null is kept apart from 0.
		/// </summary>
		[Label("间隔天数")]
		public static readonly Property<Decimal?> IntervalDaysProperty = P<ChildProcessTechOrderViewModel>.Register(e => e.IntervalDays);
		public Decimal? IntervalDays
		{
			get { return GetProperty(IntervalDaysProperty); }
			set { SetProperty(IntervalDaysProperty, value); }
		}

		#endregion

		#endregion
	}
}
