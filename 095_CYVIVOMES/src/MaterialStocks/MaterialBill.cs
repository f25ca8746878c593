/*
 * Declares a root entity whose stored and derived fields are static property descriptors
 * registered against the type. Each instance property reads or writes its value through the base
 * class accessors, keyed by its descriptor. The production note, work order, machine resource and
 * inventory move references each pair an id descriptor with an entity descriptor registered on
 * that id. The id and the referenced object therefore share one registered link. Several read-only
 * fields are registered with a path expression through those references, and the detail collection
 * has only a getter. MaterialBillConfig declares this entity's validation and table mapping.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

using CYVIVO.Resources.WipResources;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Common.Configs;
using CYVIVO.MES.MaterialStocks.Configs;
using CYVIVO.MES.ProductionNotes;
using System.Linq.Expressions;

namespace CYVIVO.MES.MaterialStocks
{
	/// <summary>
	/// 备料单(MES)
	/// </summary>
	[Serializable]
	[CYVIVO.Domain.RootEntity]
	[CYVIVO.Common.Configs.EntityWithConfig(typeof(MaterialBillNoConfig))]
	[ConditionQueryType(typeof(MaterialBillCriteria))]
	[Label("备料单(MES)")]
	public class MaterialBill : DataEntity
	{
		#region Property 属性  

		/// <summary>
		/// 单号
		/// </summary>
		[Label("单号")]
		public static readonly Property<string> NoProperty =P<MaterialBill>.Register(e => e.No);
		/// <summary>
		/// 单号
		/// </summary>
		public string No
		{
			// The value lives in base class storage keyed by NoProperty, not in a field.
			// MaterialBillConfig requires it and rejects duplicates, so an empty or repeated
			// number fails validation.
			get { return GetProperty(NoProperty); }
			set { SetProperty(NoProperty, value); }
		}    
			
		/// <summary>
		/// 通知单
		/// </summary>
		[Label("通知单")]
		public static readonly IRefIdProperty ProductionNoteIdProperty = P<MaterialBill>.RegisterRefId(e => e.ProductionNoteId);
		/// <summary>
		/// 通知单
		/// </summary>
		public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<MaterialBill>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
			/// <summary>
		/// 通知单
		/// </summary>
		public double ProductionNoteId
		{
			// Unlike the work order, machine and move ids, this id is a non-nullable double and
			// uses GetRefId and SetRefId rather than the nullable variants.
			get { return (double)GetRefId(ProductionNoteIdProperty); }
			set { SetRefId(ProductionNoteIdProperty, value); }
		}
		/// <summary>
		/// 通知单
		/// </summary>
		public ProductionNote ProductionNote
		{
			// Goes through ProductionNoteProperty, which is registered against
			// ProductionNoteIdProperty, so the object and the id above use the same link.
			get { return GetRefEntity(ProductionNoteProperty); }
			set { SetRefEntity(ProductionNoteProperty, value); }
		}
		/// <summary>
		/// 工单
		/// </summary>
		[Label("工单号")]
		public static readonly IRefIdProperty WorkOrderIdProperty = P<MaterialBill>.RegisterRefId(e => e.WorkOrderId);
		/// <summary>
		/// 工单
		/// </summary>
		public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<MaterialBill>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
			/// <summary>
		/// 工单
		/// </summary>
		public double? WorkOrderId
		{
			// Nullable, so null stands for a bill with no work order; the view fields built on
			// WorkOrder depend on this link.
			get { return (double?)GetRefNullableId(WorkOrderIdProperty); }
			set { SetRefNullableId(WorkOrderIdProperty, value); }
		}
		/// <summary>
		/// 工单
		/// </summary>
		public WorkOrder WorkOrder
		{
			get { return GetRefEntity(WorkOrderProperty); }
			set { SetRefEntity(WorkOrderProperty, value); }
		}
		/// <summary>
		/// 备料量
		/// </summary>
		[Label("备料量")]
		public static readonly Property<Decimal?> QtyProperty =P<MaterialBill>.Register(e => e.Qty);
		/// <summary>
		/// 备料量
		/// </summary>
		public decimal? Qty
		{
			// Nullable decimal, so an unset quantity (null) stays distinct from an explicit zero.
			get { return GetProperty(QtyProperty); }
			set { SetProperty(QtyProperty, value); }
		}    
			
		/// <summary>
		/// 备料状态
		/// </summary>
		[Label("备料状态")]
		public static readonly Property<MaterialBillState> MaterialBillStateProperty =P<MaterialBill>.Register(e => e.MaterialBillState);
		/// <summary>
		/// 备料状态
		/// </summary>
		public MaterialBillState MaterialBillState
		{
			get { return GetProperty(MaterialBillStateProperty); }
			set { SetProperty(MaterialBillStateProperty, value); }
		}    
			
		/// <summary>
		/// 来源
		/// </summary>
		[Label("来源")]
		public static readonly Property<MaterialBillSource> MaterialBillSourceProperty =P<MaterialBill>.Register(e => e.MaterialBillSource);
		/// <summary>
		/// 来源
		/// </summary>
		public MaterialBillSource MaterialBillSource
		{
			get { return GetProperty(MaterialBillSourceProperty); }
			set { SetProperty(MaterialBillSourceProperty, value); }
		}    
			
		/// <summary>
		/// 机台号
		/// </summary>
		[Label("机台号")]
		public static readonly IRefIdProperty MachineIdProperty = P<MaterialBill>.RegisterRefId(e => e.MachineId);
		/// <summary>
		/// 机台号
		/// </summary>
		[Label("机台号")]
		public static readonly RefEntityProperty<WipResource> MachineProperty = P<MaterialBill>.RegisterRef(e => e.Machine, MachineIdProperty);
			/// <summary>
		/// 机台号
		/// </summary>
		public double? MachineId
		{
			// Nullable like the work order id; MachineNameView reads its name through this
			// reference.
			get { return (double?)GetRefNullableId(MachineIdProperty); }
			set { SetRefNullableId(MachineIdProperty, value); }
		}
		/// <summary>
		/// 机台号
		/// </summary>
		public WipResource Machine
		{
			// Setting the object goes through MachineProperty, registered on MachineIdProperty, so
			// it shares the id above.
			get { return GetRefEntity(MachineProperty); }
			set { SetRefEntity(MachineProperty, value); }
		}
		/// <summary>
		/// 备料计划明细
		/// </summary>
		[Label("备料计划明细")]
		public static readonly ListProperty<EntityList<MaterialBillDetail>>  MaterialBillDetailListProperty = P<MaterialBill>.RegisterList(e => e.MaterialBillDetailList);
		/// <summary>
		/// 备料计划明细
		/// </summary>
		public EntityList<MaterialBillDetail>  MaterialBillDetailList
		{
			// There is no setter, so callers change details through the returned list rather than
			// by assigning a new one.
			get { return GetLazyList(MaterialBillDetailListProperty); }
		}
		/// <summary>
		/// 库存转移单
		/// </summary>
		[Label("库存转移单")]
		public static readonly IRefIdProperty OnhandMoveIdProperty = P<MaterialBill>.RegisterRefId(e => e.OnhandMoveId);
		/// <summary>
		/// 库存转移单
		/// </summary>
		public static readonly RefEntityProperty<OnhandMove> OnhandMoveProperty = P<MaterialBill>.RegisterRef(e => e.OnhandMove, OnhandMoveIdProperty);
			/// <summary>
		/// 库存转移单
		/// </summary>
		public double? OnhandMoveId
		{
			// Nullable, so null means no inventory move is linked.
			get { return (double?)GetRefNullableId(OnhandMoveIdProperty); }
			set { SetRefNullableId(OnhandMoveIdProperty, value); }
		}
		/// <summary>
		/// 库存转移单
		/// </summary>
		public OnhandMove OnhandMove
		{
			// Goes through OnhandMoveProperty, registered on OnhandMoveIdProperty, so it shares
			// the id above.
			get { return GetRefEntity(OnhandMoveProperty); }
			set { SetRefEntity(OnhandMoveProperty, value); }
		}
		/// <summary>
		/// 工序
		/// </summary>
		[Label("工序")]
		public static readonly Property<string> ProcessProperty = P<MaterialBill>.RegisterView(e => e.Process,p => p.ProductionNote.Process.Name);
		/// <summary>
		/// 工序
		/// </summary>
		public string Process
		{
			// Registered as a view over the path ProductionNote.Process.Name, two hops from this
			// entity, and has no setter.
			get { return GetProperty(ProcessProperty); }
		}
		/// <summary>
		/// 机台号
		/// </summary>
		[Label("机台号")]
		public static readonly Property<string> MachineNameViewProperty = P<MaterialBill>.RegisterView(e => e.MachineNameView,p => p.Machine.Name);
		/// <summary>
		/// 机台号
		/// </summary>
		public string MachineNameView
		{
			// Follows the Machine reference to its Name; it has the same label as MachineId and
			// Machine.
			get { return GetProperty(MachineNameViewProperty); }
		}
		/// <summary>
		/// 通知单号
		/// </summary>
		[Label("通知单号")]
		public static readonly Property<string> ProductionNoteNoProperty = P<MaterialBill>.RegisterView(e => e.ProductionNoteNo,p => p.ProductionNote.No);
		/// <summary>
		/// 通知单号
		/// </summary>
		public string ProductionNoteNo
		{
			// Follows the ProductionNote reference to its No.
			get { return GetProperty(ProductionNoteNoProperty); }
		}
		/// <summary>
		/// 客户简称
		/// </summary>
		[Label("客户简称")]
		public static readonly Property<string> CustShortNameProperty = P<MaterialBill>.RegisterView(e => e.CustShortName,p => p.ProductionNote.CustShortName);
		/// <summary>
		/// 客户简称
		/// </summary>
		public string CustShortName
		{
			// Follows the ProductionNote reference to its CustShortName.
			get { return GetProperty(CustShortNameProperty); }
		}
		/// <summary>
		/// 工单产品编码
		/// </summary>
		[Label("工单产品编码")]
		public static readonly Property<string> WorkOrderProductCodeProperty = P<MaterialBill>.RegisterView(e => e.WorkOrderProductCode,p => p.WorkOrder.Product.Code);
		/// <summary>
		/// 工单产品编码
		/// </summary>
		public string WorkOrderProductCode
		{
			// Follows two hops, WorkOrder then Product, to the product's Code.
			get { return GetProperty(WorkOrderProductCodeProperty); }
		}
		/// <summary>
		/// 工单产品名称
		/// </summary>
		[Label("工单产品名称")]
		public static readonly Property<string> WorkOrderProductNameProperty = P<MaterialBill>.RegisterView(e => e.WorkOrderProductName,p => p.WorkOrder.Product.Name);
		/// <summary>
		/// 工单产品名称
		/// </summary>
		public string WorkOrderProductName
		{
			// Follows the same WorkOrder then Product path as the code above, ending at Name.
			get { return GetProperty(WorkOrderProductNameProperty); }
		}
		/// <summary>
		/// 工单产品单位
		/// </summary>
		[Label("工单产品单位")]
		public static readonly Property<string> WorkOrderProductUnitProperty = P<MaterialBill>.RegisterView(e => e.WorkOrderProductUnit,p => p.WorkOrder.Unit);
		/// <summary>
		/// 工单产品单位
		/// </summary>
		public string WorkOrderProductUnit
		{
			// Despite its label, the unit is read from WorkOrder.Unit directly, not from the work
			// order's Product.
			get { return GetProperty(WorkOrderProductUnitProperty); }
		}

		#endregion
		#region Constructor 构造方法  

		/// <summary>
		/// Leaves all values to the registered property defaults.
		/// </summary>
		public MaterialBill() { }

		#endregion
	}
}
