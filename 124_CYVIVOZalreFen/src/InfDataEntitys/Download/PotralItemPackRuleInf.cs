/*
 * Holds an item's packaging rule from the portal as a root entity with child detail rows, each
 * describing one packaging level. Neither class keeps fields. Each property is registered once as
 * a static descriptor, and its getter and setter only forward to GetProperty/SetProperty, so the
 * entity base class holds the values. A detail row points back to its root through a parent
 * reference id plus a reference property registered against that id, and the root reaches its rows
 * through DetailList. The config class maps the detail type and all its registered properties to
 * the PORTAL_INF_ITEM_PACK_RULE_DTL table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
	/// <summary>
	/// 门户包装规格表：从门户下载的物料包装规则
	/// </summary>
	[Serializable]
	[RootEntity]
	[CriteriaQuery]
	[Label("门户包装规格表")]
	public class PotralItemPackRuleInf : CYVIVO.ERPInterface.Common.InfDataEntitys.Download.DownloadBaseEntity
	{
		/// <summary>
		/// 编码
		/// </summary>
		[Label("编码")]
		public static readonly Property<string> CodeProperty = P<PotralItemPackRuleInf>.Register(e => e.Code);
		/// <summary>
		/// The Register lambda just above names this accessor, which ties the static CodeProperty
		/// descriptor to it as the key into the property store. Every property in both classes
		/// follows this pattern, so a descriptor and its accessor must be renamed or retyped
		/// together.
		/// </summary>
		public string Code
		{
			get { return GetProperty(CodeProperty); }
			set { SetProperty(CodeProperty, value); }
		}

		/// <summary>
		/// 名称
		/// </summary>
		[Label("名称")]
		public static readonly Property<string> NameProperty = P<PotralItemPackRuleInf>.Register(e => e.Name);
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}

		/// <summary>
		/// 描述
		/// </summary>
		[Label("描述")]
		public static readonly Property<string> DescriptionProperty = P<PotralItemPackRuleInf>.Register(e => e.Description);
		public string Description
		{
			get { return GetProperty(DescriptionProperty); }
			set { SetProperty(DescriptionProperty, value); }
		}

		/// <summary>
		/// 是否默认
		/// </summary>
		[Label("是否默认")]
		public static readonly Property<bool> IsDefaultProperty = P<PotralItemPackRuleInf>.Register(e => e.IsDefault);
		/// <summary>
		/// Stored as downloaded. Nothing in this class checks how many rules for one item have this
		/// flag set.
		/// </summary>
		public bool IsDefault
		{
			get { return GetProperty(IsDefaultProperty); }
			set { SetProperty(IsDefaultProperty, value); }
		}

		/// <summary>
		/// 包装规则Id
		/// </summary>
		[Label("包装规则Id")]
		public static readonly Property<double> PackageRuleIdProperty = P<PotralItemPackRuleInf>.Register(e => e.PackageRuleId);
		/// <summary>
		/// Ids in this file are doubles. PackageRuleId and ItemId are non-nullable, so unlike
		/// NumberRuleId and PrintTemplateId on the detail they have no null state to mean "absent".
		/// </summary>
		public double PackageRuleId
		{
			get { return GetProperty(PackageRuleIdProperty); }
			set { SetProperty(PackageRuleIdProperty, value); }
		}

		/// <summary>
		/// 包装规则编码
		/// </summary>
		[Label("包装规则编码")]
		public static readonly Property<string> PackageRuleCodeProperty = P<PotralItemPackRuleInf>.Register(e => e.PackageRuleCode);
		/// <summary>
		/// The rule is carried both as an id and as a code, and neither is derived from the other
		/// here. If only one is assigned, the two can disagree.
		/// </summary>
		public string PackageRuleCode
		{
			get { return GetProperty(PackageRuleCodeProperty); }
			set { SetProperty(PackageRuleCodeProperty, value); }
		}

		/// <summary>
		/// 物料Id
		/// </summary>
		[Label("物料Id")]
		public static readonly Property<double> ItemIdProperty = P<PotralItemPackRuleInf>.Register(e => e.ItemId);
		/// <summary>
		/// The item uses the same id-plus-code pairing as the package rule, with no link kept
		/// between the two values.
		/// </summary>
		public double ItemId
		{
			get { return GetProperty(ItemIdProperty); }
			set { SetProperty(ItemIdProperty, value); }
		}

		/// <summary>
		/// 物料编码
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<PotralItemPackRuleInf>.Register(e => e.ItemCode);
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
			set { SetProperty(ItemCodeProperty, value); }
		}

		/// <summary>
		/// 包装规则明细
		/// </summary>
		public static readonly ListProperty<EntityList<PotralItemPackRuleDtlInf>> DetailListProperty = P<PotralItemPackRuleInf>.RegisterList(e => e.DetailList);
		/// <summary>
		/// There is no setter. Callers change the detail rows by adding to or removing from the
		/// returned list rather than by replacing it.
		/// </summary>
		public EntityList<PotralItemPackRuleDtlInf> DetailList
		{
			// Uses GetLazyList, the list accessor that matches the RegisterList call on
			// DetailListProperty, instead of GetProperty.
			get { return GetLazyList(DetailListProperty); }
		}
	}

	/// <summary>
	/// 门户包装规格明细表
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("门户包装规格明细表")]
	public class PotralItemPackRuleDtlInf : CYVIVO.ERPInterface.Common.InfDataEntitys.Download.DownloadBaseEntity
	{
		/// <summary>
		/// 门户包装规格表
		/// </summary>
		public static readonly IRefIdProperty PotralItemPackRuleInfIdProperty = P<PotralItemPackRuleDtlInf>.RegisterRefId(e => e.PotralItemPackRuleInfId, ReferenceType.Parent);
		/// <summary>
		/// Registered with ReferenceType.Parent, which makes this id the link from a detail row to
		/// the root rule that owns it.
		/// </summary>
		public string PotralItemPackRuleInfId
		{
			// The stored reference id is cast directly to string. A null id passes through as
			// null, but a stored value of any other type, such as a boxed number, would make this
			// getter throw InvalidCastException.
			get { return (string)GetRefId(PotralItemPackRuleInfIdProperty); }
			set { SetRefId(PotralItemPackRuleInfIdProperty, value); }
		}

		/// <summary>
		/// Registered against PotralItemPackRuleInfIdProperty, so this navigation property and the
		/// id above describe one and the same link to the parent row.
		/// </summary>
		public static readonly RefEntityProperty<PotralItemPackRuleInf> PotralItemPackRuleInfProperty = P<PotralItemPackRuleDtlInf>.RegisterRef(e => e.PotralItemPackRuleInf, PotralItemPackRuleInfIdProperty);
		public PotralItemPackRuleInf PotralItemPackRuleInf
		{
			get { return GetRefEntity(PotralItemPackRuleInfProperty); }
			set { SetRefEntity(PotralItemPackRuleInfProperty, value); }
		}

		/// <summary>
		/// 层级
		/// </summary>
		[Label("层级")]
		public static readonly Property<double> IndexProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.Index);
		/// <summary>
		/// The level of this row within the rule, kept as a double. Nothing in this class sorts
		/// DetailList by it or checks that levels are unique.
		/// </summary>
		public double Index
		{
			get { return GetProperty(IndexProperty); }
			set { SetProperty(IndexProperty, value); }
		}

		/// <summary>
		/// 数量
		/// </summary>
		[Label("数量")]
		public static readonly Property<decimal> QtyProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.Qty);
		/// <summary>
		/// Qty and LevelQty are independent stored decimals, and this class calculates neither one
		/// from the other.
		/// </summary>
		public decimal Qty
		{
			get { return GetProperty(QtyProperty); }
			set { SetProperty(QtyProperty, value); }
		}

		/// <summary>
		/// 层级数量
		/// </summary>
		[Label("层级数量")]
		public static readonly Property<decimal> LevelQtyProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.LevelQty);
		public decimal LevelQty
		{
			get { return GetProperty(LevelQtyProperty); }
			set { SetProperty(LevelQtyProperty, value); }
		}

		/// <summary>
		/// 描述
		/// </summary>
		[Label("描述")]
		public static readonly Property<string> DescriptionProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.Description);
		public string Description
		{
			get { return GetProperty(DescriptionProperty); }
			set { SetProperty(DescriptionProperty, value); }
		}

		/// <summary>
		/// 是否包装
		/// </summary>
		[Label("是否包装")]
		public static readonly Property<bool> IsPackageProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.IsPackage);
		/// <summary>
		/// IsPackage, IsOutStockLabel and IsInStockLabel are separate flags, so any combination of
		/// them can be stored on one row.
		/// </summary>
		public bool IsPackage
		{
			get { return GetProperty(IsPackageProperty); }
			set { SetProperty(IsPackageProperty, value); }
		}

		/// <summary>
		/// 是否出库标签
		/// </summary>
		[Label("是否出库标签")]
		public static readonly Property<bool> IsOutStockLabelProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.IsOutStockLabel);
		public bool IsOutStockLabel
		{
			get { return GetProperty(IsOutStockLabelProperty); }
			set { SetProperty(IsOutStockLabelProperty, value); }
		}

		/// <summary>
		/// 是否入库标签
		/// </summary>
		[Label("是否入库标签")]
		public static readonly Property<bool> IsInStockLabelProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.IsInStockLabel);
		public bool IsInStockLabel
		{
			get { return GetProperty(IsInStockLabelProperty); }
			set { SetProperty(IsInStockLabelProperty, value); }
		}

		/// <summary>
		/// 长
		/// </summary>
		[Label("长")]
		public static readonly Property<decimal> LengthProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.Length);
		public decimal Length
		{
			get { return GetProperty(LengthProperty); }
			set { SetProperty(LengthProperty, value); }
		}

		/// <summary>
		/// 宽
		/// </summary>
		[Label("宽")]
		public static readonly Property<decimal> WidthProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.Width);
		public decimal Width
		{
			get { return GetProperty(WidthProperty); }
			set { SetProperty(WidthProperty, value); }
		}

		/// <summary>
		/// 高
		/// </summary>
		[Label("高")]
		public static readonly Property<decimal> HeightProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.Height);
		public decimal Height
		{
			get { return GetProperty(HeightProperty); }
			set { SetProperty(HeightProperty, value); }
		}

		/// <summary>
		/// 体积
		/// </summary>
		[Label("体积")]
		public static readonly Property<decimal> VolumeProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.Volume);
		/// <summary>
		/// Volume is stored, not computed. A row with Length 2, Width 3 and Height 4 keeps whatever
		/// Volume was assigned rather than 24.
		/// </summary>
		public decimal Volume
		{
			get { return GetProperty(VolumeProperty); }
			set { SetProperty(VolumeProperty, value); }
		}

		/// <summary>
		/// 重量
		/// </summary>
		[Label("重量")]
		public static readonly Property<decimal> WeightProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.Weight);
		public decimal Weight
		{
			get { return GetProperty(WeightProperty); }
			set { SetProperty(WeightProperty, value); }
		}

		/// <summary>
		/// 是否打印
		/// </summary>
		[Label("是否打印")]
		public static readonly Property<bool> IsPrintProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.IsPrint);
		public bool IsPrint
		{
			get { return GetProperty(IsPrintProperty); }
			set { SetProperty(IsPrintProperty, value); }
		}

		/// <summary>
		/// 是否最小包装
		/// </summary>
		[Label("是否最小包装")]
		public static readonly Property<bool> IsMinPackingProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.IsMinPacking);
		/// <summary>
		/// Like IsDefault on the root, nothing here checks how many rows of one rule are marked as
		/// the minimum packing.
		/// </summary>
		public bool IsMinPacking
		{
			get { return GetProperty(IsMinPackingProperty); }
			set { SetProperty(IsMinPackingProperty, value); }
		}

		/// <summary>
		/// 是否序列号
		/// </summary>
		[Label("是否序列号")]
		public static readonly Property<bool> IsSequenceProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.IsSequence);
		public bool IsSequence
		{
			get { return GetProperty(IsSequenceProperty); }
			set { SetProperty(IsSequenceProperty, value); }
		}

		/// <summary>
		/// 编码规则Id
		/// </summary>
		[Label("编码规则Id")]
		public static readonly Property<double?> NumberRuleIdProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.NumberRuleId);
		/// <summary>
		/// Nullable, so a row can state that it has no number rule. NumberRuleCode below is a
		/// separate string that is not kept in step with this id.
		/// </summary>
		public double? NumberRuleId
		{
			get { return GetProperty(NumberRuleIdProperty); }
			set { SetProperty(NumberRuleIdProperty, value); }
		}

		/// <summary>
		/// 编码规则编码
		/// </summary>
		[Label("编码规则编码")]
		public static readonly Property<string> NumberRuleCodeProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.NumberRuleCode);
		public string NumberRuleCode
		{
			get { return GetProperty(NumberRuleCodeProperty); }
			set { SetProperty(NumberRuleCodeProperty, value); }
		}

		/// <summary>
		/// 打印模板Id
		/// </summary>
		[Label("打印模板Id")]
		public static readonly Property<double?> PrintTemplateIdProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.PrintTemplateId);
		/// <summary>
		/// Nullable like NumberRuleId. The template is carried as an id plus a name, and neither is
		/// filled from the other.
		/// </summary>
		public double? PrintTemplateId
		{
			get { return GetProperty(PrintTemplateIdProperty); }
			set { SetProperty(PrintTemplateIdProperty, value); }
		}

		/// <summary>
		/// 打印模板名称
		/// </summary>
		[Label("打印模板名称")]
		public static readonly Property<string> PrintTemplateNameProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.PrintTemplateName);
		public string PrintTemplateName
		{
			get { return GetProperty(PrintTemplateNameProperty); }
			set { SetProperty(PrintTemplateNameProperty, value); }
		}

		/// <summary>
		/// 包装单位Id
		/// </summary>
		[Label("包装单位Id")]
		public static readonly Property<double> PackageUnitIdProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.PackageUnitId);
		/// <summary>
		/// Non-nullable, unlike the two optional ids above. The unit's code and name that follow
		/// are stored alongside it without any lookup.
		/// </summary>
		public double PackageUnitId
		{
			get { return GetProperty(PackageUnitIdProperty); }
			set { SetProperty(PackageUnitIdProperty, value); }
		}

		/// <summary>
		/// 包装单位编码
		/// </summary>
		[Label("包装单位编码")]
		public static readonly Property<string> PackageUnitCodeProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.PackageUnitCode);
		public string PackageUnitCode
		{
			get { return GetProperty(PackageUnitCodeProperty); }
			set { SetProperty(PackageUnitCodeProperty, value); }
		}

		/// <summary>
		/// 包装单位名称
		/// </summary>
		[Label("包装单位名称")]
		public static readonly Property<string> PackageUnitNameProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.PackageUnitName);
		public string PackageUnitName
		{
			get { return GetProperty(PackageUnitNameProperty); }
			set { SetProperty(PackageUnitNameProperty, value); }
		}

		/// <summary>
		/// 是否主单位
		/// </summary>
		[Label("是否主单位")]
		public static readonly Property<bool> IsMasterUnitProperty = P<PotralItemPackRuleDtlInf>.Register(e => e.IsMasterUnit);
		/// <summary>
		/// A plain flag per row; no check ties it to a single row within the rule.
		/// </summary>
		public bool IsMasterUnit
		{
			get { return GetProperty(IsMasterUnitProperty); }
			set { SetProperty(IsMasterUnitProperty, value); }
		}
	}

	/// <summary>
	/// 门户包装规格明细表(PotralItemPackRuleDtlInf)
	/// </summary>
	internal class PotralItemPackRuleDtlInfConfig : EntityConfig<PotralItemPackRuleDtlInf>
	{
		/// <summary>
		/// Configures metadata for the detail type only. Everything it sets goes onto the Meta of
		/// PotralItemPackRuleDtlInf.
		/// </summary>
		protected override void ConfigMeta()
		{
			// MapAllProperties maps every registered property of the detail, including the parent
			// reference id, to the table. A property added to the class is therefore expected as a
			// column there too.
			Meta.MapTable("PORTAL_INF_ITEM_PACK_RULE_DTL").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
