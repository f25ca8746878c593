/*
 * Defines a root data entity for a capacity quota rule. Each rule holds optional daily lower and
 * upper load hours and is scoped by a required process tech and by optional factory, resource
 * group, customer and item. Each field is a statically registered property that is read and
 * written through the base class's GetProperty/SetProperty family. Each reference is a pair: an id
 * property, plus an entity property registered against that id property. The three name properties
 * are read-only views that follow a reference to the referenced entity's Name, and
 * CapacityQuotaConfig maps the entity to the APS_CAPACITY_QUOTA table.
 */
using System;

using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Data;
using CYVIVO.APS.Common.ResourceGroups;

namespace CYVIVO.APS.AdvancePlan.CapacityQuotas
{
	/// <summary>
	/// 产能额度设置
	/// </summary>
	[RootEntity]
	[ConditionQueryType(typeof(CapacityQuotaCriteria))]
	[Label("产能额度规则")]
	[System.Serializable]
	public class CapacityQuota : DataEntity
	{
		/// <summary>
		/// 负载日上限
		/// </summary>
		[Label("负载日上限（H）")]
		public static readonly Property<decimal?> LoadDailyUpperHoursProperty = P<CapacityQuota>.Register(e => e.LoadDailyUpperHours);
		/// <summary>
		/// 负载日上限
		/// </summary>
		public decimal? LoadDailyUpperHours
		{
			// The value is nullable, so a rule can leave the upper limit unset.
			get { return GetProperty(LoadDailyUpperHoursProperty); }
			set { SetProperty(LoadDailyUpperHoursProperty, value); }
		}

		/// <summary>
		/// 产能下限
		/// </summary>
		[Label("产能日下限（H）")]
		public static readonly Property<decimal?> LoadDailyLowerHoursProperty = P<CapacityQuota>.Register(e => e.LoadDailyLowerHours);
		/// <summary>
		/// 负载日下限
		/// </summary>
		public decimal? LoadDailyLowerHours
		{
			// Nullable like the upper limit and stored under its own registered property, so the
			// two limits can be set independently and in either order.
			get { return GetProperty(LoadDailyLowerHoursProperty); }
			set { SetProperty(LoadDailyLowerHoursProperty, value); }
		}

		/// <summary>
		/// 资源组Id
		/// </summary>
		public static readonly IRefIdProperty ResourceGroupIdProperty = P<CapacityQuota>.RegisterRefId<double>(i => i.ResourceGroupId, ReferenceType.Default);
		/// <summary>
		/// 资源组Id
		/// </summary>
		public double? ResourceGroupId
		{
			// Registered as a double reference id but read through the nullable accessor, so a
			// quota may have no resource group; the cast converts the accessor's result to
			// double?.
			get { return (double?)GetRefNullableId(ResourceGroupIdProperty); }
			set { SetRefNullableId(ResourceGroupIdProperty, value); }
		}

		/// <summary>
		/// 资源组
		/// </summary>
		public static readonly RefEntityProperty<ResourceGroup> ResourceGroupProperty = P<CapacityQuota>.RegisterRef(e => e.ResourceGroup, ResourceGroupIdProperty);
		/// <summary>
		/// 资源组
		/// </summary>
		public ResourceGroup ResourceGroup
		{
			// ResourceGroupProperty was registered against ResourceGroupIdProperty, so this entity
			// and ResourceGroupId describe the same reference.
			get { return GetRefEntity(ResourceGroupProperty); }
			set { SetRefEntity(ResourceGroupProperty, value); }
		}

		/// <summary>
		/// 工厂Id
		/// </summary>
		public static readonly IRefIdProperty FactoryIdProperty = P<CapacityQuota>.RegisterRefId<double>(i => i.FactoryId, ReferenceType.Default);
		/// <summary>
		/// 工厂Id
		/// </summary>
		public double? FactoryId
		{
			// Same pattern as ResourceGroupId: an optional factory reference held as a nullable
			// double.
			get { return (double?)GetRefNullableId(FactoryIdProperty); }
			set { SetRefNullableId(FactoryIdProperty, value); }
		}

		/// <summary>
		/// 工厂
		/// </summary>
		public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<CapacityQuota>.RegisterRef(e => e.Factory, FactoryIdProperty);
		/// <summary>
		/// 工厂
		/// </summary>
		public Enterprise Factory
		{
			get { return GetRefEntity(FactoryProperty); }
			set { SetRefEntity(FactoryProperty, value); }
		}


