/*
 * Holds one electronics-industry collection detail as a serializable root view model. It carries
 * the scanned barcodes and their type, item and tool data, the collection result with its start
 * and end times, and links to a resource, process, station and operator. Every value is registered
 * as a static property field and read or written through the base class property store rather than
 * through a C# backing field. Each link is a pair: a nullable id property, plus an entity property
 * registered against that id.
 */
using System;
using CYVIVO;
using CYVIVO.Core.Barcodes;
using CYVIVO.Domain;
using CYVIVO.Elec.MES.Wip;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Stations;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.MES.Wip
{
	/// <summary>
	/// Static field initializers run in textual order, so each id property must stay declared above
	/// the entity property registered from it; if it were moved below, that registration would
	/// receive null.
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("电子行业采集明细")]
	public class ElecCollectDetailViewModel : ViewModel
	{
		/// <summary>
		/// 产品条码
		/// </summary>
		[Label("产品条码")]
		public static readonly Property<string> SNProperty = P<ElecCollectDetailViewModel>.Register(e => e.SN);
		/// <summary>
		/// 原条码
		/// </summary>
		[Label("原条码")]
		public static readonly Property<string> OriginalSnProperty = P<ElecCollectDetailViewModel>.Register(e => e.OriginalSn);
		/// <summary>
		/// 条码类型
		/// </summary>
		[Label("条码类型")]
		public static readonly Property<BarcodeType> BarcodeTypeProperty = P<ElecCollectDetailViewModel>.Register(e => e.BarcodeType);
		/// <summary>
		/// 拼板条码
		/// </summary>
		[Label("拼板条码")]
		public static readonly Property<string> PanelCodeProperty = P<ElecCollectDetailViewModel>.Register(e => e.PanelCode);
		/// <summary>
		/// ReelID
		/// </summary>
		[Label("ReelID")]
		public static readonly Property<string> ReelIDProperty = P<ElecCollectDetailViewModel>.Register(e => e.ReelID);
		/// <summary>
		/// 周转工具
		/// </summary>
		[Label("周转工具")]
		public static readonly Property<string> TurnoverToolProperty = P<ElecCollectDetailViewModel>.Register(e => e.TurnoverTool);
		/// <summary>
		/// 资源
		/// </summary>
		[Label("资源")]
		public static readonly IRefIdProperty ResourceIdProperty = P<ElecCollectDetailViewModel>.RegisterRefId<double>(e => e.ResourceId, ReferenceType.Default);
		/// <summary>
		/// 资源
		/// </summary>
		public static readonly RefEntityProperty<WipResource> ResourceProperty = P<ElecCollectDetailViewModel>.RegisterRef(e => e.Resource, ResourceIdProperty);
		/// <summary>
		/// 工序
		/// </summary>
		[Label("工序")]
		public static readonly IRefIdProperty ProcessIdProperty = P<ElecCollectDetailViewModel>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Default);
		/// <summary>
		/// 工序
		/// </summary>
		public static readonly RefEntityProperty<Process> ProcessProperty = P<ElecCollectDetailViewModel>.RegisterRef(e => e.Process, ProcessIdProperty);
		/// <summary>
		/// 工位
		/// </summary>
		[Label("工位")]
		public static readonly IRefIdProperty StationIdProperty = P<ElecCollectDetailViewModel>.RegisterRefId<double>(e => e.StationId, ReferenceType.Default);
		/// <summary>
		/// 工位
		/// </summary>
		public static readonly RefEntityProperty<Station> StationProperty = P<ElecCollectDetailViewModel>.RegisterRef(e => e.Station, StationIdProperty);
		/// <summary>
		/// 物料编码
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<ElecCollectDetailViewModel>.Register(e => e.ItemCode);
		/// <summary>
		/// 物料名称
		/// </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<ElecCollectDetailViewModel>.Register(e => e.ItemName);
		/// <summary>
		/// 操作员
		/// </summary>
		[Label("操作员")]
		public static readonly IRefIdProperty OperatorIdProperty = P<ElecCollectDetailViewModel>.RegisterRefId<double>(e => e.OperatorId, ReferenceType.Default);
		/// <summary>
		/// 操作员
		/// </summary>
		public static readonly RefEntityProperty<Employee> OperatorProperty = P<ElecCollectDetailViewModel>.RegisterRef(e => e.Operator, OperatorIdProperty);
		/// <summary>
		/// 采集结果
		/// </summary>
		[Label("采集结果")]
		public static readonly Property<CollectResult> ResultProperty = P<ElecCollectDetailViewModel>.Register(e => e.Result);
		/// <summary>
		/// 操作开始时间
		/// </summary>
		[Label("操作开始时间")]
		public static readonly Property<DateTime?> BeginDateProperty = P<ElecCollectDetailViewModel>.Register(e => e.BeginDate);
		/// <summary>
		/// 操作结束时间
		/// </summary>
		[Label("操作结束时间")]
		public static readonly Property<DateTime?> EndDateProperty = P<ElecCollectDetailViewModel>.Register(e => e.EndDate);
		/// <summary>
		/// 产品条码
		/// </summary>
		public string SN
		{
			get
			{
				// The static field is the store key, so the getter and setter must name the same
				// registered property, or reads would not see writes.
				return GetProperty(SNProperty);
			}
			set
			{
				SetProperty(SNProperty, value);
			}
		}
		/// <summary>
		/// 原条码
		/// </summary>
		public string OriginalSn
		{
			get
			{
				return GetProperty(OriginalSnProperty);
			}
			set
			{
				SetProperty(OriginalSnProperty, value);
			}
		}
		/// <summary>
		/// 条码类型
		/// </summary>
		public BarcodeType BarcodeType
		{
			get
			{
				// BarcodeType and Result are registered as non-nullable value types, so unlike the
				// id and date properties they can never read back as null.
				return GetProperty(BarcodeTypeProperty);
			}
			set
			{
				SetProperty(BarcodeTypeProperty, value);
			}
		}
		/// <summary>
		/// 拼板条码
		/// </summary>
		public string PanelCode
		{
			get
			{
				return GetProperty(PanelCodeProperty);
			}
			set
			{
				SetProperty(PanelCodeProperty, value);
			}
		}
		/// <summary>
		/// ReelID
		/// </summary>
		public string ReelID
		{
			get
			{
				return GetProperty(ReelIDProperty);
			}
			set
			{
				SetProperty(ReelIDProperty, value);
			}
		}
		/// <summary>
		/// 周转工具
		/// </summary>
		public string TurnoverTool
		{
			get
			{
				return GetProperty(TurnoverToolProperty);
			}
			set
			{
				SetProperty(TurnoverToolProperty, value);
			}
		}
		/// <summary>
		/// 资源Id
		/// </summary>
		public double? ResourceId
		{
			get
			{
				// The stored id is cast to double?, so a missing resource can come back as null
				// and callers should check for it.
				return (double?)GetRefNullableId(ResourceIdProperty);
			}
			set
			{
				// Passing null writes an empty id through the same registration that the Resource
				// entity property is bound to.
				SetRefNullableId(ResourceIdProperty, value);
			}
		}
		/// <summary>
		/// 资源
		/// </summary>
		public WipResource Resource
		{
			get
			{
				// Resolved from the reference bound to ResourceIdProperty, so Resource and
				// ResourceId describe one link rather than two independent fields.
				return GetRefEntity(ResourceProperty);
			}
			set
			{
				SetRefEntity(ResourceProperty, value);
			}
		}
		/// <summary>
		/// 工序Id
		/// </summary>
		public double? ProcessId
		{
			get
			{
				// This is the same id-and-entity pairing as the resource link; ProcessProperty is
				// registered against ProcessIdProperty.
				return (double?)GetRefNullableId(ProcessIdProperty);
			}
			set
			{
				SetRefNullableId(ProcessIdProperty, value);
			}
		}
		/// <summary>
		/// 工序
		/// </summary>
		public Process Process
		{
			get
			{
				return GetRefEntity(ProcessProperty);
			}
			set
			{
				SetRefEntity(ProcessProperty, value);
			}
		}
		/// <summary>
		/// 工位Id
		/// </summary>
		public double? StationId
		{
			get
			{
				// This is the same pairing again; StationProperty is bound to StationIdProperty.
				return (double?)GetRefNullableId(StationIdProperty);
			}
			set
			{
				SetRefNullableId(StationIdProperty, value);
			}
		}
		/// <summary>
		/// 工位
		/// </summary>
		public Station Station
		{
			get
			{
				return GetRefEntity(StationProperty);
			}
			set
			{
				SetRefEntity(StationProperty, value);
			}
		}
		/// <summary>
		/// 物料编码
		/// </summary>
		public string ItemCode
		{
			get
			{
				return GetProperty(ItemCodeProperty);
			}
			set
			{
				SetProperty(ItemCodeProperty, value);
			}
		}
		/// <summary>
		/// 物料名称
		/// </summary>
		public string ItemName
		{
			get
			{
				return GetProperty(ItemNameProperty);
			}
			set
			{
				SetProperty(ItemNameProperty, value);
			}
		}
		/// <summary>
		/// 操作员Id
		/// </summary>
		public double? OperatorId
		{
			get
			{
				// OperatorId and Operator form the same kind of pair, with the entity side typed
				// as Employee.
				return (double?)GetRefNullableId(OperatorIdProperty);
			}
			set
			{
				SetRefNullableId(OperatorIdProperty, value);
			}
		}
		/// <summary>
		/// 操作员
		/// </summary>
		public Employee Operator
		{
			get
			{
				return GetRefEntity(OperatorProperty);
			}
			set
			{
				SetRefEntity(OperatorProperty, value);
			}
		}
		/// <summary>
		/// 采集结果
		/// </summary>
		public CollectResult Result
		{
			get
			{
				return GetProperty(ResultProperty);
			}
			set
			{
				SetProperty(ResultProperty, value);
			}
		}
		/// <summary>
		/// 操作开始时间
		/// </summary>
		public DateTime? BeginDate
		{
			get
			{
				// Both times are nullable, so either one can be absent independently of the other.
				return GetProperty(BeginDateProperty);
			}
			set
			{
				SetProperty(BeginDateProperty, value);
			}
		}
		/// <summary>
		/// 操作结束时间
		/// </summary>
		public DateTime? EndDate
		{
			get
			{
				return GetProperty(EndDateProperty);
			}
			set
			{
				// Setting EndDate does not touch BeginDate, because the two times are stored under
				// separate keys.
				SetProperty(EndDateProperty, value);
			}
		}
	}
}
