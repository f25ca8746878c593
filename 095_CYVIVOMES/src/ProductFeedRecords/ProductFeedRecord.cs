/*
 * Defines a production feed record entity that links a contract number, a production note, a work
 * order and a component item to quantities, a lot number, a data source, a check state, a checker
 * and dates, and holds a child list of feed detail rows. No value is kept in a backing field: each
 * one is declared as a static registered property and read or written through base-class accessors
 * keyed by that property. View properties are registered with a path through a reference, such as
 * WorkOrder.Product.Code, and have only getters. The config class maps the entity to a table and
 * sets the length of one column.
 */
using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Items;
using CYVIVO.MES.ProductionNotes;

namespace CYVIVO.MES.ProductFeedRecords
{
	/// <summary>
	/// 生产投料记录
	/// </summary>
	[Serializable]
	[RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(ProductFeedRecordCriteria))]
	[Label("生产投料记录")]
	[DisplayMember(nameof(ContractNo))]
	public class ProductFeedRecord : DataEntity
	{
		#region 字段
		
		/// <summary>
		/// 合同号
		/// </summary>
		[Label("合同号")]
		public static readonly Property<string> ContractNoProperty = P<ProductFeedRecord>.Register(e => e.ContractNo);
		/// <summary>
		/// 合同号
		/// </summary>
		public string ContractNo
		{
			// The value is read through ContractNoProperty rather than a field, and the config at
			// the end of this file gives this property's column a length of 200.
			get { return GetProperty(ContractNoProperty); }
			set { SetProperty(ContractNoProperty, value); }
		}
		/// <summary>
		/// 生产通知单Id
		/// </summary>
		[Label("生产通知单")]
		public static readonly IRefIdProperty ProductionNoteIdProperty = P<ProductFeedRecord>.RegisterRefId(e => e.ProductionNoteId);

		/// <summary>
		/// 生产通知单
		/// </summary>

		public static readonly RefEntityProperty<CYVIVO.MES.ProductionNotes.ProductionNote> ProductionNoteProperty = P<ProductFeedRecord>.RegisterRef<CYVIVO.MES.ProductionNotes.ProductionNote>(e => e.ProductionNote, ProductionNoteIdProperty);


		/// <summary>
		/// 生产通知单
		/// </summary>
		public double ProductionNoteId
		{
			// ProductionNoteId is exposed as a non-nullable double, but it is read and written
			// through the nullable-id accessors. The value returned by GetRefNullableId is cast to
			// double? here, and an unset id reads as the default double.
			get { return ((double?)GetRefNullableId(ProductionNoteIdProperty)).GetValueOrDefault(); }
			// The property type is a non-nullable double, so a caller cannot pass null through
			// this setter. Combined with the getter's default, a value of 0 read back cannot be
			// told apart from a note that was never set.
			set { SetRefNullableId(ProductionNoteIdProperty, value);
            }
		}
		
		/// <summary>
		/// 生产通知单
		/// </summary>
		public CYVIVO.MES.ProductionNotes.ProductionNote ProductionNote
		{
			// ProductionNoteProperty was registered together with ProductionNoteIdProperty, so
			// this entity accessor and ProductionNoteId are two views of the same link.
			get { return GetRefEntity(ProductionNoteProperty); }
			set { SetRefEntity(ProductionNoteProperty, value); }
		}
		/// <summary>
		/// 工单Id
		/// </summary>
		[Label("工单")]
		public static readonly IRefIdProperty WorkOrderIdProperty = P<ProductFeedRecord>.RegisterRefId(e => e.WorkOrderId);

		/// <summary>
		/// 工单
		/// </summary>

		public static readonly RefEntityProperty<CYVIVO.MES.WorkOrders.WorkOrder> WorkOrderProperty = P<ProductFeedRecord>.RegisterRef<CYVIVO.MES.WorkOrders.WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);


		/// <summary>
		/// 工单
		/// </summary>
		public double ? WorkOrderId
		{
			// Unlike ProductionNoteId, this id goes through GetRefId and keeps a nullable double
			// type, so null can be assigned here and can come back out.
			get { return (double?)GetRefId(WorkOrderIdProperty); }
			set { SetRefId(WorkOrderIdProperty, value);
            }
		}
		
		/// <summary>
		/// 工单
		/// </summary>
		public CYVIVO.MES.WorkOrders.WorkOrder WorkOrder
		{
			// WorkOrderNo, PlanQty, PlanBeginDate, PlanEndDate, WoLineSourceIdView and the three
			// product views are registered with paths that start at this reference.
			get { return GetRefEntity(WorkOrderProperty); }
			set { SetRefEntity(WorkOrderProperty, value); }
		}
		/// <summary>
		/// 组件Id
		/// </summary>
		[Label("组件")]
		public static readonly IRefIdProperty ComponentIdProperty = P<ProductFeedRecord>.RegisterRefId(e => e.ComponentId);

		/// <summary>
		/// 组件
		/// </summary>

		public static readonly RefEntityProperty<CYVIVO.Items.Item> ComponentProperty = P<ProductFeedRecord>.RegisterRef<CYVIVO.Items.Item>(e => e.Component, ComponentIdProperty);


		/// <summary>
		/// 组件
		/// </summary>
		public double ? ComponentId
		{
			// Like WorkOrderId, the component id uses GetRefId and SetRefId with a nullable
			// double, not the nullable-id accessors.
			get { return (double?)GetRefId(ComponentIdProperty); }
			set { SetRefId(ComponentIdProperty, value);
            }
		}
		
		/// <summary>
		/// 组件
		/// </summary>
		public CYVIVO.Items.Item Component
		{
			// ComponentCode, ComponentName and ComponentUnit are registered with paths that start
			// at this reference.
			get { return GetRefEntity(ComponentProperty); }
			set { SetRefEntity(ComponentProperty, value); }
		}
		/// <summary>
		/// 需求数量
		/// </summary>
		[Label("需求数量")]
		public static readonly Property<decimal> NeedQtyProperty = P<ProductFeedRecord>.Register(e => e.NeedQty);
		/// <summary>
		/// 需求数量
		/// </summary>
		public decimal NeedQty
		{
			// NeedQty, FeedQty, ReturnQty and TrueFeedQty are separate decimal properties. Nothing
			// in this class computes one from the others or checks how they relate, so any
			// consistency between them has to be kept wherever they are set.
			get { return GetProperty(NeedQtyProperty); }
			set { SetProperty(NeedQtyProperty, value); }
		}
		/// <summary>
		/// 批次号
		/// </summary>
		[Label("批次号")]
		public static readonly Property<string> LotNoProperty = P<ProductFeedRecord>.Register(e => e.LotNo);
		/// <summary>
		/// 批次号
		/// </summary>
		public string LotNo
		{
			// The config gives an explicit length only to ContractNo. This string column gets
			// whatever MapAllProperties assigns to it.
			get { return GetProperty(LotNoProperty); }
			set { SetProperty(LotNoProperty, value); }
		}
		/// <summary>
		/// 投料总量
		/// </summary>
		[Label("投料总量")]
		public static readonly Property<decimal> FeedQtyProperty = P<ProductFeedRecord>.Register(e => e.FeedQty);
		/// <summary>
		/// 投料总量
		/// </summary>
		public decimal FeedQty
		{
			get { return GetProperty(FeedQtyProperty); }
			set { SetProperty(FeedQtyProperty, value); }
		}
		/// <summary>
		/// 退料数量
		/// </summary>
		[Label("退料数量")]
		public static readonly Property<decimal> ReturnQtyProperty = P<ProductFeedRecord>.Register(e => e.ReturnQty);
		/// <summary>
		/// 退料数量
		/// </summary>
		public decimal ReturnQty
		{
			get { return GetProperty(ReturnQtyProperty); }
			set { SetProperty(ReturnQtyProperty, value); }
		}
		/// <summary>
		/// 实际投料数量
		/// </summary>
		[Label("实际投料数量")]
		public static readonly Property<decimal> TrueFeedQtyProperty = P<ProductFeedRecord>.Register(e => e.TrueFeedQty);
		/// <summary>
		/// 实际投料数量
		/// </summary>
		public decimal TrueFeedQty
		{
			// TrueFeedQty is stored as its own value, not derived from FeedQty and ReturnQty in
			// this class.
			get { return GetProperty(TrueFeedQtyProperty); }
			set { SetProperty(TrueFeedQtyProperty, value); }
		}
		/// <summary>
		/// 数据来源
		/// </summary>
		[Label("数据来源")]
		public static readonly Property<DataSourceEnum> DataSourceProperty = P<ProductFeedRecord>.Register(e => e.DataSource);
		/// <summary>
		/// 数据来源
		/// </summary>
		public DataSourceEnum DataSource
		{
			get { return GetProperty(DataSourceProperty); }
			set { SetProperty(DataSourceProperty, value); }
		}
		/// <summary>
		/// 审核状态
		/// </summary>
		[Label("审核状态")]
		public static readonly Property<CheckStateEnum> CheckStateProperty = P<ProductFeedRecord>.Register(e => e.CheckState);
		/// <summary>
		/// 审核状态
		/// </summary>
		public CheckStateEnum CheckState
		{
			// CheckState is stored independently of Checktor and CheckTime. Setting one of them
			// does not update the others in this class.
			get { return GetProperty(CheckStateProperty); }
			set { SetProperty(CheckStateProperty, value); }
		}
		/// <summary>
		/// 审核人Id
		/// </summary>
		[Label("审核人")]
		public static readonly IRefIdProperty ChecktorIdProperty = P<ProductFeedRecord>.RegisterRefId(e => e.ChecktorId);

		/// <summary>
		/// 审核人
		/// </summary>

        [Label("审核人")]
        [CYVIVO.Domain.Required]
		public static readonly RefEntityProperty<CYVIVO.Common.Employees.Employee> ChecktorProperty = P<ProductFeedRecord>.RegisterRef<CYVIVO.Common.Employees.Employee>(e => e.Checktor, ChecktorIdProperty);


		/// <summary>
		/// 审核人
		/// </summary>
		public double ? ChecktorId
		{
			// The checker id uses the nullable-id accessors, as ProductionNoteId does, but it
			// keeps the nullable type, so null can be assigned. The Required attribute sits on
			// ChecktorProperty, not on this id property.
			get { return (double?)GetRefNullableId(ChecktorIdProperty); }
			set { SetRefNullableId(ChecktorIdProperty, value);
            }
		}
		
		/// <summary>
		/// 审核人
		/// </summary>
		public CYVIVO.Common.Employees.Employee Checktor
		{
			// ChecktorName further down is registered with a path through this reference.
			get { return GetRefEntity(ChecktorProperty); }
			set { SetRefEntity(ChecktorProperty, value); }
		}
		/// <summary>
		/// 审核时间
		/// </summary>
		[Label("审核时间")]
		public static readonly Property<DateTime> CheckTimeProperty = P<ProductFeedRecord>.Register(e => e.CheckTime);
		/// <summary>
		/// 审核时间
		/// </summary>
		public DateTime CheckTime
		{
			// CheckTime is a non-nullable DateTime, so it cannot hold null even when the record
			// has not been checked.
			get { return GetProperty(CheckTimeProperty); }
			set { SetProperty(CheckTimeProperty, value); }
		}
		/// <summary>
		/// 投料明细
		/// </summary>
		[Label("投料明细")]
		public static readonly ListProperty<EntityList<FeedRecordDetail>> FeedRecordDetailListProperty = P<ProductFeedRecord>.RegisterList(e => e.FeedRecordDetailList);
		/// <summary>
		/// 投料明细
		/// </summary>
		public CYVIVO.Domain.EntityList<FeedRecordDetail> FeedRecordDetailList
		{
			// Only a getter is exposed, so the FeedRecordDetail list is always obtained through
			// GetLazyList and cannot be replaced by assignment.
			get { return GetLazyList(FeedRecordDetailListProperty); }
		}
		/// <summary>
		/// 工单投料单号
		/// </summary>
		[Label("工单投料单号")]
		public static readonly Property<string> ShippingOrderNoProperty = P<ProductFeedRecord>.Register(e => e.ShippingOrderNo);
		/// <summary>
		/// 工单投料单号
		/// </summary>
		public string ShippingOrderNo
		{
			// As with LotNo, the config gives this string no explicit column length.
			get { return GetProperty(ShippingOrderNoProperty); }
			set { SetProperty(ShippingOrderNoProperty, value); }
		}
		/// <summary>
		/// 过账日期
		/// </summary>
		[Label("过账日期")]
		public static readonly Property<DateTime> PostingDateProperty = P<ProductFeedRecord>.Register(e => e.PostingDate);
		/// <summary>
		/// 过账日期
		/// </summary>
		public DateTime PostingDate
		{
			get { return GetProperty(PostingDateProperty); }
			set { SetProperty(PostingDateProperty, value); }
		}
		/// <summary>
		/// 工单号
		/// </summary>
		[Label("工单号")]
		public static readonly Property<string> WorkOrderNoProperty = P<ProductFeedRecord>.RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);
		/// <summary>
		/// 工单号
		/// </summary>
		public string WorkOrderNo
		{
			// View properties have no setter. This one is registered with the path WorkOrder.No,
			// so its value follows the linked work order rather than any assignment on this
			// record.
			get { return GetProperty(WorkOrderNoProperty); }
		}
		/// <summary>
		/// 通知单状态
		/// </summary>
		[Label("通知单状态")]
		public static readonly Property<ProdNoteState> ProdNoteStateProperty = P<ProductFeedRecord>.RegisterView(e => e.ProdNoteState, p => p.ProductionNote.State);
		/// <summary>
		/// 通知单状态
		/// </summary>
		public ProdNoteState ProdNoteState
		{
			// ProdNoteState is registered with the path ProductionNote.State. It is separate from
			// this record's own CheckState.
			get { return GetProperty(ProdNoteStateProperty); }
		}
		/// <summary>
		/// 通知单号
		/// </summary>
		[Label("通知单号")]
		public static readonly Property<string> ProductNoProperty = P<ProductFeedRecord>.RegisterView(e => e.ProductNo, p => p.ProductionNote.No);
		/// <summary>
		/// 通知单号
		/// </summary>
		public string ProductNo
		{
			// The registered path here is ProductionNote.No. The product's code comes from
			// ProductCode, not from this property.
			get { return GetProperty(ProductNoProperty); }
		}
		/// <summary>
		/// 资源SourceId
		/// </summary>
		[Label("工单资源来源ID")]
		public static readonly Property<double ? > WoLineSourceIdViewProperty = P<ProductFeedRecord>.RegisterView(e => e.WoLineSourceIdView, p => p.WorkOrder.Resource.SourceId);
		/// <summary>
		/// 资源SourceId
		/// </summary>
		public double ? WoLineSourceIdView
		{
			// The path WorkOrder.Resource.SourceId goes through two references, and the view keeps
			// a nullable double type.
			get { return GetProperty(WoLineSourceIdViewProperty); }
		}
		/// <summary>
		/// 计划数量
		/// </summary>
		[Label("计划数量")]
		public static readonly Property<decimal> PlanQtyProperty = P<ProductFeedRecord>.RegisterView(e => e.PlanQty, p => p.WorkOrder.PlanQty);
		/// <summary>
		/// 计划数量
		/// </summary>
		public decimal PlanQty
		{
			// PlanQty is registered with the path WorkOrder.PlanQty. It is not NeedQty or FeedQty
			// stored on this record.
			get { return GetProperty(PlanQtyProperty); }
		}
		/// <summary>
		/// 计划开始时间
		/// </summary>
		[Label("计划开始时间")]
		public static readonly Property<DateTime> PlanBeginDateProperty = P<ProductFeedRecord>.RegisterView(e => e.PlanBeginDate, p => p.WorkOrder.PlanBeginDate);
		/// <summary>
		/// 计划开始时间
		/// </summary>
		public DateTime PlanBeginDate
		{
			// The plan start and end dates both come from the linked work order, through the paths
			// WorkOrder.PlanBeginDate and WorkOrder.PlanEndDate.
			get { return GetProperty(PlanBeginDateProperty); }
		}
		/// <summary>
		/// 计划结束时间
		/// </summary>
		[Label("计划结束时间")]
		public static readonly Property<DateTime> PlanEndDateProperty = P<ProductFeedRecord>.RegisterView(e => e.PlanEndDate, p => p.WorkOrder.PlanEndDate);
		/// <summary>
		/// 计划结束时间
		/// </summary>
		public DateTime PlanEndDate
		{
			get { return GetProperty(PlanEndDateProperty); }
		}
		/// <summary>
		/// 产品编码
		/// </summary>
		[Label("产品编码")]
		public static readonly Property<string> ProductCodeProperty = P<ProductFeedRecord>.RegisterView(e => e.ProductCode, p => p.WorkOrder.Product.Code);
		/// <summary>
		/// 产品编码
		/// </summary>
		public string ProductCode
		{
			// The product views follow WorkOrder.Product, not Component. Product and component
			// data therefore come from different references.
			get { return GetProperty(ProductCodeProperty); }
		}
		/// <summary>
		/// 产品名称
		/// </summary>
		[Label("产品名称")]
		public static readonly Property<string> ProductNameProperty = P<ProductFeedRecord>.RegisterView(e => e.ProductName, p => p.WorkOrder.Product.Name);
		/// <summary>
		/// 产品名称
		/// </summary>
		public string ProductName
		{
			get { return GetProperty(ProductNameProperty); }
		}
		/// <summary>
		/// 产品单位
		/// </summary>
		[Label("产品单位")]
		public static readonly Property<string> ProductUnitProperty = P<ProductFeedRecord>.RegisterView(e => e.ProductUnit, p => p.WorkOrder.Product.Unit.Name);
		/// <summary>
		/// 产品单位
		/// </summary>
		public string ProductUnit
		{
			// This path goes three references deep: WorkOrder, then Product, then Unit, ending at
			// Unit.Name.
			get { return GetProperty(ProductUnitProperty); }
		}
		/// <summary>
		/// 组件编码
		/// </summary>
		[Label("组件编码")]
		public static readonly Property<string> ComponentCodeProperty = P<ProductFeedRecord>.RegisterView(e => e.ComponentCode, p => p.Component.Code);
		/// <summary>
		/// 组件编码
		/// </summary>
		public string ComponentCode
		{
			// The component views below use paths that start at Component, which is set through
			// ComponentId.
			get { return GetProperty(ComponentCodeProperty); }
		}
		/// <summary>
		/// 组件名称
		/// </summary>
		[Label("组件名称")]
		public static readonly Property<string> ComponentNameProperty = P<ProductFeedRecord>.RegisterView(e => e.ComponentName, p => p.Component.Name);
		/// <summary>
		/// 组件名称
		/// </summary>
		public string ComponentName
		{
			get { return GetProperty(ComponentNameProperty); }
		}
		/// <summary>
		/// 组件单位
		/// </summary>
		[Label("组件单位")]
		public static readonly Property<string> ComponentUnitProperty = P<ProductFeedRecord>.RegisterView(e => e.ComponentUnit, p => p.Component.Unit.Name);
		/// <summary>
		/// 组件单位
		/// </summary>
		public string ComponentUnit
		{
			// The path Component.Unit.Name goes through two references to reach the unit's name.
			get { return GetProperty(ComponentUnitProperty); }
		}
		/// <summary>
		/// 工序Id
		/// </summary>
		[Label("工序ID")]
		public static readonly Property<double> NoteProcessIdViewProperty = P<ProductFeedRecord>.RegisterView(e => e.NoteProcessIdView, p => p.ProductionNote.ProcessId);
		/// <summary>
		/// 工序Id
		/// </summary>
		public double NoteProcessIdView
		{
			// NoteProcessIdView is registered with the path ProductionNote.ProcessId and is typed
			// as a non-nullable double.
			get { return GetProperty(NoteProcessIdViewProperty); }
		}
        /// <summary>
        /// 审核人
        /// </summary>
        [Label("审核人")]
        public static readonly Property<string> ChecktorNameProperty = P<ProductFeedRecord>.RegisterView(e => e.ChecktorName, p => p.Checktor.Name);
        /// <summary>
        /// 审核人
        /// </summary>
        public string ChecktorName
        {
            // ChecktorName reads Checktor.Name through the path given at registration. It shares
            // the label 审核人 with ChecktorIdProperty and ChecktorProperty.
            get { return GetProperty(ChecktorNameProperty); }
        }

        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineNameViewProperty = P<ProductFeedRecord>.RegisterView(e => e.MachineNameView, p => p.ProductionNote.Machine.Name);
        /// <summary>
        /// 机台号
        /// </summary>
        public string MachineNameView
        {
            // The machine name comes from the path ProductionNote.Machine.Name, through the
            // production note rather than the work order.
            get { return GetProperty(MachineNameViewProperty); }
        }
        #endregion
	}
	
	/// <summary>
	/// Holds the metadata setup for ProductFeedRecord. Because the class is internal, it is visible
	/// only inside its own assembly.
	/// </summary>
	internal class ProductFeedRecordConfig : EntityConfig<ProductFeedRecord>
	{
		protected override void ConfigMeta()
		{
			// MapAllProperties maps every registered property to table MES_ProFeed_Record. The
			// following line then sets the ContractNo column alone, giving it a length of 200.
			Meta.MapTable("MES_ProFeed_Record").MapAllProperties();
			Meta.Property(ProductFeedRecord.ContractNoProperty).MapColumn().HasLength(200);
		
			// Phantom support is enabled as the last step of ConfigMeta, after the table and
			// column mapping.
			Meta.EnablePhantoms();
		}
	}
}