		/// <summary>
		/// 工艺Id
		/// </summary>
		public static readonly IRefIdProperty ProcessTechIdProperty = P<CapacityQuota>.RegisterRefId<double>(i => i.ProcessTechId, ReferenceType.Default);
		/// <summary>
		/// 工艺Id
		/// </summary>
		public double ProcessTechId
		{
			// Unlike the other references, this one uses the non-nullable GetRefId and SetRefId,
			// so every quota is expected to name a process tech.
			get { return (double)GetRefId(ProcessTechIdProperty); }
			set { SetRefId(ProcessTechIdProperty, value); }
		}
		/// <summary>
		/// 工艺
		/// </summary>
		public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<CapacityQuota>.RegisterRef(e => e.ProcessTech, ProcessTechIdProperty);
		/// <summary>
		/// 工艺
		/// </summary>
		public ProcessTech ProcessTech
		{
			get { return GetRefEntity(ProcessTechProperty); }
			set { SetRefEntity(ProcessTechProperty, value); }
		}
		/// <summary>
		/// 制程名称
		/// </summary>
		[Label("制程名称")]
		public static readonly Property<string> ProcessTechNameProperty = P<CapacityQuota>.RegisterView(e => e.ProcessTechName, p => p.ProcessTech.Name);
		/// <summary>
		/// A view property with no setter: RegisterView derives its value from ProcessTech.Name, so
		/// it changes only when the referenced process tech changes.
		/// </summary>
		public string ProcessTechName
		{
			get { return GetProperty(ProcessTechNameProperty); }
		}

		/// <summary>
		/// 客户Id
		/// </summary>
		public static readonly IRefIdProperty CustomerIdProperty = P<CapacityQuota>.RegisterRefId<double>(i => i.CustomerId, ReferenceType.Default);
		/// <summary>
		/// 客户Id
		/// </summary>
		public double? CustomerId
		{
			get { return (double?)GetRefNullableId(CustomerIdProperty); }
			set { SetRefNullableId(CustomerIdProperty, value); }
		}
		/// <summary>
		/// 客户
		/// </summary>
		public static readonly RefEntityProperty<Customer> CustomerProperty = P<CapacityQuota>.RegisterRef(e => e.Customer, CustomerIdProperty);
		/// <summary>
		/// 客户
		/// </summary>
		public Customer Customer
		{
			get { return GetRefEntity(CustomerProperty); }
			set { SetRefEntity(CustomerProperty, value); }
		}
		/// <summary>
		/// 客户名称
		/// </summary>
		[Label("客户名称")]
		public static readonly Property<string> CustomerNameProperty = P<CapacityQuota>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
		/// <summary>
		/// A read-only view of Customer.Name, registered the same way as ProcessTechName.
		/// </summary>
		public string CustomerName
		{
			get { return GetProperty(CustomerNameProperty); }
		}

		/// <summary>
		/// 物料Id
		/// </summary>
		public static readonly IRefIdProperty ItemIdProperty = P<CapacityQuota>.RegisterRefId<double>(i => i.ItemId, ReferenceType.Default);
		/// <summary>
		/// 物料Id
		/// </summary>
		public double? ItemId
		{
			// An optional item reference; ItemName below reads Item.Name through it.
			get { return (double?)GetRefNullableId(ItemIdProperty); }
			set { SetRefNullableId(ItemIdProperty, value); }
		}
		/// <summary>
		/// 物料
		/// </summary>
		public static readonly RefEntityProperty<Item> ItemProperty = P<CapacityQuota>.RegisterRef(e => e.Item, ItemIdProperty);
		/// <summary>
		/// 物料
		/// </summary>
		public Item Item
		{
			get { return GetRefEntity(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}
		/// <summary>
		/// 物料名称
		/// </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<CapacityQuota>.RegisterView(e => e.ItemName, p => p.Item.Name);
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
		}
	}

	class CapacityQuotaConfig : EntityConfig<CapacityQuota>
	{
		protected override void ConfigMeta()
		{
			// Binds the entity to the APS_CAPACITY_QUOTA table and maps every registered property
			// by the framework's default rules.
			Meta.MapTable("APS_CAPACITY_QUOTA").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
