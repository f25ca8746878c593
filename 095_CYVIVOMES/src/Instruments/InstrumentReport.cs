/*
 * Describes one row of the instrument energy statistics report as a view model whose values live
 * in registered managed properties and are read and written through GetProperty and SetProperty.
 * The ConditionQueryType attribute ties it to InstrumentReportCriteria, whose Fetch supplies the
 * query result. Each link to workshop, process, resource, equipment and unit pairs an id property
 * with an entity property registered against that id, plus a view property that projects a field
 * of the referenced entity. The row also holds the begin reading, the end reading and the
 * accumulated consumption as decimals.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Reflection;
using System.Security;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Items;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Tech.Processs;
using CYVIVO.Resources.WipResources;
using CYVIVO.MES.Instruments.Enum;

namespace CYVIVO.MES.Instruments
{
///<summary>
///仪表能源统计表
///</summary>
[System.Serializable]
[RootEntity()]
[CYVIVO.ObjectModel.Label("仪表能源统计表")]
[ConditionQueryType(typeof(InstrumentReportCriteria))]
public class InstrumentReport : ViewModel
{

	#region 构造方法
	///<summary>
	///初始化 <see cref="InstrumentReport"/> 类的新实例。
	///</summary>
	public InstrumentReport()
	{
	}
	#endregion
	
	#region 属性

	///<summary>
	///行号。
	///</summary>
	[CYVIVO.ObjectModel.Label("行号")]
	public static readonly Property<int> LineNoProperty = P<InstrumentReport>.Register<int>(e => e.LineNo);
	///<summary>
	/// 行号。
	///</summary>
	public int LineNo
	{
		// LineNo is a plain registered int with no attributes; nothing in this class assigns it,
		// so its value comes from whatever fills the row.
		get { return this.GetProperty(LineNoProperty); }
		set { this.SetProperty(LineNoProperty, value); }
	}

	///<summary>
	///区域。
	///</summary>
	[CYVIVO.Domain.Required()]
	[CYVIVO.ObjectModel.Label("区域")]
	public static readonly Property<InstrumentRegion?> RegionProperty = P<InstrumentReport>.Register<InstrumentRegion?>(e => e.Region);
	///<summary>
	/// 区域。
	///</summary>
	public InstrumentRegion? Region
	{
		// The type is nullable, so an unset region stays null instead of reading as the enum's
		// zero member, while the Required attribute on the property marks it as mandatory.
		get { return this.GetProperty(RegionProperty); }
		set { this.SetProperty(RegionProperty, value); }
	}

	///<summary>
	///车间。
	///</summary>
	[CYVIVO.ObjectModel.Label("车间")]
	public static readonly IRefIdProperty WorkShopIdProperty = P<InstrumentReport>.RegisterRefId<double>(e => e.WorkShopId, ReferenceType.Weak);
	///<summary>
	///车间。
	///</summary>
	public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<InstrumentReport>.RegisterRef<Enterprise>(e => e.WorkShop, WorkShopIdProperty);
	///<summary>
	/// 车间标识。
	///</summary>
	public double? WorkShopId
	{
		// The id is registered with RegisterRefId<double> as a weak reference, read back as a
		// nullable object and cast to double?, so null means no workshop is linked. The criteria
		// class registers the same link with a string id, so the two classes hold it in different
		// id types.
		get { return (double?)this.GetRefNullableId(WorkShopIdProperty); }
		set { this.SetRefNullableId(WorkShopIdProperty, value); }
	}
	///<summary>
	///车间实体。
	///</summary>
	public Enterprise WorkShop
	{
		// The entity is read through WorkShopProperty, which was registered against
		// WorkShopIdProperty, so this entity and the id above describe the same link.
		get { return this.GetRefEntity(WorkShopProperty); }
		set { this.SetRefEntity(WorkShopProperty, value); }
	}

	///<summary>
	///车间名称。
	///</summary>
	[CYVIVO.ObjectModel.Label("车间名称")]
	public static readonly Property<string> WorkShopNameProperty = P<InstrumentReport>.RegisterView<string>(e => e.WorkShopName, p => p.WorkShop.Name);
	///<summary>
	/// 车间名称。
	///</summary>
	public string WorkShopName
	{
		// Registered with RegisterView over the path WorkShop.Name, so the value is projected from
		// the referenced workshop, yet a setter is still exposed, unlike ResourceCode.
		get { return this.GetProperty(WorkShopNameProperty); }
		set { this.SetProperty(WorkShopNameProperty, value); }
	}

	///<summary>
	///工序。
	///</summary>
	[CYVIVO.ObjectModel.Label("工序")]
	public static readonly IRefIdProperty ProcessIdProperty = P<InstrumentReport>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Weak);
	///<summary>
	///工序。
	///</summary>
	public static readonly RefEntityProperty<Process> ProcessProperty = P<InstrumentReport>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
	///<summary>
	/// 工序标识。
	///</summary>
	public double? ProcessId
	{
		// Uses the same nullable double id pattern as WorkShopId, as a weak reference to Process.
		get { return (double?)this.GetRefNullableId(ProcessIdProperty); }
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
	///工序名称。
	///</summary>
	[CYVIVO.ObjectModel.Label("工序名称")]
	public static readonly Property<string> ProcessNameProperty = P<InstrumentReport>.RegisterView<string>(e => e.ProcessName, p => p.Process.Name);
	///<summary>
	/// 工序名称。
	///</summary>
	public string ProcessName
	{
		// Projected from Process.Name through the view registration.
		get { return this.GetProperty(ProcessNameProperty); }
		set { this.SetProperty(ProcessNameProperty, value); }
	}

	///<summary>
	///产线。
	///</summary>
	[CYVIVO.ObjectModel.Label("产线")]
	public static readonly IRefIdProperty ResourceIdProperty = P<InstrumentReport>.RegisterRefId<double>(e => e.ResourceId, ReferenceType.Weak);
	///<summary>
	///产线。
	///</summary>
	[CYVIVO.ObjectModel.Label("资源")]
	public static readonly RefEntityProperty<WipResource> ResourceProperty = P<InstrumentReport>.RegisterRef<WipResource>(e => e.Resource, ResourceIdProperty);
	///<summary>
	/// 产线标识。
	///</summary>
	public double? ResourceId
	{
		// Nullable double id of the weak reference to WipResource. Both ResourceCode and
		// ResourceName below are projected from this link.
		get { return (double?)this.GetRefNullableId(ResourceIdProperty); }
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
	///产线编码。
	///</summary>
	[CYVIVO.ObjectModel.Label("产线编码")]
	public static readonly Property<string> ResourceCodeProperty = P<InstrumentReport>.RegisterView<string>(e => e.ResourceCode, e => e.Resource.Code);
	///<summary>
	/// 产线编码。
	///</summary>
	public string ResourceCode
	{
		// Only a getter is declared, so ResourceCode can be read but not assigned from code, and
		// its value comes through the view path Resource.Code.
		get { return this.GetProperty(ResourceCodeProperty); }
	}

	///<summary>
	///产线名称。
	///</summary>
	[CYVIVO.ObjectModel.Label("产线名称")]
	public static readonly Property<string> ResourceNameProperty = P<InstrumentReport>.RegisterView<string>(e => e.ResourceName, e => e.Resource.Name);
	///<summary>
	/// 产线名称。
	///</summary>
	public string ResourceName
	{
		// Projected from Resource.Name, the same link that ResourceCode uses.
		get { return this.GetProperty(ResourceNameProperty); }
		set { this.SetProperty(ResourceNameProperty, value); }
	}

	///<summary>
	///监测回路编号。
	///</summary>
	[CYVIVO.Domain.Required()]
	[CYVIVO.ObjectModel.Label("监测回路编号")]
	public static readonly Property<string> CircuitNoProperty = P<InstrumentReport>.Register<string>(e => e.CircuitNo);
	///<summary>
	/// 监测回路编号。
	///</summary>
	public string CircuitNo
	{
		// CircuitNo is a required string stored on the row itself, not projected from a reference.
		get { return this.GetProperty(CircuitNoProperty); }
		set { this.SetProperty(CircuitNoProperty, value); }
	}

	///<summary>
	///仪表编码。
	///</summary>
	[CYVIVO.Domain.Required()]
	[CYVIVO.Domain.NotDuplicate()]
	[CYVIVO.ObjectModel.Label("仪表编码")]
	public static readonly Property<string> CodeProperty = P<InstrumentReport>.Register<string>(e => e.Code);
	///<summary>
	/// 编码。
	///</summary>
	public string Code
	{
		// Code carries both Required and NotDuplicate, marking the instrument code as mandatory
		// and as a value that must not repeat.
		get { return this.GetProperty(CodeProperty); }
		set { this.SetProperty(CodeProperty, value); }
	}

	///<summary>
	///仪表名称。
	///</summary>
	[CYVIVO.Domain.Required()]
	[CYVIVO.ObjectModel.Label("仪表名称")]
	public static readonly Property<string> NameProperty = P<InstrumentReport>.Register<string>(e => e.Name);
	///<summary>
	/// 名称。
	///</summary>
	public string Name
	{
		// Name is required and stored directly on the row.
		get { return this.GetProperty(NameProperty); }
		set { this.SetProperty(NameProperty, value); }
	}

	///<summary>
	///能源类型。
	///</summary>
	[CYVIVO.ObjectModel.Label("能源类型")]
	public static readonly Property<CYVIVO.MES.Instruments.Enum.EnergyType> EnergyTypeProperty = P<InstrumentReport>.Register<CYVIVO.MES.Instruments.Enum.EnergyType>(e => e.EnergyType);
	///<summary>
	/// 能源类型。
	///</summary>
	public CYVIVO.MES.Instruments.Enum.EnergyType EnergyType
	{
		// This property is not nullable, so an unset row reads the enum's default value, while the
		// criteria class uses EnergyType? for the same field.
		get { return this.GetProperty(EnergyTypeProperty); }
		set { this.SetProperty(EnergyTypeProperty, value); }
	}

	///<summary>
	///设备。
	///</summary>
	[CYVIVO.ObjectModel.Label("设备")]
	public static readonly IRefIdProperty EquipAccountIdProperty = P<InstrumentReport>.RegisterRefId<double>(e => e.EquipAccountId, ReferenceType.Strong);
	///<summary>
	///设备。
	///</summary>
	public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<InstrumentReport>.RegisterRef<EquipAccount>(e => e.EquipAccount, EquipAccountIdProperty);
	///<summary>
	/// 设备标识。
	///</summary>
	public double? EquipAccountId
	{
		// EquipAccount is the only reference in this class registered as ReferenceType.Strong, and
		// every other reference is Weak. Its id is still read as a nullable double?.
		get { return (double?)this.GetRefNullableId(EquipAccountIdProperty); }
		set { this.SetRefNullableId(EquipAccountIdProperty, value); }
	}
	///<summary>
	///设备实体。
	///</summary>
	public EquipAccount EquipAccount
	{
		// The entity is resolved through EquipAccountProperty, which is bound to
		// EquipAccountIdProperty.
		get { return this.GetRefEntity(EquipAccountProperty); }
		set { this.SetRefEntity(EquipAccountProperty, value); }
	}

	///<summary>
	///设备名称。
	///</summary>
	[CYVIVO.ObjectModel.Label("设备名称")]
	public static readonly Property<string> EquipAccountNameProperty = P<InstrumentReport>.RegisterView<string>(e => e.EquipAccountName, p => p.EquipAccount.Name);
	///<summary>
	/// 设备名称。
	///</summary>
	public string EquipAccountName
	{
		// Projected from EquipAccount.Name through the view registration.
		get { return this.GetProperty(EquipAccountNameProperty); }
		set { this.SetProperty(EquipAccountNameProperty, value); }
	}

	///<summary>
	///单位。
	///</summary>
	[CYVIVO.ObjectModel.Label("单位")]
	public static readonly IRefIdProperty UnitIdProperty = P<InstrumentReport>.RegisterRefId<double>(e => e.UnitId, ReferenceType.Weak);
	///<summary>
	///单位。
	///</summary>
	[CYVIVO.ObjectModel.Label("单位")]
	public static readonly RefEntityProperty<Unit> UnitProperty = P<InstrumentReport>.RegisterRef<Unit>(e => e.Unit, UnitIdProperty);
	///<summary>
	/// 单位标识。
	///</summary>
	public double? UnitId
	{
		// Nullable double id of the weak reference to Unit. Both labels on this pair read as unit.
		get { return (double?)this.GetRefNullableId(UnitIdProperty); }
		set { this.SetRefNullableId(UnitIdProperty, value); }
	}
	///<summary>
	///单位实体。
	///</summary>
	public Unit Unit
	{
		get { return this.GetRefEntity(UnitProperty); }
		set { this.SetRefEntity(UnitProperty, value); }
	}

	///<summary>
	///单位名称。
	///</summary>
	[CYVIVO.ObjectModel.Label("单位名称")]
	public static readonly Property<string> UnitNameProperty = P<InstrumentReport>.RegisterView<string>(e => e.UnitName, p => p.Unit.Name);
	///<summary>
	/// 单位名称。
	///</summary>
	public string UnitName
	{
		// Projected from Unit.Name through the view registration.
		get { return this.GetProperty(UnitNameProperty); }
		set { this.SetProperty(UnitNameProperty, value); }
	}

	///<summary>
	///开始读数。
	///</summary>
	[CYVIVO.ObjectModel.Label("开始读数")]
	public static readonly Property<decimal> BeginValueProperty = P<InstrumentReport>.Register<decimal>(e => e.BeginValue);
	///<summary>
	/// 开始读数。
	///</summary>
	public decimal BeginValue
	{
		// BeginValue is a decimal start reading, and a new row holds 0 until it is set.
		get { return this.GetProperty(BeginValueProperty); }
		set { this.SetProperty(BeginValueProperty, value); }
	}

	///<summary>
	///截至读数。
	///</summary>
	[CYVIVO.ObjectModel.Label("截至读数")]
	public static readonly Property<decimal> EndValueProperty = P<InstrumentReport>.Register<decimal>(e => e.EndValue);
	///<summary>
	/// 截至读数。
	///</summary>
	public decimal EndValue
	{
		// EndValue is the decimal end reading and is stored separately from BeginValue.
		get { return this.GetProperty(EndValueProperty); }
		set { this.SetProperty(EndValueProperty, value); }
	}

	///<summary>
	///累计能耗。
	///</summary>
	[CYVIVO.ObjectModel.Label("累计能耗")]
	public static readonly Property<decimal> CostProperty = P<InstrumentReport>.Register<decimal>(e => e.Cost);
	///<summary>
	/// 累计能耗。
	///</summary>
	public decimal Cost
	{
		// Cost is stored independently, and nothing in this class derives it from BeginValue and
		// EndValue, so whatever fills the row must set it.
		get { return this.GetProperty(CostProperty); }
		set { this.SetProperty(CostProperty, value); }
	}

	#endregion
	
}
}
