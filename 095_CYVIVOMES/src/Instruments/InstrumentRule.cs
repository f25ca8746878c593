/*
 * Defines a stored instrument rule that ties an energy type to a required region and, optionally,
 * to a workshop, a resource and a process, with an energy figure and a list of detail rows. Each
 * value is a static registered property, read and written through the base entity's GetProperty
 * and SetProperty calls. Each optional link is a pair: a nullable double id, plus an entity
 * reference registered against that id. ResourceCode and ResourceName are read-only view values
 * taken from the linked resource. InstrumentRuleConfig maps the entity to the EQU_Instrument_Rule
 * table with every registered property.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.Instruments.Enum;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using System;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Instruments
{
	/// <summary>
	/// Root entity that can be queried by criteria; DisplayMember names EnergyType as the member
	/// shown for a rule.
	/// </summary>
	[Serializable]
	[RootEntity]
	[LabelAttribute("仪表规则"), DisplayMemberAttribute("EnergyType")]
	[CriteriaQuery]
	public class InstrumentRule : DataEntity
	{
		[LabelAttribute("能源类型")]
		public static readonly Property<EnergyType> EnergyTypeProperty = P<InstrumentRule>.Register(e => e.EnergyType);
		public EnergyType EnergyType
		{
			get { return GetProperty(EnergyTypeProperty); }
			set { SetProperty(EnergyTypeProperty, value); }
		}

		/// <summary>
		/// The Required attribute, not the type, makes Region mandatory; the nullable type lets a
		/// rule hold no region yet, and Required marks that state as missing.
		/// </summary>
		[LabelAttribute("区域"), Required]
		public static readonly Property<InstrumentRegion?> RegionProperty = P<InstrumentRule>.Register(e => e.Region);
		public InstrumentRegion? Region
		{
			get { return GetProperty(RegionProperty); }
			set { SetProperty(RegionProperty, value); }
		}

		/// <summary>
		/// The workshop link is stored as a nullable double id, where null means the rule has no
		/// workshop; WorkShopProperty below is registered against this id, so the id and the
		/// Enterprise reference describe one link.
		/// </summary>
		[LabelAttribute("车间")]
		public static readonly IRefIdProperty WorkShopIdProperty = P<InstrumentRule>.RegisterRefId<double>(e => e.WorkShopId);
		public double? WorkShopId
		{
			get { return GetRefNullableId(WorkShopIdProperty); }
			set { SetRefNullableId(WorkShopIdProperty, value); }
		}
		public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<InstrumentRule>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
		public Enterprise WorkShop
		{
			get { return GetRefEntity(WorkShopProperty); }
			set { SetRefEntity(WorkShopProperty, value); }
		}

		/// <summary>
		/// This id is labelled production line, while its paired reference is labelled resource;
		/// both describe the same WipResource link.
		/// </summary>
		[LabelAttribute("产线")]
		public static readonly IRefIdProperty ResourceIdProperty = P<InstrumentRule>.RegisterRefId<double>(e => e.ResourceId);
		public double? ResourceId
		{
			get { return GetRefNullableId(ResourceIdProperty); }
			set { SetRefNullableId(ResourceIdProperty, value); }
		}

		[LabelAttribute("资源")]
		public static readonly RefEntityProperty<WipResource> ResourceProperty = P<InstrumentRule>.RegisterRef(e => e.Resource, ResourceIdProperty);
		public WipResource Resource
		{
			get { return GetRefEntity(ResourceProperty); }
			set { SetRefEntity(ResourceProperty, value); }
		}


		/// <summary>
		/// The process link uses the same nullable id plus reference pattern as the workshop.
		/// </summary>
		[LabelAttribute("工序")]
		public static readonly IRefIdProperty ProcessIdProperty = P<InstrumentRule>.RegisterRefId<double>(e => e.ProcessId);
		public double? ProcessId
		{
			get { return GetRefNullableId(ProcessIdProperty); }
			set { SetRefNullableId(ProcessIdProperty, value); }
		}
		public static readonly RefEntityProperty<Process> ProcessProperty = P<InstrumentRule>.RegisterRef(e => e.Process, ProcessIdProperty);
		public Process Process
		{
			get { return GetRefEntity(ProcessProperty); }
			set { SetRefEntity(ProcessProperty, value); }
		}
		/// <summary>
		/// Each InstrumentRuleDetail carries a strong InstrumentRuleId reference back to a rule.
		/// The list has no setter, so callers change its contents rather than replace it.
		/// </summary>
		[LabelAttribute("规则明细")]
		public static readonly ListProperty<EntityList<InstrumentRuleDetail>> InstrumentRuleDetailListProperty = P<InstrumentRule>.RegisterList(e => e.InstrumentRuleDetailList);
		public EntityList<InstrumentRuleDetail> InstrumentRuleDetailList
		{
			get { return GetLazyList(InstrumentRuleDetailListProperty); }
		}

		/// <summary>
		/// Energy is nullable, so a rule can carry no figure.
		/// </summary>
		[LabelAttribute("能耗")]
		public static readonly Property<decimal?> EnergyProperty = P<InstrumentRule>.Register(e => e.Energy);
		public decimal? Energy
		{
			get { return GetProperty(EnergyProperty); }
			set { SetProperty(EnergyProperty, value); }
		}


		//冗余关系名称
		public string ResourceCode
		{
			get { return GetProperty(ResourceCodeProperty); }
		}
		/// <summary>
		/// View property: its value comes from Resource.Code through the registered expression. It
		/// has no setter, so it changes only through the linked resource.
		/// </summary>
		[LabelAttribute("产线编码")]
		public static readonly Property<string> ResourceCodeProperty = P<InstrumentRule>.RegisterView(e => e.ResourceCode, e => e.Resource.Code);

		public string ResourceName
		{
			get { return GetProperty(ResourceNameProperty); }
		}
		/// <summary>
		/// Same view pattern as ResourceCode, taking the linked resource's name.
		/// </summary>
		[LabelAttribute("产线名称")]
		public static readonly Property<string> ResourceNameProperty = P<InstrumentRule>.RegisterView(e => e.ResourceName, e => e.Resource.Name);

	}
}

namespace CYVIVO.MES.Instruments
{
	internal class InstrumentRuleConfig : EntityConfig<InstrumentRule>
	{
		protected override void ConfigMeta()
		{
			// Every registered property is mapped to EQU_Instrument_Rule, so a property added to
			// the class needs no change here; phantoms are enabled on the same meta.
			Meta.MapTable("EQU_Instrument_Rule").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
