/*
 * Defines a persistable report row holding an item's id, code and name, a nullable year, a
 * quantity type and twelve decimal month amounts. Every value lives in a managed property
 * registered on the class, and each accessor reads or writes through that registration instead of
 * a field. ForecastOrderForeConfig maps these properties onto table APS_FORECAST_FORE. The
 * ConditionQueryType attribute ties the entity to ForecastOrderForeCriteria, whose Fetch hands the
 * query to ForecastReportController.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

using CYVIVO.APS.Kitting.ForecastReports.Enums;

namespace CYVIVO.APS.Kitting.ForecastReports
{
	/// <summary>
	/// 预测订单冲销明细(EditableRoot)
	/// </summary>
	[Serializable]  
	[RootEntity]
	[ConditionQueryType(typeof(ForecastOrderForeCriteria))]
	[Label("预测订单冲销明细")]
	public class ForecastOrderFore : DataEntity
	{	
		/// <summary>
		/// 物料ID
		/// </summary>		
		[Label("物料ID")]
		public static readonly Property<double> ItemIdProperty = P<ForecastOrderFore>.Register(e => e.ItemId);
		/// <summary>
		/// 物料ID
		/// </summary>
		public double ItemId
		{
			// ItemId is a double, the same type ForecastDayDao uses for item ids, so values can be
			// compared with those lists without conversion.
			get { return GetProperty(ItemIdProperty); }
			set { SetProperty(ItemIdProperty, value); }
		}
			
		/// <summary>
		/// 物料编码
		/// </summary>		
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<ForecastOrderFore>.Register(e => e.ItemCode);
		/// <summary>
		/// 物料编码
		/// </summary>
		public string ItemCode
		{
			// Code and name are stored on the row itself beside ItemId, and
			// ForecastOrderForeCriteria carries properties with the same two names for its query.
			get { return GetProperty(ItemCodeProperty); }
			set { SetProperty(ItemCodeProperty, value); }
		}
			
		/// <summary>
		/// 物料名称
		/// </summary>		
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<ForecastOrderFore>.Register(e => e.ItemName);
		/// <summary>
		/// 物料名称
		/// </summary>
		public string ItemName
		{
			// ItemName, like ItemCode, is a plain string that may be null; no length or format is
			// enforced in this class.
			get { return GetProperty(ItemNameProperty); }
			set { SetProperty(ItemNameProperty, value); }
		}
			
		/// <summary>
		/// 年
		/// </summary>		
		[Label("年")]
		public static readonly Property<int?> YearProperty = P<ForecastOrderFore>.Register(e => e.Year);
		/// <summary>
		/// 年
		/// </summary>
		public int? Year
		{
			// Year is int?, so null is a legal value here, while every month amount below is a
			// non-nullable decimal and can never be null.
			get { return GetProperty(YearProperty); }
			set { SetProperty(YearProperty, value); }
		}
			
		/// <summary>
		/// 项目
		/// </summary>		
		[Label("项目")]
		public static readonly Property<ReportQtyType> QtyTypeProperty = P<ForecastOrderFore>.Register(e => e.QtyType);
		/// <summary>
		/// 项目
		/// </summary>
		public ReportQtyType QtyType
		{
			// The quantity type is a ReportQtyType enum value; it labels which kind of quantity
			// this row's twelve month amounts carry.
			get { return GetProperty(QtyTypeProperty); }
			set { SetProperty(QtyTypeProperty, value); }
		}
			
		/// <summary>
		/// 第一月
		/// </summary>		
		[Label("第一月")]
		public static readonly Property<decimal> FirstMonthProperty = P<ForecastOrderFore>.Register(e => e.FirstMonth);
		/// <summary>
		/// 第一月
		/// </summary>
		public decimal FirstMonth
		{
			// The twelve month amounts are independent properties: nothing in this class sums them
			// or checks one against another, and MapAllProperties gives each its own column.
			get { return GetProperty(FirstMonthProperty); }
			// Writing goes through SetProperty with the registered property rather than a field,
			// so the framework records the new value; every setter in the class follows this
			// pattern.
			set { SetProperty(FirstMonthProperty, value); }
		}
			
		/// <summary>
		/// 第二月
		/// </summary>		
		[Label("第二月")]
		public static readonly Property<decimal> SecondMonthProperty = P<ForecastOrderFore>.Register(e => e.SecondMonth);
		/// <summary>
		/// 第二月
		/// </summary>
		public decimal SecondMonth
		{
			get { return GetProperty(SecondMonthProperty); }
			set { SetProperty(SecondMonthProperty, value); }
		}
			
		/// <summary>
		/// 第三月
		/// </summary>		
		[Label("第三月")]
		public static readonly Property<decimal> ThirdMonthProperty = P<ForecastOrderFore>.Register(e => e.ThirdMonth);
		/// <summary>
		/// 第三月
		/// </summary>
		public decimal ThirdMonth
		{
			get { return GetProperty(ThirdMonthProperty); }
			set { SetProperty(ThirdMonthProperty, value); }
		}
			
		/// <summary>
		/// 第四月
		/// </summary>		
		[Label("第四月")]
		public static readonly Property<decimal> FourthMonthProperty = P<ForecastOrderFore>.Register(e => e.FourthMonth);
		/// <summary>
		/// 第四月
		/// </summary>
		public decimal FourthMonth
		{
			get { return GetProperty(FourthMonthProperty); }
			set { SetProperty(FourthMonthProperty, value); }
		}
			
		/// <summary>
		/// 第五月
		/// </summary>		
		[Label("第五月")]
		public static readonly Property<decimal> FifthMonthProperty = P<ForecastOrderFore>.Register(e => e.FifthMonth);
		/// <summary>
		/// 第五月
		/// </summary>
		public decimal FifthMonth
		{
			get { return GetProperty(FifthMonthProperty); }
			set { SetProperty(FifthMonthProperty, value); }
		}
			
		/// <summary>
		/// 第六月
		/// </summary>		
		[Label("第六月")]
		public static readonly Property<decimal> SixthMonthProperty = P<ForecastOrderFore>.Register(e => e.SixthMonth);
		/// <summary>
		/// 第六月
		/// </summary>
		public decimal SixthMonth
		{
			get { return GetProperty(SixthMonthProperty); }
			set { SetProperty(SixthMonthProperty, value); }
		}
			
		/// <summary>
		/// 第七月
		/// </summary>		
		[Label("第七月")]
		public static readonly Property<decimal> SeventhMonthProperty = P<ForecastOrderFore>.Register(e => e.SeventhMonth);
		/// <summary>
		/// 第七月
		/// </summary>
		public decimal SeventhMonth
		{
			get { return GetProperty(SeventhMonthProperty); }
			set { SetProperty(SeventhMonthProperty, value); }
		}
			
		/// <summary>
		/// 第八月
		/// </summary>		
		[Label("第八月")]
		public static readonly Property<decimal> EighthMonthProperty = P<ForecastOrderFore>.Register(e => e.EighthMonth);
		/// <summary>
		/// 第八月
		/// </summary>
		public decimal EighthMonth
		{
			get { return GetProperty(EighthMonthProperty); }
			set { SetProperty(EighthMonthProperty, value); }
		}
			
		/// <summary>
		/// 第九月
		/// </summary>		
		[Label("第九月")]
		public static readonly Property<decimal> NinthMonthProperty = P<ForecastOrderFore>.Register(e => e.NinthMonth);
		/// <summary>
		/// 第九月
		/// </summary>
		public decimal NinthMonth
		{
			get { return GetProperty(NinthMonthProperty); }
			set { SetProperty(NinthMonthProperty, value); }
		}
			
		/// <summary>
		/// 第十月
		/// </summary>		
		[Label("第十月")]
		public static readonly Property<decimal> TenthMonthProperty = P<ForecastOrderFore>.Register(e => e.TenthMonth);
		/// <summary>
		/// 第十月
		/// </summary>
		public decimal TenthMonth
		{
			get { return GetProperty(TenthMonthProperty); }
			set { SetProperty(TenthMonthProperty, value); }
		}
			
		/// <summary>
		/// 第十一月
		/// </summary>		
		[Label("第十一月")]
		public static readonly Property<decimal> EleventhMonthProperty = P<ForecastOrderFore>.Register(e => e.EleventhMonth);
		/// <summary>
		/// 第十一月
		/// </summary>
		public decimal EleventhMonth
		{
			get { return GetProperty(EleventhMonthProperty); }
			set { SetProperty(EleventhMonthProperty, value); }
		}
			
		/// <summary>
		/// 第十二月
		/// </summary>		
		[Label("第十二月")]
		public static readonly Property<decimal> TwelfthMonthProperty = P<ForecastOrderFore>.Register(e => e.TwelfthMonth);
		/// <summary>
		/// 第十二月
		/// </summary>
		public decimal TwelfthMonth
		{
			// A new column needs both a static Property registered through
			// P<ForecastOrderFore>.Register and an accessor pair like this one; MapAllProperties
			// in the config then maps it with no further change.
			get { return GetProperty(TwelfthMonthProperty); }
			set { SetProperty(TwelfthMonthProperty, value); }
		}
	}
}
