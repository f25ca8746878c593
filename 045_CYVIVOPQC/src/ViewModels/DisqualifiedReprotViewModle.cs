/*
 * Models the header row of the failed-inspection report as seventeen text fields plus a numeric
 * DataId, each a static registered Property with a wrapper over GetProperty and SetProperty. The
 * header also holds a Details list of DisqualifiedDtlViewModle rows. ConditionQueryType names
 * DisqualifiedReprotViewModleCriteria as the condition query type for this root entity. Unlike the
 * detail model, no ColumnOrder attributes are set, so no field order is fixed by attributes in
 * this class.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.PQC.ViewModels
{
	/// <summary>
	/// 检验不合格报表ViewModle
	/// </summary>
	[Serializable]
	[RootEntity]
	[ConditionQueryType(typeof(DisqualifiedReprotViewModleCriteria))]
  [Label("检验不合格报表")]
	public class DisqualifiedReprotViewModle:ViewModel
	{
		
		/// <summary>
		/// The inspection date is held as a string, so sorting or filtering on this field compares
		/// characters, not calendar values, unless it is parsed first.
		/// </summary>
		[Label("检验日期")]
		public static readonly Property<string> DateInspProperty = P<DisqualifiedReprotViewModle>.Register(e => e.DateInsp);
		public string DateInsp
		{
			get{ return GetProperty(DateInspProperty);}
			set{ SetProperty(DateInspProperty, value);}
		}
		[Label("检验单号")]
		public static readonly Property<string> InspNoProperty = P<DisqualifiedReprotViewModle>.Register(e => e.InspNo);
		public string InspNo
		{
			get{ return GetProperty(InspNoProperty);}
			set{ SetProperty(InspNoProperty, value);}
		}
		[Label("检验类型")]
		public static readonly Property<string> InspectionTypeProperty = P<DisqualifiedReprotViewModle>.Register(e => e.InspectionType);
		public string InspectionType
		{
			get{ return GetProperty(InspectionTypeProperty);}
			set{ SetProperty(InspectionTypeProperty, value);}
		}
		[Label("工单")]
		public static readonly Property<string> WorkOrderProperty = P<DisqualifiedReprotViewModle>.Register(e => e.WorkOrder);
		public string WorkOrder
		{
			get{ return GetProperty(WorkOrderProperty);}
			set{ SetProperty(WorkOrderProperty, value);}
		}
		[Label("生产部门")]
		public static readonly Property<string> ProductionDepartmentProperty = P<DisqualifiedReprotViewModle>.Register(e => e.ProductionDepartment);
		public string ProductionDepartment
		{
			get{ return GetProperty(ProductionDepartmentProperty);}
			set{ SetProperty(ProductionDepartmentProperty, value);}
		}
		[Label("生产车间")]
		public static readonly Property<string> ProductionWorkshopProperty = P<DisqualifiedReprotViewModle>.Register(e => e.ProductionWorkshop);
		public string ProductionWorkshop
		{
			get{ return GetProperty(ProductionWorkshopProperty);}
			set{ SetProperty(ProductionWorkshopProperty, value);}
		}
		[Label("产品编码")]
		public static readonly Property<string> ProductCodeProperty = P<DisqualifiedReprotViewModle>.Register(e => e.ProductCode);
		public string ProductCode
		{
			get{ return GetProperty(ProductCodeProperty);}
			set{ SetProperty(ProductCodeProperty, value);}
		}
		[Label("产品名称")]
		public static readonly Property<string> ProductNameProperty = P<DisqualifiedReprotViewModle>.Register(e => e.ProductName);
		public string ProductName
		{
			get{ return GetProperty(ProductNameProperty);}
			set{ SetProperty(ProductNameProperty, value);}
		}
		[Label("产品机型")]
		public static readonly Property<string> ProductModelProperty = P<DisqualifiedReprotViewModle>.Register(e => e.ProductModel);
		public string ProductModel
		{
			get{ return GetProperty(ProductModelProperty);}
			set{ SetProperty(ProductModelProperty, value);}
		}
		[Label("产品规格")]
		public static readonly Property<string> ProductSpecProperty = P<DisqualifiedReprotViewModle>.Register(e => e.ProductSpec);
		public string ProductSpec
		{
			get{ return GetProperty(ProductSpecProperty);}
			set{ SetProperty(ProductSpecProperty, value);}
		}
		[Label("工序")]
		public static readonly Property<string> ProcessProperty = P<DisqualifiedReprotViewModle>.Register(e => e.Process);
		public string Process
		{
			get{ return GetProperty(ProcessProperty);}
			set{ SetProperty(ProcessProperty, value);}
		}
		/// <summary>
		/// The quantity fields are text, so a plain sort puts "10" before "9". Derived figures like
		/// a defect rate of DefectiveQuantity over SamplingQuantity need both parsed to numbers
		/// first.
		/// </summary>
		[Label("生产总数")]
		public static readonly Property<string> TotalProductionProperty = P<DisqualifiedReprotViewModle>.Register(e => e.TotalProduction);
		public string TotalProduction
		{
			get{ return GetProperty(TotalProductionProperty);}
			set{ SetProperty(TotalProductionProperty, value);}
		}
		[Label("抽检数量")]
		public static readonly Property<string> SamplingQuantityProperty = P<DisqualifiedReprotViewModle>.Register(e => e.SamplingQuantity);
		public string SamplingQuantity
		{
			get{ return GetProperty(SamplingQuantityProperty);}
			set{ SetProperty(SamplingQuantityProperty, value);}
		}
		/// <summary>
		/// Nothing here checks that DefectiveQuantity stays at or below SamplingQuantity or
		/// TotalProduction, since all three are unparsed strings.
		/// </summary>
		[Label("不良数量")]
		public static readonly Property<string> DefectiveQuantityProperty = P<DisqualifiedReprotViewModle>.Register(e => e.DefectiveQuantity);
		public string DefectiveQuantity
		{
			get{ return GetProperty(DefectiveQuantityProperty);}
			set{ SetProperty(DefectiveQuantityProperty, value);}
		}
		[Label("检验人")]
		public static readonly Property<string> InspectorProperty = P<DisqualifiedReprotViewModle>.Register(e => e.Inspector);
		public string Inspector
		{
			get{ return GetProperty(InspectorProperty);}
			set{ SetProperty(InspectorProperty, value);}
		}
		[Label("创建人")]
		public static readonly Property<string> CreatorProperty = P<DisqualifiedReprotViewModle>.Register(e => e.Creator);
		public string Creator
		{
			get{ return GetProperty(CreatorProperty);}
			set{ SetProperty(CreatorProperty, value);}
		}
		/// <summary>
		/// CreateTime is text as well, so its format is whatever the code filling it writes.
		/// </summary>
		[Label("创建时间")]
		public static readonly Property<string> CreateTimeProperty = P<DisqualifiedReprotViewModle>.Register(e => e.CreateTime);
		public string CreateTime
		{
			get{ return GetProperty(CreateTimeProperty);}
			set{ SetProperty(CreateTimeProperty, value);}
		}
		/// <summary>
		/// DataId is the only non-string scalar. As a double it holds whole numbers exactly only up
		/// to 2^53 (9,007,199,254,740,992), and ids larger than that round.
		/// </summary>
		[Label("单据Id")]
		public static readonly Property<double> DataIdProperty = P<DisqualifiedReprotViewModle>.Register(e => e.DataId);
		public double DataId
		{
			get{ return GetProperty(DataIdProperty);}
			set{ SetProperty(DataIdProperty, value);}
		}


        #region **列表**
        [Label("明细")]
        public static readonly ListProperty<EntityList<DisqualifiedDtlViewModle>> DetailsProperty = P<DisqualifiedReprotViewModle>.RegisterList(e => e.Details);
        /// <summary>
        /// There is no setter, so callers work on the list returned by GetLazyList and cannot
        /// assign a new list.
        /// </summary>
        public EntityList<DisqualifiedDtlViewModle> Details { get { return GetLazyList(DetailsProperty); } }
        #endregion**/列表**
	}
}
