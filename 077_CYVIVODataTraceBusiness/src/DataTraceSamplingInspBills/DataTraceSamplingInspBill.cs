/*
 * Describes one traced process-inspection record as a root entity. It links to a trace main data
 * record and to the source sampling inspection bill, and optionally to a process, an inspector and
 * a production resource. Item, work-order and inspection-standard details are kept as plain values
 * beside those links. Each field is a static descriptor registered through
 * P<DataTraceSamplingInspBill>, and its instance accessor reads and writes through the base
 * class's GetProperty, GetRefId or GetRefEntity, so the class declares no ordinary instance
 * fields. Inspection values and inspection items sit below it as two child lists, and the bill
 * prints through DataTraceSamplingInspBillPrintable.
 */
using CYVIVO;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using System;
using CYVIVO.Common;
using CYVIVO.Common.Employees;
using CYVIVO.Items;
using CYVIVO.PQC.SamplingInspBills;
using CYVIVO.Tech.Processs;
using CYVIVO.Resources.WipResources;
using System.Linq.Expressions;
using Elsa.Attributes;
using CYVIVO.Common.Prints;
using CYVIVO.DataTrace;
using Elsa.Services.Models;
using CYVIVO.DataTrace.Business.DataTracePreMaterialOrders;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.Core.Common;
using CYVIVO.Domain.Validation;

namespace CYVIVO.DataTrace.Business.DataTraceSamplingInspBills
{
    /// <summary>
    /// 主表：追溯-过程检验记录
    /// </summary>
    [Serializable]
    [LabelAttribute("追溯-过程检验记录")]
    [RootEntity]
    [BillPrintable(typeof(DataTraceSamplingInspBillPrintable))]
    public class DataTraceSamplingInspBill : DataTraceAuditBase
    {                
        #region//外键属性

        #region TraceMainDataId 追溯主数据 ID

        /// <summary>
		/// 属性定义
		/// </summary>
        [LabelAttribute("追溯主数据")]
		public static readonly IRefIdProperty TraceMainDataIdProperty = P<DataTraceSamplingInspBill>.RegisterRefId<double>(e => e.TraceMainDataId, ReferenceType.Default);

		/// <summary>
		/// 追溯主数据 ID (红色字段)
		/// </summary>
		public double TraceMainDataId
		{
			// The id is cast to a non-nullable double, so if GetRefId yields null for an unlinked
			// record, the cast throws instead of returning zero.
			get	{	return (double)GetRefId(TraceMainDataIdProperty);	}
			// Writing goes through SetRefId on the same descriptor that TraceMainDataProperty was
			// registered against, so the id and the entity accessor below describe one link.
			set	{	SetRefId(TraceMainDataIdProperty, value);	}
		}

        #endregion //TraceMainDataId

        #region TraceMainData 追溯主数据

        /// <summary>
        /// 属性定义
        /// </summary>
        public static readonly RefEntityProperty<TraceMainData> TraceMainDataProperty = P<DataTraceSamplingInspBill>.RegisterRef(e => e.TraceMainData, TraceMainDataIdProperty);

        /// <summary>
        /// 追溯主数据
        /// </summary>
        public TraceMainData TraceMainData
        {
            // The entity accessor has no id of its own; it resolves through
            // TraceMainDataIdProperty, which was handed to RegisterRef.
            get { return GetRefEntity(TraceMainDataProperty); }
            // This link's id is the column that DataTraceSamplingInspBillConfig indexes, and it is
            // the value the activity list queryer passes to the controller to fetch one trace's
            // records.
            set { SetRefEntity(TraceMainDataProperty, value); }
        }

        #endregion //TraceMainData

        #endregion //外键属性

        #region//属性

        #region DocumentNo 文件编号

