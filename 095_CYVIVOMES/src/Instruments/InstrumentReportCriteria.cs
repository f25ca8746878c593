/*
 * Holds the filter values for the instrument energy statistics query and runs that query through
 * Fetch. Fetch resolves Instrumentcontroller from the application service container and hands this
 * criteria object to GetInstrumentReportList, whose EntityList becomes the result. The filters
 * include a region string and a workshop string, string-keyed references to workshop, process,
 * resource and instrument, an optional energy type and a date range. Every reference id here is a
 * string, unlike the double ids on InstrumentReport.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Reflection;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Tech.Processs;
using CYVIVO.Resources.WipResources;
using CYVIVO.MES.Instruments.Enum;

namespace CYVIVO.MES.Instruments
{
///<summary>
///仪表能源统计表查询实体
///</summary>
[System.Serializable]
[QueryEntity()]
[CYVIVO.ObjectModel.Label("仪表能源统计表查询实体")]
public class InstrumentReportCriteria : Criteria
{

	#region 构造方法
	///<summary>
	///初始化 <see cref="InstrumentReportCriteria"/> 类的新实例。
	///</summary>
	public InstrumentReportCriteria()
	{
	}
	#endregion
	
	#region 属性

	///<summary>
	///区域。
	///</summary>
	[CYVIVO.ObjectModel.Label("区域")]
	public static readonly Property<string> JoinRegionStrProperty = P<InstrumentReportCriteria>.Register<string>(e => e.JoinRegionStr);
	///<summary>
	/// 区域。
	///</summary>
	public string JoinRegionStr
	{
		// JoinRegionStr is a plain string, not an InstrumentRegion. This class does not parse it;
		// it reaches the controller only as part of this object.
		get { return this.GetProperty(JoinRegionStrProperty); }
		set { this.SetProperty(JoinRegionStrProperty, value); }
	}

	///<summary>
	///车间Id。
	///</summary>
	[CYVIVO.ObjectModel.Label("车间Id")]
	public static readonly Property<string> JoinWorkShopIdProperty = P<InstrumentReportCriteria>.Register<string>(e => e.JoinWorkShopId);
	///<summary>
	/// 车间Id。
	///</summary>
	public string JoinWorkShopId
	{
		// JoinWorkShopId is a free string kept separately from the WorkShopId reference below, and
		// both travel to the controller with this object.
		get { return this.GetProperty(JoinWorkShopIdProperty); }
		set { this.SetProperty(JoinWorkShopIdProperty, value); }
	}

	///<summary>
	///车间。
	///</summary>
	[CYVIVO.ObjectModel.Label("车间")]
	public static readonly IRefIdProperty WorkShopIdProperty = P<InstrumentReportCriteria>.RegisterRefId<string>(e => e.WorkShopId, ReferenceType.Weak);
	///<summary>
	///车间。
	///</summary>
	public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<InstrumentReportCriteria>.RegisterRef<Enterprise>(e => e.WorkShop, WorkShopIdProperty);
	///<summary>
	/// 车间。
	///</summary>
	public string WorkShopId
	{
		// The string id is read with GetRefNullableIdObject and cast to string, so an unset
		// workshop reads as null.
		get { return (string)this.GetRefNullableIdObject(WorkShopIdProperty); }
		set { this.SetRefNullableId(WorkShopIdProperty, value); }
	}
	///<summary>
	///车间实体。
	///</summary>
	public Enterprise WorkShop
	{
		// The entity is bound to the string-keyed WorkShopIdProperty registered above.
		get { return this.GetRefEntity(WorkShopProperty); }
		set { this.SetRefEntity(WorkShopProperty, value); }
	}

	///<summary>
	///工序。
	///</summary>
	[CYVIVO.ObjectModel.Label("工序")]
	public static readonly IRefIdProperty ProcessIdProperty = P<InstrumentReportCriteria>.RegisterRefId<string>(e => e.ProcessId, ReferenceType.Weak);
	///<summary>
	///工序。
	///</summary>
	public static readonly RefEntityProperty<Process> ProcessProperty = P<InstrumentReportCriteria>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
	///<summary>
	/// 工序。
	///</summary>
	public string ProcessId
	{
		// Uses the same nullable string id pattern as WorkShopId, as a weak reference to Process.
		get { return (string)this.GetRefNullableIdObject(ProcessIdProperty); }
		set { this.SetRefNullableId(ProcessIdProperty, value); }
	}
	///<summary>
	///工序实体。
	///</summary>
	public Process Process
	{
		get { return this.GetRefEntity(ProcessProperty); }
		set { this.SetRefEntity(ProcessProperty, value); }
	}

	///<summary>
	///产线。
	///</summary>
	[CYVIVO.ObjectModel.Label("产线")]
	public static readonly IRefIdProperty ResourceIdProperty = P<InstrumentReportCriteria>.RegisterRefId<string>(e => e.ResourceId, ReferenceType.Weak);
	///<summary>
	///产线。
	///</summary>
	[CYVIVO.ObjectModel.Label("资源")]
	public static readonly RefEntityProperty<WipResource> ResourceProperty = P<InstrumentReportCriteria>.RegisterRef<WipResource>(e => e.Resource, ResourceIdProperty);
	///<summary>
	/// 产线。
	///</summary>
	public string ResourceId
	{
		// Uses the same nullable string id pattern, as a weak reference to WipResource.
		get { return (string)this.GetRefNullableIdObject(ResourceIdProperty); }
		set { this.SetRefNullableId(ResourceIdProperty, value); }
	}
	///<summary>
	///产线实体。
	///</summary>
	public WipResource Resource
	{
		get { return this.GetRefEntity(ResourceProperty); }
		set { this.SetRefEntity(ResourceProperty, value); }
	}

	///<summary>
	///仪表。
	///</summary>
	[CYVIVO.ObjectModel.Label("仪表")]
	public static readonly IRefIdProperty InstrumentIdProperty = P<InstrumentReportCriteria>.RegisterRefId<string>(e => e.InstrumentId, ReferenceType.Weak);
	///<summary>
	///仪表。
	///</summary>
	public static readonly RefEntityProperty<Instrument> InstrumentProperty = P<InstrumentReportCriteria>.RegisterRef<Instrument>(e => e.Instrument, InstrumentIdProperty);
	///<summary>
	/// 仪表。
	///</summary>
	public string InstrumentId
	{
		// Unlike the other references here, InstrumentId uses GetRefId and SetRefId rather than
		// the nullable accessors, though it still returns a string.
		get { return (string)this.GetRefId(InstrumentIdProperty); }
		set { this.SetRefId(InstrumentIdProperty, value); }
	}
	///<summary>
	///仪表实体。
	///</summary>
	public Instrument Instrument
	{
		// The entity is bound to InstrumentIdProperty.
		get { return this.GetRefEntity(InstrumentProperty); }
		set { this.SetRefEntity(InstrumentProperty, value); }
	}

	///<summary>
	///能源类型。
	///</summary>
	[CYVIVO.ObjectModel.Label("能源类型")]
	public static readonly Property<CYVIVO.MES.Instruments.Enum.EnergyType?> EnergyTypeProperty = P<InstrumentReportCriteria>.Register<CYVIVO.MES.Instruments.Enum.EnergyType?>(e => e.EnergyType);
	///<summary>
	/// 能源类型。
	///</summary>
	public CYVIVO.MES.Instruments.Enum.EnergyType? EnergyType
	{
		// This property is nullable, so the criteria can leave the energy type unset, whereas the
		// report row's EnergyType is not nullable.
		get { return this.GetProperty(EnergyTypeProperty); }
		set { this.SetProperty(EnergyTypeProperty, value); }
	}

	///<summary>
	///查询范围。
	///</summary>
	[CYVIVO.ObjectModel.Label("查询范围")]
	public static readonly Property<DateRange> SelectDateDateRangeProperty = P<InstrumentReportCriteria>.Register<DateRange>(e => e.SelectDateDateRange, new PropertyMetadata<DateRange>{DateTimePart= CYVIVO.ObjectModel.DateTimePart.Date});
	///<summary>
	/// 查询范围。
	///</summary>
	public DateRange SelectDateDateRange
	{
		// The range is registered with DateTimePart.Date metadata, so it is handled at date
		// precision rather than with a time of day.
		get { return this.GetProperty(SelectDateDateRangeProperty); }
		set { this.SetProperty(SelectDateDateRangeProperty, value); }
	}

	#endregion
	
	#region 查询方法
	/// <summary>
	/// 获取数据的方法。
	/// </summary>
	/// <returns>返回的数据集。</returns>
	protected override EntityList Fetch()
	{

				// The controller is resolved on each Fetch call rather than held in a field, so
				// this serializable criteria object carries only its filter properties.
				Instrumentcontroller instrumentcontroller = AppRuntime.Service.Resolve<Instrumentcontroller>();
		// The whole criteria object is passed, so every filter property above reaches
		// GetInstrumentReportList, and this method applies no filtering itself.
		return instrumentcontroller.GetInstrumentReportList(this);
	}
	#endregion
}
}
