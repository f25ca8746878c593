/*
 * Defines the label-reuse bill, a root entity whose values all live in managed properties
 * registered in the metadata partial class below, so each accessor just forwards to
 * GetProperty/SetProperty or the reference helpers. The header holds an item reference, twelve lot
 * attributes, two item extension-property strings and a lazily loaded list of
 * PackingLabelAdjustDetail rows. Item code, item name and the extension flag are read-only view
 * values taken through the Item reference. The InputType? flags and IsBatch are plain settable
 * properties that the config class keeps out of the table. Queries use PackingLabelAdjustCriteria
 * and numbering comes from CommonConfigs.NoConfig, per the class attributes.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.Common
{
	/// <summary>
	/// 标签重用
	/// </summary>
	[RootEntity()]
	[DisplayMember("No")]
	[Label("标签重用")]
	[ConditionQueryType(typeof(PackingLabelAdjustCriteria))]
	[EntityWithConfig(typeof(CommonConfigs.NoConfig))]
	[Serializable]
	public partial class PackingLabelAdjust : BaseBill
	{
		/// <summary>
		/// 物料扩展属性
		/// 最大长度为120
		/// </summary>
		public string ItemExtProp
		{
			// Reads the value stored under ItemExtPropProperty, whose registration carries
			// [MaxLength(120)]; the database column width is set separately in the config class as
			// 480.
			get { return this.GetProperty(ItemExtPropProperty); }
			set { this.SetProperty(ItemExtPropProperty, value); }
		}

		/// <summary>
		/// 物料扩展属性
		/// 最大长度为500
		/// </summary>
		public string ItemExtPropName
		{
			// Companion of ItemExtProp with the same label text, told apart only by name and by
			// its [MaxLength(500)] limit; its column width is set to 2000 in the config class.
			get { return this.GetProperty(ItemExtPropNameProperty); }
			set { this.SetProperty(ItemExtPropNameProperty, value); }
		}

		/// <summary>
		/// 生产日期
		/// </summary>
		public DateTime? LotAtt01
		{
			// LotAtt01, LotAtt02, LotAtt03 and LotAtt12 are nullable dates, so null means the
			// attribute was not given; nothing in this class ties them to the IsProductDate or
			// IsInvalidDate flags.
			get { return this.GetProperty(LotAtt01Property); }
			set { this.SetProperty(LotAtt01Property, value); }
		}

		/// <summary>
		/// 失效日期
		/// </summary>
		public DateTime? LotAtt02
		{
			get { return this.GetProperty(LotAtt02Property); }
			set { this.SetProperty(LotAtt02Property, value); }
		}

		/// <summary>
		/// 收货日期
		/// </summary>
		public DateTime? LotAtt03
		{
			// LotAtt03 carries the receiving-date label; like the other dates it is stored as
			// given, with no ordering check against LotAtt01 or LotAtt02.
			get { return this.GetProperty(LotAtt03Property); }
			set { this.SetProperty(LotAtt03Property, value); }
		}

		/// <summary>
		/// 生产批次
		/// </summary>
		public string LotAtt04
		{
			get { return this.GetProperty(LotAtt04Property); }
			set { this.SetProperty(LotAtt04Property, value); }
		}

		/// <summary>
		/// 批次属性05
		/// </summary>
		public decimal? LotAtt05
		{
			// LotAtt05 is the only numeric lot attribute, kept as decimal? so an unset value stays
			// null rather than becoming zero.
			get { return this.GetProperty(LotAtt05Property); }
			set { this.SetProperty(LotAtt05Property, value); }
		}

		/// <summary>
		/// 批次属性06
		/// </summary>
		public string LotAtt06
		{
			// LotAtt04 and LotAtt06 to LotAtt11 are strings whose registrations carry no length
			// limit, unlike the two extension-property strings.
			get { return this.GetProperty(LotAtt06Property); }
			set { this.SetProperty(LotAtt06Property, value); }
		}

		/// <summary>
		/// 批次属性07
		/// </summary>
		public string LotAtt07
		{
			get { return this.GetProperty(LotAtt07Property); }
			set { this.SetProperty(LotAtt07Property, value); }
		}

		/// <summary>
		/// 批次属性08
		/// </summary>
		public string LotAtt08
		{
			get { return this.GetProperty(LotAtt08Property); }
			set { this.SetProperty(LotAtt08Property, value); }
		}

		/// <summary>
		/// 批次属性09
		/// </summary>
		public string LotAtt09
		{
			get { return this.GetProperty(LotAtt09Property); }
			set { this.SetProperty(LotAtt09Property, value); }
		}

		/// <summary>
		/// 批次属性10
		/// </summary>
		public string LotAtt10
		{
			get { return this.GetProperty(LotAtt10Property); }
			set { this.SetProperty(LotAtt10Property, value); }
		}

		/// <summary>
		/// 批次属性11
		/// </summary>
		public string LotAtt11
		{
			get { return this.GetProperty(LotAtt11Property); }
			set { this.SetProperty(LotAtt11Property, value); }
		}

		/// <summary>
		/// 批次属性12
		/// </summary>
		public DateTime? LotAtt12
		{
			get { return this.GetProperty(LotAtt12Property); }
			set { this.SetProperty(LotAtt12Property, value); }
		}

		/// <summary>
		/// Child rows of the bill; the property has no setter, so callers add or remove rows on the
		/// returned list instead of replacing it.
		/// </summary>
		public EntityList<PackingLabelAdjustDetail> PackingLabelAdjustDetailList
		{
			// GetLazyList loads the detail rows on first access rather than with the header, so
			// reading this property can trigger a fetch.
			get { return this.GetLazyList<EntityList<PackingLabelAdjustDetail>>(PackingLabelAdjustDetailListProperty); }
		}

		/// <summary>
		/// 状态
		/// </summary>
		public PackLabelAdjustState BillState
		{
			// BillState is a non-nullable enum, so a new bill holds the enum's default member
			// until a state is assigned.
			get { return this.GetProperty(BillStateProperty); }
			set { this.SetProperty(BillStateProperty, value); }
		}

		/// <summary>
		/// 物料编码
		/// </summary>
		public double ItemId
		{
			// The stored reference id is cast to double, matching the double type passed to
			// RegisterRefId for ItemIdProperty; this is the raw key, not the loaded Item.
			get { return (double)GetRefId(ItemIdProperty); }
			// Setting only the id is enough; the Item entity is then obtained from this id when
			// the Item property is read.
			set { SetRefId(ItemIdProperty, value); }
		}

		/// <summary>
		/// 物料编码
		/// </summary>
		public Item Item
		{
			// ItemProperty is registered on top of ItemIdProperty, so the Item entity and ItemId
			// are two views of one reference.
			get { return this.GetRefEntity<Item>(ItemProperty); }
			set { this.SetRefEntity(ItemProperty, value); }
		}
        /// <summary>
        /// 启用扩展属性
        /// </summary>
		public bool EnableExtPro
		{
			// Read-only view value registered as view.Item.EnableExtendProperty; it reflects the
			// referenced item and has meaning only once an item is referenced.
			get { return this.GetProperty(EnableExtProProperty); }
		}

		/// <summary>
		/// 物料编码
		/// </summary>
		public string ItemCode
		{
			// Like ItemName below, a view value taken from Item.Code; with no setter it changes
			// only when the bill points at another item.
			get { return this.GetProperty(ItemCodeProperty); }
		}

		/// <summary>
		/// 物料名称
		/// </summary>
		public string ItemName
		{
			get { return this.GetProperty(ItemNameProperty); }
		}

		/// <summary>
		/// 是否管理生产日期
		/// </summary>
		public InputType? IsProductDate
		{
			// These InputType? flags have setters, but the config class excludes them from the
			// table, so values set here are not saved with the bill and must be filled again after
			// loading.
			get { return this.GetProperty(IsProductDateProperty); }
			set { this.SetProperty(IsProductDateProperty, value); }
		}

		/// <summary>
		/// 是否管理失效日期
		/// </summary>
		public InputType? IsInvalidDate
		{
			// IsInvalidDate sits beside LotAtt02 and IsProductBatch beside LotAtt04 in meaning;
			// nothing in this class reads any of these flags.
			get { return this.GetProperty(IsInvalidDateProperty); }
			set { this.SetProperty(IsInvalidDateProperty, value); }
		}

		/// <summary>
		/// 是否管理批次（生产批次）
		/// </summary>
		public InputType? IsProductBatch
		{
			get { return this.GetProperty(IsProductBatchProperty); }
			set { this.SetProperty(IsProductBatchProperty, value); }
		}

		/// <summary>
		/// 是否管理批次属性05
		/// </summary>
		public InputType? IsBatchArr05
		{
			// IsBatchArr05 to IsBatchArr12 pair with LotAtt05 to LotAtt12 by number; unlike the
			// lot attributes, their registrations carry no Label attribute.
			get { return this.GetProperty(IsBatchArr05Property); }
			set { this.SetProperty(IsBatchArr05Property, value); }
		}

		/// <summary>
		/// 是否管理批次属性06
		/// </summary>
		public InputType? IsBatchArr06
		{
			get { return this.GetProperty(IsBatchArr06Property); }
			set { this.SetProperty(IsBatchArr06Property, value); }
		}

		/// <summary>
		/// 是否管理批次属性07
		/// </summary>
		public InputType? IsBatchArr07
		{
			get { return this.GetProperty(IsBatchArr07Property); }
			set { this.SetProperty(IsBatchArr07Property, value); }
		}

		/// <summary>
		/// 是否管理批次属性08
		/// </summary>
		public InputType? IsBatchArr08
		{
			get { return this.GetProperty(IsBatchArr08Property); }
			set { this.SetProperty(IsBatchArr08Property, value); }
		}

		/// <summary>
		/// 是否管理批次属性09
		/// </summary>
		public InputType? IsBatchArr09
		{
			get { return this.GetProperty(IsBatchArr09Property); }
			set { this.SetProperty(IsBatchArr09Property, value); }
		}

		/// <summary>
		/// 是否管理批次属性10
		/// </summary>
		public InputType? IsBatchArr10
		{
			get { return this.GetProperty(IsBatchArr10Property); }
			set { this.SetProperty(IsBatchArr10Property, value); }
		}

		/// <summary>
		/// 是否管理批次属性11
		/// </summary>
		public InputType? IsBatchArr11
		{
			get { return this.GetProperty(IsBatchArr11Property); }
			set { this.SetProperty(IsBatchArr11Property, value); }
		}

		/// <summary>
		/// 是否管理批次属性12
		/// </summary>
		public InputType? IsBatchArr12
		{
			get { return this.GetProperty(IsBatchArr12Property); }
			set { this.SetProperty(IsBatchArr12Property, value); }
		}

		/// <summary>
		/// 是否批次管理
		/// </summary>
		public bool IsBatch
		{
		    // IsBatch is a plain bool that the config class also keeps out of the table, so a bill
		    // read back from storage starts with it false.
		    get { return GetProperty(IsBatchProperty); }
		    set { SetProperty(IsBatchProperty, value); }
		}
	}

	#region 元数据

	public partial class PackingLabelAdjust
	{
		/// <summary>
		/// 物料扩展属性
		/// </summary>
		[Label("物料扩展属性")]
		[MaxLength(120)]
		public static readonly Property<string> ItemExtPropProperty = P<PackingLabelAdjust>.Register(e => e.ItemExtProp);
		/// <summary>
		/// 物料扩展属性
		/// </summary>
		[Label("物料扩展属性")]
		[MaxLength(500)]
		public static readonly Property<string> ItemExtPropNameProperty = P<PackingLabelAdjust>.Register(e => e.ItemExtPropName);
		/// <summary>
		/// 生产日期
		/// </summary>
		[Label("生产日期")]
		public static readonly Property<DateTime?> LotAtt01Property = P<PackingLabelAdjust>.Register(e => e.LotAtt01);
		/// <summary>
		/// 失效日期
		/// </summary>
		[Label("失效日期")]
		public static readonly Property<DateTime?> LotAtt02Property = P<PackingLabelAdjust>.Register(e => e.LotAtt02);
		/// <summary>
		/// 收货日期
		/// </summary>
		[Label("收货日期")]
		public static readonly Property<DateTime?> LotAtt03Property = P<PackingLabelAdjust>.Register(e => e.LotAtt03);
		/// <summary>
		/// 生产批次
		/// </summary>
		[Label("生产批次")]
		public static readonly Property<string> LotAtt04Property = P<PackingLabelAdjust>.Register(e => e.LotAtt04);
		/// <summary>
		/// 批次属性05
		/// </summary>
		[Label("批次属性05")]
		public static readonly Property<decimal?> LotAtt05Property = P<PackingLabelAdjust>.Register(e => e.LotAtt05);
		/// <summary>
		/// 批次属性06
		/// </summary>
		[Label("批次属性06")]
		public static readonly Property<string> LotAtt06Property = P<PackingLabelAdjust>.Register(e => e.LotAtt06);
		/// <summary>
		/// 批次属性07
		/// </summary>
		[Label("批次属性07")]
		public static readonly Property<string> LotAtt07Property = P<PackingLabelAdjust>.Register(e => e.LotAtt07);
		/// <summary>
		/// 批次属性08
		/// </summary>
		[Label("批次属性08")]
		public static readonly Property<string> LotAtt08Property = P<PackingLabelAdjust>.Register(e => e.LotAtt08);
		/// <summary>
		/// 批次属性09
		/// </summary>
		[Label("批次属性09")]
		public static readonly Property<string> LotAtt09Property = P<PackingLabelAdjust>.Register(e => e.LotAtt09);
		/// <summary>
		/// 批次属性10
		/// </summary>
		[Label("批次属性10")]
		public static readonly Property<string> LotAtt10Property = P<PackingLabelAdjust>.Register(e => e.LotAtt10);
		/// <summary>
		/// 批次属性11
		/// </summary>
		[Label("批次属性11")]
		public static readonly Property<string> LotAtt11Property = P<PackingLabelAdjust>.Register(e => e.LotAtt11);
		/// <summary>
		/// 批次属性12
		/// </summary>
		[Label("批次属性12")]
		public static readonly Property<DateTime?> LotAtt12Property = P<PackingLabelAdjust>.Register(e => e.LotAtt12);
		/// <summary>
		/// Registered with RegisterList rather than Register, which is what lets
		/// PackingLabelAdjustDetailList be fetched lazily through GetLazyList.
		/// </summary>
		public static readonly ListProperty<EntityList<PackingLabelAdjustDetail>> PackingLabelAdjustDetailListProperty = P<PackingLabelAdjust>.RegisterList(e => e.PackingLabelAdjustDetailList);
		/// <summary>
		/// 状态
		/// </summary>
		[Label("状态")]
		public static readonly Property<PackLabelAdjustState> BillStateProperty = P<PackingLabelAdjust>.Register(e => e.BillState);

		/// <summary>
		/// 物料编码
		/// </summary>
		[Label("物料编码")]
		public static readonly IRefIdProperty ItemIdProperty = P<PackingLabelAdjust>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
		/// <summary>
		/// 物料编码
		/// </summary>
		public static readonly RefEntityProperty<Item> ItemProperty = P<PackingLabelAdjust>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 启用扩展属性
        /// </summary>
		[Label("启用扩展属性")]
        public static readonly Property<bool> EnableExtProProperty = P<PackingLabelAdjust>.RegisterView(e => e.EnableExtPro, view => view.Item.EnableExtendProperty);
		/// <summary>
		/// 物料编码
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<PackingLabelAdjust>.RegisterView(e => e.ItemCode, view => view.Item.Code);
		/// <summary>
		/// 物料名称
		/// </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<PackingLabelAdjust>.RegisterView(e => e.ItemName, view => view.Item.Name);
		/// <summary>
		/// 是否管理生产日期
		/// </summary>
		public static readonly Property<InputType?> IsProductDateProperty = P<PackingLabelAdjust>.Register(e => e.IsProductDate);
		/// <summary>
		/// 是否管理失效日期
		/// </summary>
		public static readonly Property<InputType?> IsInvalidDateProperty = P<PackingLabelAdjust>.Register(e => e.IsInvalidDate);
		/// <summary>
		/// 是否管理批次（生产批次）
		/// </summary>
		public static readonly Property<InputType?> IsProductBatchProperty = P<PackingLabelAdjust>.Register(e => e.IsProductBatch);
		/// <summary>
		/// 是否管理批次属性05
		/// </summary>
		public static readonly Property<InputType?> IsBatchArr05Property = P<PackingLabelAdjust>.Register(e => e.IsBatchArr05);
		/// <summary>
		/// 是否管理批次属性06
		/// </summary>
		public static readonly Property<InputType?> IsBatchArr06Property = P<PackingLabelAdjust>.Register(e => e.IsBatchArr06);
		/// <summary>
		/// 是否管理批次属性07
		/// </summary>
		public static readonly Property<InputType?> IsBatchArr07Property = P<PackingLabelAdjust>.Register(e => e.IsBatchArr07);
		/// <summary>
		/// 是否管理批次属性08
		/// </summary>
		public static readonly Property<InputType?> IsBatchArr08Property = P<PackingLabelAdjust>.Register(e => e.IsBatchArr08);
		/// <summary>
		/// 是否管理批次属性09
		/// </summary>
		public static readonly Property<InputType?> IsBatchArr09Property = P<PackingLabelAdjust>.Register(e => e.IsBatchArr09);
		/// <summary>
		/// 是否管理批次属性10
		/// </summary>
		public static readonly Property<InputType?> IsBatchArr10Property = P<PackingLabelAdjust>.Register(e => e.IsBatchArr10);
		/// <summary>
		/// 是否管理批次属性11
		/// </summary>
		public static readonly Property<InputType?> IsBatchArr11Property = P<PackingLabelAdjust>.Register(e => e.IsBatchArr11);
		/// <summary>
		/// 是否管理批次属性12
		/// </summary>
		public static readonly Property<InputType?> IsBatchArr12Property = P<PackingLabelAdjust>.Register(e => e.IsBatchArr12);
		/// <summary>
		/// 是否批次管理
		/// </summary>
		[Label("是否批次管理")]
		public static readonly Property<bool> IsBatchProperty = P<PackingLabelAdjust>.Register(e => e.IsBatch);

	}

	#endregion
}