        /// <summary>
		/// 属性定义
		/// </summary>
        [LabelAttribute("文件编号")]
		public static readonly Property<string> DocumentNoProperty = P<DataTraceSamplingInspBill>.Register(e => e.DocumentNo);
		/// <summary>
		/// 文件编号
		/// </summary>
		public string DocumentNo
		{
			// DocumentNo is a free string; this class applies no format, length or uniqueness
			// check to it.
			get { return GetProperty(DocumentNoProperty); }
			set	{	SetProperty(DocumentNoProperty, value);	}
		}

		#endregion //DocumentNo

		#region No 抽检单号

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("抽检单号")]
		public static readonly Property<string> NoProperty = P<DataTraceSamplingInspBill>.Register(e => e.No);

		/// <summary>
		/// 抽检单号
		/// </summary>
		public string No
		{
			// No is a plain string; nothing here copies it from, or checks it against, the linked
			// SamplingInspBill.
			get { return GetProperty(NoProperty); }
			set { SetProperty(NoProperty, value); }
		}

		#endregion //No

		#endregion //属性

		#region//外键属性

		#region SamplingInspBillId 过程检验单 ID

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("过程检验单")]
		public static readonly IRefIdProperty SamplingInspBillIdProperty = P<DataTraceSamplingInspBill>.RegisterRefId<double>(e => e.SamplingInspBillId, ReferenceType.Default);

		/// <summary>
		/// 过程检验单 ID (红色字段)
		/// </summary>
		public double SamplingInspBillId
		{
			// Non-nullable like TraceMainDataId, so reading this link through the double cast
			// assumes a source bill id is present.
			get { return (double)GetRefId(SamplingInspBillIdProperty); }
			set { SetRefId(SamplingInspBillIdProperty, value); }
		}

		#endregion //SamplingInspBillId

		#region SamplingInspBill 过程检验单

		/// <summary>
		/// 属性定义
		/// </summary>
		public static readonly RefEntityProperty<SamplingInspBill> SamplingInspBillProperty = P<DataTraceSamplingInspBill>.RegisterRef(e => e.SamplingInspBill, SamplingInspBillIdProperty);

		/// <summary>
		/// 过程检验单
		/// </summary>
		public SamplingInspBill SamplingInspBill
		{
			// The SamplingInspBill is a separate referenced entity reached through its id
			// descriptor; it is not one of the two child lists at the end of this class.
			get { return GetRefEntity(SamplingInspBillProperty); }
			set { SetRefEntity(SamplingInspBillProperty, value); }
		}

		#endregion //SamplingInspBill

		#region ProcessId 工序 ID

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("工序")]
		public static readonly IRefIdProperty ProcessIdProperty = P<DataTraceSamplingInspBill>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Default);

		/// <summary>
		/// 工序 ID (红色字段)
		/// </summary>
		public double? ProcessId
		{
			// ProcessId is nullable, so a record may have no process; the cast to double? then
			// gives null instead of throwing, and InspectorId and ResourceId follow the same
			// pattern.
			get { return (double?)GetRefId(ProcessIdProperty); }
			set { SetRefId(ProcessIdProperty, value); }
		}

		#endregion //ProcessId

		#region Process 工序

		/// <summary>
		/// 属性定义
		/// </summary>
		public static readonly RefEntityProperty<Process> ProcessProperty = P<DataTraceSamplingInspBill>.RegisterRef(e => e.Process, ProcessIdProperty);

		/// <summary>
		/// 工序
		/// </summary>
		public Process Process
		{
			// Process resolves through ProcessIdProperty; ProcessIndex further down is stored on
			// its own and is not read from this entity here.
			get { return GetRefEntity(ProcessProperty); }
			set { SetRefEntity(ProcessProperty, value); }
		}

		#endregion //Process

		#region SamplingQty 抽检数量

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("抽检数量")]
		public static readonly Property<decimal?> SamplingQtyProperty = P<DataTraceSamplingInspBill>.Register(e => e.SamplingQty);
		/// <summary>
		/// 抽检数量
		/// </summary>
		public decimal? SamplingQty
		{
			// As a nullable decimal, SamplingQty keeps "not recorded" (null) apart from a recorded
			// zero; no range check is made here, so this class does not reject a negative value.
			get { return GetProperty(SamplingQtyProperty); }
			set	{	SetProperty(SamplingQtyProperty, value);	}
		}

		#endregion //SamplingQty

		#region InspectionResult 检验结果

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("检验结果")]
		public static readonly Property<InspectionResult?> InspectionResultProperty =
		P<DataTraceSamplingInspBill>.Register(e => e.InspectionResult);
		/// <summary>
		/// 检验结果
		/// </summary>
		public InspectionResult? InspectionResult
		{
			// A null InspectionResult means no result is recorded, which is separate from every
			// value the InspectionResult enum defines.
			get { return GetProperty(InspectionResultProperty); }
			set	{	SetProperty(InspectionResultProperty, value);	}
		}

		#endregion //InspectionResult

		#region InspectDate 检验时间

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("检验时间")]
		public static readonly Property<DateTime> InspectDateProperty = P<DataTraceSamplingInspBill>.Register(e => e.InspectDate);
		/// <summary>
		/// 检验时间
		/// </summary>
		public DateTime InspectDate
		{
			// InspectDate is a non-nullable DateTime, so unlike the nullable fields it cannot
			// express "not set" with null.
			get { return GetProperty(InspectDateProperty); }
			set	{	SetProperty(InspectDateProperty, value);	}
		}

		#endregion //InspectDate

		#region InspectorId 检验员 ID

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("检验员")]
		public static readonly IRefIdProperty InspectorIdProperty = P<DataTraceSamplingInspBill>.RegisterRefId<double>(e => e.InspectorId, ReferenceType.Default);

		/// <summary>
		/// 检验员 ID (红色字段)
		/// </summary>
		public double? InspectorId
		{
			// The inspector link is optional like ProcessId, and it points to an Employee.
			get { return (double?)GetRefId(InspectorIdProperty); }
			set { SetRefId(InspectorIdProperty, value); }
		}

		#endregion //InspectorId

		#region Inspector 检验员

		/// <summary>
		/// 属性定义
		/// </summary>
		public static readonly RefEntityProperty<Employee> InspectorProperty = P<DataTraceSamplingInspBill>.RegisterRef(e => e.Inspector, InspectorIdProperty);

		/// <summary>
		/// 检验员
		/// </summary>
		public Employee Inspector
		{
			// The inspector is resolved from InspectorIdProperty as an Employee entity.
			get { return GetRefEntity(InspectorProperty); }
			set { SetRefEntity(InspectorProperty, value); }
		}

		#endregion //Inspector

		#region ResourceId 生产部门 ID

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("生产部门")]
		public static readonly IRefIdProperty ResourceIdProperty = P<DataTraceSamplingInspBill>.RegisterRefId<double>(e => e.ResourceId, ReferenceType.Default);

		/// <summary>
		/// 生产部门 ID (红色字段)
		/// </summary>
		public double? ResourceId
		{
			// The production resource link is optional; ResourceName below is a separately stored
			// string and is not computed from this link.
			get { return (double?)GetRefId(ResourceIdProperty); }
			set { SetRefId(ResourceIdProperty, value); }
		}

		#endregion //ResourceId

		#region Resource 生产部门

		/// <summary>
		/// 属性定义
		/// </summary>
		public static readonly RefEntityProperty<WipResource> ResourceProperty = P<DataTraceSamplingInspBill>.RegisterRef(e => e.Resource, ResourceIdProperty);

		/// <summary>
		/// 生产部门
		/// </summary>
		public WipResource Resource
		{
			get { return GetRefEntity(ResourceProperty); }
			set { SetRefEntity(ResourceProperty, value); }
		}

		#endregion //Resource

		#region ResourceName 生产部门

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("生产部门")]
		public static readonly Property<string> ResourceNameProperty = P<DataTraceSamplingInspBill>.Register(e => e.ResourceName);
		/// <summary>
		/// 生产部门
		/// </summary>
		public string ResourceName
		{
			// ResourceName carries the same label as the Resource link, but this class never
			// copies the resource's name into it, so the two are set independently.
			get { return GetProperty(ResourceNameProperty); }
			set	{	SetProperty(ResourceNameProperty, value);	}
		}

		#endregion //ResourceName

		#region ItemId 物料 ID

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<DataTraceSamplingInspBill>.RegisterRefId<double>(e => e.ItemId);

		/// <summary>
		/// 物料 ID (红色字段)
		/// </summary>
		public double ItemId
		{
			// ItemId is non-nullable like TraceMainDataId. Unlike the other references, its
			// descriptor is registered without the ReferenceType.Default argument, so whatever
			// RegisterRefId uses when that argument is omitted applies.
			get { return (double)GetRefId(ItemIdProperty); }
			set { SetRefId(ItemIdProperty, value); }
		}

		#endregion //ItemId

		#region Item 物料

		/// <summary>
		/// 属性定义
		/// </summary>
		public static readonly RefEntityProperty<Item> ItemProperty = P<DataTraceSamplingInspBill>.RegisterRef(e => e.Item, ItemIdProperty);

		/// <summary>
		/// 物料
		/// </summary>
		public Item Item
		{
			// Item is resolved through ItemIdProperty; the code, name and model strings that
			// follow are stored beside it, and nothing in this class refreshes them from Item.
			get { return GetRefEntity(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}

		#endregion //Item

		#region ItemCode 物料编码

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("产品编码")]
		public static readonly Property<string> ItemCodeProperty = P<DataTraceSamplingInspBill>.Register(e => e.ItemCode);
		/// <summary>
		/// 物料编码
		/// </summary>
		public string ItemCode
		{
			// The label says product code while the region says item code; either way the value is
			// a stored string beside ItemId.
			get { return GetProperty(ItemCodeProperty); }
			set	{	SetProperty(ItemCodeProperty, value);	}
		}

		#endregion //ItemCode

		#region ItemName 物料名称

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("产品名称")]
		public static readonly Property<string> ItemNameProperty = P<DataTraceSamplingInspBill>.Register(e => e.ItemName);
		/// <summary>
		/// 物料名称
		/// </summary>
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
			set	{	SetProperty(ItemNameProperty, value);	}
		}

		#endregion //ItemName

		#region ItemModel 物料型号

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("产品型号")]
		public static readonly Property<string> ItemModelProperty = P<DataTraceSamplingInspBill>.Register(e => e.ItemModel);
		/// <summary>
		/// 物料型号
		/// </summary>
		public string ItemModel
		{
			// ItemModel, ProductModelCode and ProductModelName are descriptive strings with no
			// link property, so no referenced entity stands behind them here.
			get { return GetProperty(ItemModelProperty); }
			set	{	SetProperty(ItemModelProperty, value);	}
		}

		#endregion //ItemModel

		#region ProductModelCode 产品机型编码

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("产品机型编码")]
		public static readonly Property<string> ProductModelCodeProperty = P<DataTraceSamplingInspBill>.Register(e => e.ProductModelCode);
		/// <summary>
		/// 产品机型编码
		/// </summary>
		public string ProductModelCode
		{
			get { return GetProperty(ProductModelCodeProperty); }
			set	{	SetProperty(ProductModelCodeProperty, value);	}
		}

		#endregion //ProductModelCode

		#region ProductModelName 产品机型名称

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("产品机型名称")]
		public static readonly Property<string> ProductModelNameProperty = P<DataTraceSamplingInspBill>.Register(e => e.ProductModelName);
		/// <summary>
		/// 产品机型名称
		/// </summary>
		public string ProductModelName
		{
			get { return GetProperty(ProductModelNameProperty); }
			set	{	SetProperty(ProductModelNameProperty, value);	}
		}

		#endregion //ProductModelName

		#region ErpWorkOrderNo 生产订单号

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("生产订单号")]
		public static readonly Property<string> ErpWorkOrderNoProperty = P<DataTraceSamplingInspBill>.Register(e => e.ErpWorkOrderNo);
		/// <summary>
		/// 生产订单号
		/// </summary>
		public string ErpWorkOrderNo
		{
			// The work order number and line number are both held as text, so when compared as
			// strings, line "10" sorts before line "2".
			get { return GetProperty(ErpWorkOrderNoProperty); }
			set	{	SetProperty(ErpWorkOrderNoProperty, value);	}
		}

		#endregion //ErpWorkOrderNo

		#region ErpWorkOrderLineNo 生产订单行号

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("生产订单行号")]
		public static readonly Property<string> ErpWorkOrderLineNoProperty = P<DataTraceSamplingInspBill>.Register(e => e.ErpWorkOrderLineNo);
		/// <summary>
		/// 生产订单行号
		/// </summary>
		public string ErpWorkOrderLineNo
		{
			get { return GetProperty(ErpWorkOrderLineNoProperty); }
			set	{	SetProperty(ErpWorkOrderLineNoProperty, value);	}
		}

		#endregion //ErpWorkOrderLineNo

		#region PlanQty 生产数量

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("生产数量")]
		public static readonly Property<decimal?> PlanQtyProperty = P<DataTraceSamplingInspBill>.Register(e => e.PlanQty);
		/// <summary>
		/// 生产数量
		/// </summary>
		public decimal? PlanQty
		{
			// PlanQty is nullable like SamplingQty, and no rule here requires SamplingQty to be at
			// most PlanQty.
			get { return GetProperty(PlanQtyProperty); }
			set	{	SetProperty(PlanQtyProperty, value);	}
		}

		#endregion //PlanQty

		#region CategoryName 分类检验标准

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("分类检验标准名称")]
		public static readonly Property<string> CategoryNameProperty = P<DataTraceSamplingInspBill>.Register(e => e.CategoryName);
		/// <summary>
		/// 分类检验标准名称
		/// </summary>
		public string CategoryName
		{
			// The standard fields form two pairs: category standard (CategoryName,
			// CategoryVersion) and item standard (ItemInspectionName, ItemInspectionVersion). All
			// four are independent strings with no link to a standard entity.
			get { return GetProperty(CategoryNameProperty); }
			set	{	SetProperty(CategoryNameProperty, value);	}
		}

		#endregion //CategoryName

		#region ItemInspectionName 物料检验标准

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("物料检验标准名称")]
		public static readonly Property<string> ItemInspectionNameProperty = P<DataTraceSamplingInspBill>.Register(e => e.ItemInspectionName);
		/// <summary>
		/// 物料检验标准名称
		/// </summary>
		public string ItemInspectionName
		{
			get { return GetProperty(ItemInspectionNameProperty); }
			set	{	SetProperty(ItemInspectionNameProperty, value);	}
		}

		#endregion //ItemInspectionName

		#region CategoryVersion 分类检验标准版次

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("分类检验标准版本")]
		public static readonly Property<string> CategoryVersionProperty = P<DataTraceSamplingInspBill>.Register(e => e.CategoryVersion);
		/// <summary>
		/// 分类检验标准版本
		/// </summary>
		public string CategoryVersion
		{
			// A version is kept as text exactly as given, so a value such as "A1" is not parsed or
			// ordered numerically here.
			get { return GetProperty(CategoryVersionProperty); }
			set	{	SetProperty(CategoryVersionProperty, value);	}
		}

		#endregion //CategoryVersion

		#region ItemInspectionVersion 物料检验标准版次

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("物料检验标准版本")]
		public static readonly Property<string> ItemInspectionVersionProperty = P<DataTraceSamplingInspBill>.Register(e => e.ItemInspectionVersion);
		/// <summary>
		/// 物料检验标准版本
		/// </summary>
		public string ItemInspectionVersion
		{
			get { return GetProperty(ItemInspectionVersionProperty); }
			set	{	SetProperty(ItemInspectionVersionProperty, value);	}
		}

		#endregion //ItemInspectionVersion

		#region InspectionBasis 抽检大纲

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("检验依据")]
		public static readonly Property<string> InspectionBasisProperty = P<DataTraceSamplingInspBill>.Register(e => e.InspectionBasis);
		/// <summary>
		/// 抽检大纲
		/// </summary>
		public string InspectionBasis
		{
			// The region calls this field a sampling outline while its label calls it inspection
			// basis; either way it is stored as a plain string.
			get { return GetProperty(InspectionBasisProperty); }
			set	{	SetProperty(InspectionBasisProperty, value);	}
		}

		#endregion //InspectionBasis

		#region EngVersion 英文版次

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("英文版本")]
		public static readonly Property<string> EngVersionProperty = P<DataTraceSamplingInspBill>.Register(e => e.EngVersion);
		/// <summary>
		/// 英文版次
		/// </summary>
		public string EngVersion
		{
			// EngVersion is one more independent version string, kept alongside the two standard
			// versions.
			get { return GetProperty(EngVersionProperty); }
			set	{	SetProperty(EngVersionProperty, value);	}
		}

		#endregion //EngVersion

		#region ProcessIndex 工序顺序

		/// <summary>
		/// 属性定义
		/// </summary>
		[LabelAttribute("工序顺序")]
		public static readonly Property<int> ProcessIndexProperty =
		P<DataTraceSamplingInspBill>.Register(e => e.ProcessIndex);
		/// <summary>
		/// 工序顺序
		/// </summary>
		public int ProcessIndex
		{
			// ProcessIndex is a non-nullable int held apart from ProcessId, so it can carry a
			// value even when no Process is linked.
			get { return GetProperty(ProcessIndexProperty); }
			set	{	SetProperty(ProcessIndexProperty, value);	}
		}

		#endregion //ProcessIndex

		#endregion //属性

		#region//列表属性

		#region ValueList 子表检验值记录集合

		/// <summary>
		/// 列表定义
		/// </summary>
		[LabelAttribute("子表检验值记录集合")]
		public static readonly ListProperty<EntityList<DataTraceSamplingInspBillValue>> ValueListProperty =
		P<DataTraceSamplingInspBill>.RegisterList(e => e.ValueList);
		/// <summary>
		/// 子表检验值记录集合
		/// </summary>
		public EntityList<DataTraceSamplingInspBillValue> ValueList
		{
			// There is no setter; GetLazyList supplies the list, and child value rows are added or
			// removed through the returned EntityList instead of by assigning a new one.
			get { return GetLazyList(ValueListProperty); }
		}

		#endregion //ValueList

		#region DetailList 子表记录检验项目集合

		/// <summary>
		/// 列表定义
		/// </summary>
		[LabelAttribute("子表记录检验项目集合")]
		public static readonly ListProperty<EntityList<DataTraceSamplingInspBillDtl>> DetailListProperty =
		P<DataTraceSamplingInspBill>.RegisterList(e => e.DetailList);
		/// <summary>
		/// 子表记录检验项目集合
		/// </summary>
		public EntityList<DataTraceSamplingInspBillDtl> DetailList
		{
			// DetailList follows the same pattern for inspection item rows; it holds
			// DataTraceSamplingInspBillDtl children, while ValueList holds
			// DataTraceSamplingInspBillValue children.
			get { return GetLazyList(DetailListProperty); }
		}

		#endregion //DetailList
			
		#endregion //列表属性
    }
}
