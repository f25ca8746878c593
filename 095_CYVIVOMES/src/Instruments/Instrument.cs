/*
 * Defines the instrument root entity as a set of managed properties. Each value is registered once
 * as a static Property key through P<Instrument>.Register, and its instance accessor reads and
 * writes the value by passing that key to GetProperty and SetProperty. The links to workshop,
 * resource, process, equipment account and unit each use two keys: a nullable double id registered
 * with RegisterRefId, and an entity key registered with RegisterRef against that id. This ties the
 * id accessor and the entity accessor to the same link. The view section adds read-only values
 * taken through those links, such as the resource code, and none of them has a setter.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Core;
using CYVIVO.Common;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Items;
using CYVIVO.MES.Instruments.Enum;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.Instruments
{
	/// <summary>
	/// 仪表
	/// </summary>
	[Serializable]
	[CYVIVO.Domain.RootEntity]
	[Label("仪表")]
	[CYVIVO.MetaModel.ConditionQueryType(typeof(CYVIVO.MES.Instruments.InstrumentCriteria))]
	[DisplayMember("Name")]
	public class Instrument : DataEntity
	{
		#region 属性

		/// <summary>
		/// 序号Id
		/// </summary>
		[Label("序号")]
		public static readonly Property<int> SerialNumberProperty = P<Instrument>.Register(e => e.SerialNumber);
		/// <summary>
		/// 序号
		/// </summary>
		public int SerialNumber
		{
			// There is no backing field: the value is stored and read under SerialNumberProperty,
			// the key created by Register, and every managed property below follows the same get
			// and set pair.
			get { return GetProperty(SerialNumberProperty); }
			set { this.SetProperty(SerialNumberProperty, value); }
		}

		/// <summary>
		/// 仪表编码Id
		/// </summary>
		[Required]
		[NotDuplicate]
		[Label("仪表编码")]
		public static readonly Property<string> CodeProperty = P<Instrument>.Register(e => e.Code);
		/// <summary>
		/// 仪表编码
		/// </summary>
		public string Code
		{
			// Code is marked Required and NotDuplicate, so a value is expected and must not be
			// used by another instrument, but the setter itself checks neither rule and only calls
			// SetProperty.
			get { return GetProperty(CodeProperty); }
			set { this.SetProperty(CodeProperty, value); }
		}

		/// <summary>
		/// 仪表名称Id
		/// </summary>
		[Required]
		[Label("仪表名称")]
		public static readonly Property<string> NameProperty = P<Instrument>.Register(e => e.Name);
		/// <summary>
		/// 仪表名称
		/// </summary>
		public string Name
		{
			// Name is the class's DisplayMember, so this value is what represents an instrument
			// when it is shown as a reference.
			get { return GetProperty(NameProperty); }
			set { this.SetProperty(NameProperty, value); }
		}

		/// <summary>
		/// 监测回路编号Id
		/// </summary>
		[Required]
		[Label("监测回路编号")]
		public static readonly Property<string> CircuitNoProperty = P<Instrument>.Register(e => e.CircuitNo);
		/// <summary>
		/// 监测回路编号
		/// </summary>
		public string CircuitNo
		{
			// Required like Code but without NotDuplicate, so nothing here demands that circuit
			// numbers be unique.
			get { return GetProperty(CircuitNoProperty); }
			set { this.SetProperty(CircuitNoProperty, value); }
		}

		/// <summary>
		/// 能源类型Id
		/// </summary>
		[Label("能源类型")]
		public static readonly Property<EnergyType> EnergyTypeProperty = P<Instrument>.Register(e => e.EnergyType);
		/// <summary>
		/// 能源类型
		/// </summary>
		public EnergyType EnergyType
		{
			get { return GetProperty(EnergyTypeProperty); }
			set { this.SetProperty(EnergyTypeProperty, value); }
		}

		/// <summary>
		/// 区域Id
		/// </summary>
		[Required]
		[Label("区域")]
		public static readonly Property<InstrumentRegion?> RegionProperty = P<Instrument>.Register(e => e.Region);
		/// <summary>
		/// 区域
		/// </summary>
		public InstrumentRegion? Region
		{
			// Region is nullable yet marked Required, so the entity can hold null and it is the
			// attribute, not the type, that marks a missing region.
			get { return GetProperty(RegionProperty); }
			set { this.SetProperty(RegionProperty, value); }
		}

		/// <summary>
		/// 车间Id
		/// </summary>
		[Label("车间")]
		public static readonly IRefIdProperty WorkShopIdProperty = P<Instrument>.RegisterRefId<double>(e => e.WorkShopId, ReferenceType.Loose);
		/// <summary>
		/// 车间Id
		/// </summary>
		public double? WorkShopId
		{
			// Null means no workshop; WorkShopIdProperty must be declared before WorkShopProperty
			// because static fields initialize in textual order and that field's initializer
			// passes it to RegisterRef.
			get { return GetRefNullableId(WorkShopIdProperty); }
			set { SetRefNullableId(WorkShopIdProperty, value); }
		}
		/// <summary>
		/// 车间
		/// </summary>
		public static readonly RefEntityProperty<Enterprise> WorkShopProperty =
			P<Instrument>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
		/// <summary>
		/// 车间属性
		/// </summary>
		public Enterprise WorkShop
		{
			// Reads and writes the linked Enterprise through WorkShopProperty, which is bound to
			// WorkShopIdProperty, so this and WorkShopId describe one link.
			get { return GetRefEntity(WorkShopProperty); }
			set { SetRefEntity(WorkShopProperty, value); }
		}

		/// <summary>
		/// 产线Id
		/// </summary>
		[Label("产线")]
		public static readonly IRefIdProperty ResourceIdProperty = P<Instrument>.RegisterRefId<double>(e => e.ResourceId, ReferenceType.Loose);
		/// <summary>
		/// 产线
		/// </summary>
		[Label("资源")]
		public static readonly RefEntityProperty<WipResource> ResourceProperty =
			P<Instrument>.RegisterRef(e => e.Resource, ResourceIdProperty);
		/// <summary>
		/// 产线Id
		/// </summary>
		public double? ResourceId
		{
			// ResourceIdProperty is declared above ResourceProperty, so it is already assigned
			// when RegisterRef runs, even though this accessor appears later in the file.
			get { return GetRefNullableId(ResourceIdProperty); }
			set { SetRefNullableId(ResourceIdProperty, value); }
		}
		/// <summary>
		/// 产线属性
		/// </summary>
		public WipResource Resource
		{
			// Resource is the path that the ResourceCode and ResourceName view values read
			// through.
			get { return GetRefEntity(ResourceProperty); }
			set { SetRefEntity(ResourceProperty, value); }
		}

		/// <summary>
		/// 工序Id
		/// </summary>
		[Label("工序")]
		public static readonly IRefIdProperty ProcessIdProperty = P<Instrument>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Loose);
		/// <summary>
		/// 工序
		/// </summary>
		public static readonly RefEntityProperty<Process> ProcessProperty =
			P<Instrument>.RegisterRef(e => e.Process, ProcessIdProperty);
		/// <summary>
		/// 工序Id
		/// </summary>
		public double? ProcessId
		{
			// Process link, registered as Loose like workshop, resource and unit.
			get { return GetRefNullableId(ProcessIdProperty); }
			set { SetRefNullableId(ProcessIdProperty, value); }
		}
		/// <summary>
		/// 工序属性
		/// </summary>
		public Process Process
		{
			get { return GetRefEntity(ProcessProperty); }
			set { SetRefEntity(ProcessProperty, value); }
		}

		/// <summary>
		/// 仪表状态Id
		/// </summary>
		[Label("仪表状态")]
		public static readonly Property<InstrumentState> StateProperty = P<Instrument>.Register(e => e.State);
		/// <summary>
		/// 仪表状态
		/// </summary>
		public InstrumentState State
		{
			// State is a non-nullable InstrumentState, while Region above is nullable.
			get { return GetProperty(StateProperty); }
			set { this.SetProperty(StateProperty, value); }
		}

		/// <summary>
		/// 设备Id
		/// </summary>
		[Label("设备")]
		public static readonly IRefIdProperty EquipAccountIdProperty = P<Instrument>.RegisterRefId<double>(e => e.EquipAccountId, ReferenceType.Tight);
		/// <summary>
		/// 设备Id
		/// </summary>
		public double? EquipAccountId
		{
			// EquipAccount is the only link registered with ReferenceType.Tight; the other four
			// use Loose.
			get { return GetRefNullableId(EquipAccountIdProperty); }
			set { SetRefNullableId(EquipAccountIdProperty, value); }
		}
		/// <summary>
		/// 设备
		/// </summary>
		public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty =
			P<Instrument>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
		/// <summary>
		/// 设备属性
		/// </summary>
		public EquipAccount EquipAccount
		{
			// This link also feeds the EquipAccountCode and EquipAccountName views.
			get { return GetRefEntity(EquipAccountProperty); }
			set { SetRefEntity(EquipAccountProperty, value); }
		}

		/// <summary>
		/// 覆盖范围Id
		/// </summary>
		[Label("覆盖范围")]
		public static readonly Property<string> CoverageProperty = P<Instrument>.Register(e => e.Coverage);
		/// <summary>
		/// 覆盖范围
		/// </summary>
		public string Coverage
		{
			// Coverage and WorkstationCode are plain strings with no Required or length attribute
			// in this class.
			get { return GetProperty(CoverageProperty); }
			set { this.SetProperty(CoverageProperty, value); }
		}

		/// <summary>
		/// 站点编号Id
		/// </summary>
		[Label("站点编号")]
		public static readonly Property<string> WorkstationCodeProperty = P<Instrument>.Register(e => e.WorkstationCode);
		/// <summary>
		/// 站点编号
		/// </summary>
		public string WorkstationCode
		{
			get { return GetProperty(WorkstationCodeProperty); }
			set { this.SetProperty(WorkstationCodeProperty, value); }
		}

		/// <summary>
		/// 计量最大值Id
		/// </summary>
		[Label("计量最大值")]
		public static readonly Property<decimal?> MeterMaxValueProperty = P<Instrument>.Register(e => e.MeterMaxValue);
		/// <summary>
		/// 计量最大值
		/// </summary>
		public decimal? MeterMaxValue
		{
			// Nullable decimal, so an instrument can have no maximum; nothing in this class
			// compares a value against it.
			get { return GetProperty(MeterMaxValueProperty); }
			set { this.SetProperty(MeterMaxValueProperty, value); }
		}

		/// <summary>
		/// 单位Id
		/// </summary>
		[Label("单位")]
		public static readonly IRefIdProperty UnitIdProperty = P<Instrument>.RegisterRefId<double>(e => e.UnitId, ReferenceType.Loose);
		/// <summary>
		/// 单位Id
		/// </summary>
		public double? UnitId
		{
			// UnitIdProperty precedes UnitProperty for the same initialization-order reason as the
			// other links, and UnitName reads through this link.
			get { return GetRefNullableId(UnitIdProperty); }
			set { SetRefNullableId(UnitIdProperty, value); }
		}
		/// <summary>
		/// 单位
		/// </summary>
		[Label("单位")]
		public static readonly RefEntityProperty<Unit> UnitProperty =
			P<Instrument>.RegisterRef(e => e.Unit, UnitIdProperty);
		/// <summary>
		/// 单位属性
		/// </summary>
		public Unit Unit
		{
			get { return GetRefEntity(UnitProperty); }
			set { SetRefEntity(UnitProperty, value); }
		}

		/// <summary>
		/// 备注Id
		/// </summary>
		[Label("备注")]
		public static readonly Property<string> RemarkProperty = P<Instrument>.Register(e => e.Remark);
		/// <summary>
		/// 备注
		/// </summary>
		public string Remark
		{
			// Remark's column length of 200 is set in the table configuration, not by any
			// attribute here.
			get { return GetProperty(RemarkProperty); }
			set { this.SetProperty(RemarkProperty, value); }
		}

		/// <summary>
		/// 是否用于计算工序能耗Id
		/// </summary>
		[Label("是否用于计算工序能耗")]
		public static readonly Property<bool?> IsCalculateProperty = P<Instrument>.Register(e => e.IsCalculate);
		/// <summary>
		/// 是否用于计算工序能耗
		/// </summary>
		public bool? IsCalculate
		{
			// Nullable bool, so apart from true and false an instrument can leave open whether it
			// counts toward process energy use.
			get { return GetProperty(IsCalculateProperty); }
			set { this.SetProperty(IsCalculateProperty, value); }
		}

		#endregion

		#region 视图属性

		/// <summary>
		/// 产线编码
		/// </summary>
		[Label("产线编码")]
		public static readonly Property<string> ResourceCodeProperty =
			P<Instrument>.RegisterView(e => e.ResourceCode, e => e.Resource.Code);
		/// <summary>
		/// 产线编码
		/// </summary>
		public string ResourceCode
		{
			// View properties have only a getter: the value comes from the RegisterView path
			// e.Resource.Code, so it follows the linked resource and cannot be assigned on the
			// instrument.
			get { return GetProperty(ResourceCodeProperty); }
		}

		/// <summary>
		/// 产线名称
		/// </summary>
		[Label("产线名称")]
		public static readonly Property<string> ResourceNameProperty =
			P<Instrument>.RegisterView(e => e.ResourceName, e => e.Resource.Name);
		/// <summary>
		/// 产线名称
		/// </summary>
		public string ResourceName
		{
			get { return GetProperty(ResourceNameProperty); }
		}

		/// <summary>
		/// 设备台账编码
		/// </summary>
		[Label("设备编码")]
		public static readonly Property<string> EquipAccountCodeProperty =
			P<Instrument>.RegisterView(e => e.EquipAccountCode, e => e.EquipAccount.Code);
		/// <summary>
		/// 设备台账编码
		/// </summary>
		public string EquipAccountCode
		{
			// Taken from EquipAccount.Code through the Tight link.
			get { return GetProperty(EquipAccountCodeProperty); }
		}

		/// <summary>
		/// 设备台账名称
		/// </summary>
		[Label("设备名称")]
		public static readonly Property<string> EquipAccountNameProperty =
			P<Instrument>.RegisterView(e => e.EquipAccountName, e => e.EquipAccount.Name);
		/// <summary>
		/// 设备台账名称
		/// </summary>
		public string EquipAccountName
		{
			get { return GetProperty(EquipAccountNameProperty); }
		}

		/// <summary>
		/// 单位名称
		/// </summary>
		[Label("单位名称")]
		public static readonly Property<string> UnitNameProperty =
			P<Instrument>.RegisterView(e => e.UnitName, e => e.Unit.Name);
		/// <summary>
		/// 单位名称
		/// </summary>
		public string UnitName
		{
			// Taken from Unit.Name and read-only, like every property in this view region.
			get { return GetProperty(UnitNameProperty); }
		}
		#endregion
	}
}
