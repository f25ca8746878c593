/*
 * Defines the root row of the portal item download interface data, mapped to PORTAL_INF_ITEM and
 * open to criteria queries. It carries item master data as registered managed properties: codes
 * and texts, state and classification enums, unit copies, precision and flags, several F-prefixed
 * string fields kept under their own names, and an ERP sub-warehouse id and code. Stock data lives
 * in a separate PotralItemStockDataInf reached through an optional reference. In/out limits are
 * PotralItemIOLimitInf child rows in IOLimitDetailList. Each property is a static registration
 * plus a wrapper that reads and writes it through the base entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.WMS;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
	/// <summary>
	/// 门户物料中间表：从门户下载的物料，库存资料与出入库上限另存
	/// </summary>
	[Serializable]
	[RootEntity]
	[CriteriaQuery]
	[Label("门户物料中间表")]
	public class PotralItemInf : CYVIVO.ERPInterface.Common.InfDataEntitys.Download.DownloadBaseEntity
	{
		/// <summary>
		/// 编码
		/// </summary>
		[Label("编码")]
		public static readonly Property<string> CodeProperty = P<PotralItemInf>.Register(e => e.Code);
		/// <summary>
		/// Code, Name and Description are plain strings, and this class applies no length or format
		/// rule to them.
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
		public static readonly Property<string> NameProperty = P<PotralItemInf>.Register(e => e.Name);
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}

		/// <summary>
		/// 描述
		/// </summary>
		[Label("描述")]
		public static readonly Property<string> DescriptionProperty = P<PotralItemInf>.Register(e => e.Description);
		public string Description
		{
			get { return GetProperty(DescriptionProperty); }
			set { SetProperty(DescriptionProperty, value); }
		}

		/// <summary>
		/// 物料状态
		/// </summary>
		[Label("物料状态")]
		public static readonly Property<State> ItemStateProperty = P<PotralItemInf>.Register(e => e.ItemState);
		/// <summary>
		/// ItemState uses the non-nullable State enum, so it has no null case, unlike
		/// ItemSourceType and ABCCategory.
		/// </summary>
		public State ItemState
		{
			get { return GetProperty(ItemStateProperty); }
			set { SetProperty(ItemStateProperty, value); }
		}

		/// <summary>
		/// 最小包装容量
		/// </summary>
		[Label("最小包装容量")]
		public static readonly Property<decimal?> MinPackingQtyProperty = P<PotralItemInf>.Register(e => e.MinPackingQty);
		/// <summary>
		/// MinPackingQty is decimal?, which keeps a missing packing quantity distinct from 0.
		/// </summary>
		public decimal? MinPackingQty
		{
			get { return GetProperty(MinPackingQtyProperty); }
			set { SetProperty(MinPackingQtyProperty, value); }
		}

		/// <summary>
		/// 物料类型
		/// </summary>
		[Label("物料类型")]
		public static readonly Property<ItemType> TypeProperty = P<PotralItemInf>.Register(e => e.Type);
		/// <summary>
		/// Type and ConsumeMode are non-nullable enums. SourceType further down is a separate enum
		/// from the common assembly, not the same value as ItemSourceType.
		/// </summary>
		public ItemType Type
		{
			get { return GetProperty(TypeProperty); }
			set { SetProperty(TypeProperty, value); }
		}

		/// <summary>
		/// 消耗方式
		/// </summary>
		[Label("消耗方式")]
		public static readonly Property<ConsumeMode> ConsumeModeProperty = P<PotralItemInf>.Register(e => e.ConsumeMode);
		public ConsumeMode ConsumeMode
		{
			get { return GetProperty(ConsumeModeProperty); }
			set { SetProperty(ConsumeModeProperty, value); }
		}

		/// <summary>
		/// 物料来源
		/// </summary>
		[Label("物料来源")]
		public static readonly Property<ItemSourceType?> ItemSourceTypeProperty = P<PotralItemInf>.Register(e => e.ItemSourceType);
		/// <summary>
		/// This nullable enum lets a row carry no item source at all, which a plain enum field
		/// could not express.
		/// </summary>
		public ItemSourceType? ItemSourceType
		{
			get { return GetProperty(ItemSourceTypeProperty); }
			set { SetProperty(ItemSourceTypeProperty, value); }
		}

		/// <summary>
		/// 来源类型
		/// </summary>
		[Label("来源类型")]
		public static readonly Property<CYVIVO.Common.SourceType> SourceTypeProperty = P<PotralItemInf>.Register(e => e.SourceType);
		public CYVIVO.Common.SourceType SourceType
		{
			get { return GetProperty(SourceTypeProperty); }
			set { SetProperty(SourceTypeProperty, value); }
		}

		/// <summary>
		/// 物料条码类型
		/// </summary>
		[Label("物料条码类型")]
		public static readonly Property<ItemLabelType> ItemLabelTypeProperty = P<PotralItemInf>.Register(e => e.ItemLabelType);
		/// <summary>
		/// ItemLabelType is a non-nullable enum, like Type and ConsumeMode.
		/// </summary>
		public ItemLabelType ItemLabelType
		{
			get { return GetProperty(ItemLabelTypeProperty); }
			set { SetProperty(ItemLabelTypeProperty, value); }
		}

		/// <summary>
		/// 单位Id
		/// </summary>
		[Label("单位Id")]
		public static readonly Property<double?> UnitIdProperty = P<PotralItemInf>.Register(e => e.UnitId);
		/// <summary>
		/// UnitId is double?, and the unit code and name are kept as separate strings, so a row can
		/// name its unit even when UnitId is null.
		/// </summary>
		public double? UnitId
		{
			get { return GetProperty(UnitIdProperty); }
			set { SetProperty(UnitIdProperty, value); }
		}

		/// <summary>
		/// 单位编码
		/// </summary>
		[Label("单位编码")]
		public static readonly Property<string> UnitCodeProperty = P<PotralItemInf>.Register(e => e.UnitCode);
		public string UnitCode
		{
			get { return GetProperty(UnitCodeProperty); }
			set { SetProperty(UnitCodeProperty, value); }
		}

		/// <summary>
		/// 单位名称
		/// </summary>
		[Label("单位名称")]
		public static readonly Property<string> UnitNameProperty = P<PotralItemInf>.Register(e => e.UnitName);
		public string UnitName
		{
			get { return GetProperty(UnitNameProperty); }
			set { SetProperty(UnitNameProperty, value); }
		}

		/// <summary>
		/// 规格型号
		/// </summary>
		[Label("规格型号")]
		public static readonly Property<string> SpecificationModelProperty = P<PotralItemInf>.Register(e => e.SpecificationModel);
		/// <summary>
		/// SpecificationModel, EnglishDescription and ShortDescription are free-text strings with
		/// no rule applied here.
		/// </summary>
		public string SpecificationModel
		{
			get { return GetProperty(SpecificationModelProperty); }
			set { SetProperty(SpecificationModelProperty, value); }
		}

		/// <summary>
		/// 英文描述
		/// </summary>
		[Label("英文描述")]
		public static readonly Property<string> EnglishDescriptionProperty = P<PotralItemInf>.Register(e => e.EnglishDescription);
		public string EnglishDescription
		{
			get { return GetProperty(EnglishDescriptionProperty); }
			set { SetProperty(EnglishDescriptionProperty, value); }
		}

		/// <summary>
		/// 简称
		/// </summary>
		[Label("简称")]
		public static readonly Property<string> ShortDescriptionProperty = P<PotralItemInf>.Register(e => e.ShortDescription);
		public string ShortDescription
		{
			get { return GetProperty(ShortDescriptionProperty); }
			set { SetProperty(ShortDescriptionProperty, value); }
		}

		/// <summary>
		/// ABC分类
		/// </summary>
		[Label("ABC分类")]
		public static readonly Property<AbcType?> ABCCategoryProperty = P<PotralItemInf>.Register(e => e.ABCCategory);
		/// <summary>
		/// ABCCategory is nullable, so an item can be left without a class.
		/// </summary>
		public AbcType? ABCCategory
		{
			get { return GetProperty(ABCCategoryProperty); }
			set { SetProperty(ABCCategoryProperty, value); }
		}

		/// <summary>
		/// 精度
		/// </summary>
		[Label("精度")]
		public static readonly Property<int?> PrecisionProperty = P<PotralItemInf>.Register(e => e.Precision);
		/// <summary>
		/// Precision is int?, which keeps a missing precision distinct from 0.
		/// </summary>
		public int? Precision
		{
			get { return GetProperty(PrecisionProperty); }
			set { SetProperty(PrecisionProperty, value); }
		}

		/// <summary>
		/// 虚拟件
		/// </summary>
		[Label("虚拟件")]
		public static readonly Property<bool> IsVirtualPartProperty = P<PotralItemInf>.Register(e => e.IsVirtualPart);
		/// <summary>
		/// IsVirtualPart and EnableExtendProperty are plain bool flags with no null state.
		/// </summary>
		public bool IsVirtualPart
		{
			get { return GetProperty(IsVirtualPartProperty); }
			set { SetProperty(IsVirtualPartProperty, value); }
		}

		/// <summary>
		/// 启用扩展属性
		/// </summary>
		[Label("启用扩展属性")]
		public static readonly Property<bool> EnableExtendPropertyProperty = P<PotralItemInf>.Register(e => e.EnableExtendProperty);
		public bool EnableExtendProperty
		{
			get { return GetProperty(EnableExtendPropertyProperty); }
			set { SetProperty(EnableExtendPropertyProperty, value); }
		}

		/// <summary>
		/// FEvtatroKcdj
		/// </summary>
		[Label("FEvtatroKcdj")]
		public static readonly Property<string> FEvtatroKcdjProperty = P<PotralItemInf>.Register(e => e.FEvtatroKcdj);
		/// <summary>
		/// The F-prefixed fields are all stored as strings under their own names, and no conversion
		/// or check is done on them in this class.
		/// </summary>
		public string FEvtatroKcdj
		{
			get { return GetProperty(FEvtatroKcdjProperty); }
			set { SetProperty(FEvtatroKcdjProperty, value); }
		}

		/// <summary>
		/// FEvtatroZczh1
		/// </summary>
		[Label("FEvtatroZczh1")]
		public static readonly Property<string> FEvtatroZczh1Property = P<PotralItemInf>.Register(e => e.FEvtatroZczh1);
		public string FEvtatroZczh1
		{
			get { return GetProperty(FEvtatroZczh1Property); }
			set { SetProperty(FEvtatroZczh1Property, value); }
		}

		/// <summary>
		/// FEvtatroYxqx
		/// </summary>
		[Label("FEvtatroYxqx")]
		public static readonly Property<string> FEvtatroYxqxProperty = P<PotralItemInf>.Register(e => e.FEvtatroYxqx);
		public string FEvtatroYxqx
		{
			get { return GetProperty(FEvtatroYxqxProperty); }
			set { SetProperty(FEvtatroYxqxProperty, value); }
		}

		/// <summary>
		/// FCheckIncoming
		/// </summary>
		[Label("FCheckIncoming")]
		public static readonly Property<string> FCheckIncomingProperty = P<PotralItemInf>.Register(e => e.FCheckIncoming);
		public string FCheckIncoming
		{
			get { return GetProperty(FCheckIncomingProperty); }
			set { SetProperty(FCheckIncomingProperty, value); }
		}

		/// <summary>
		/// FFinishReceiptOverRate
		/// </summary>
		[Label("FFinishReceiptOverRate")]
		public static readonly Property<string> FFinishReceiptOverRateProperty = P<PotralItemInf>.Register(e => e.FFinishReceiptOverRate);
		/// <summary>
		/// This field is also kept as a string; no numeric parsing happens here.
		/// </summary>
		public string FFinishReceiptOverRate
		{
			get { return GetProperty(FFinishReceiptOverRateProperty); }
			set { SetProperty(FFinishReceiptOverRateProperty, value); }
		}

		/// <summary>
		/// ERP子库Id
		/// </summary>
		[Label("ERP子库Id")]
		public static readonly Property<double?> ItemErpWarehouseIdProperty = P<PotralItemInf>.Register(e => e.ItemErpWarehouseId);
		/// <summary>
		/// ItemErpWarehouseId is double? with a separate code, so a row can have no ERP
		/// sub-warehouse.
		/// </summary>
		public double? ItemErpWarehouseId
		{
			get { return GetProperty(ItemErpWarehouseIdProperty); }
			set { SetProperty(ItemErpWarehouseIdProperty, value); }
		}

		/// <summary>
		/// ERP子库编码
		/// </summary>
		[Label("ERP子库编码")]
		public static readonly Property<string> ItemErpWarehouseCodeProperty = P<PotralItemInf>.Register(e => e.ItemErpWarehouseCode);
		public string ItemErpWarehouseCode
		{
			get { return GetProperty(ItemErpWarehouseCodeProperty); }
			set { SetProperty(ItemErpWarehouseCodeProperty, value); }
		}

		/// <summary>
		/// 物料型号
		/// </summary>
		[Label("物料型号")]
		public static readonly Property<string> ItemModelProperty = P<PotralItemInf>.Register(e => e.ItemModel);
		/// <summary>
		/// ItemModel is another free-text field, separate from SpecificationModel.
		/// </summary>
		public string ItemModel
		{
			get { return GetProperty(ItemModelProperty); }
			set { SetProperty(ItemModelProperty, value); }
		}

		/// <summary>
		/// 门户物料库存资料
		/// </summary>
		[Label("门户物料库存资料")]
		public static readonly IRefIdProperty PotralItemStockDataInfIdProperty = P<PotralItemInf>.RegisterRefId(e => e.PotralItemStockDataInfId);
		/// <summary>
		/// This reference is registered without a ReferenceType, unlike the parent link in
		/// PotralItemIOLimitInf. It is read with GetRefNullableIdObject and written with
		/// SetRefNullableId, so the stock data reference is optional and its id may be null.
		/// </summary>
		public string PotralItemStockDataInfId
		{
			get { return (string)GetRefNullableIdObject(PotralItemStockDataInfIdProperty); }
			set { SetRefNullableId(PotralItemStockDataInfIdProperty, value); }
		}
		/// <summary>
		/// Paired with the id property above, so reading it gives the PotralItemStockDataInf for
		/// the current id.
		/// </summary>
		public static readonly RefEntityProperty<PotralItemStockDataInf> PotralItemStockDataInfProperty = P<PotralItemInf>.RegisterRef(e => e.PotralItemStockDataInf, PotralItemStockDataInfIdProperty);
		public PotralItemStockDataInf PotralItemStockDataInf
		{
			get { return GetRefEntity(PotralItemStockDataInfProperty); }
			set { SetRefEntity(PotralItemStockDataInfProperty, value); }
		}

		/// <summary>
		/// 出入库上限明细
		/// </summary>
		[Label("出入库上限明细")]
		public static readonly ListProperty<EntityList<PotralItemIOLimitInf>> IOLimitDetailListProperty = P<PotralItemInf>.RegisterList(e => e.IOLimitDetailList);
		/// <summary>
		/// Get-only: the list object comes from GetLazyList, and detail rows are added to it or
		/// removed from it rather than the list being replaced.
		/// </summary>
		public EntityList<PotralItemIOLimitInf> IOLimitDetailList
		{
			get { return GetLazyList(IOLimitDetailListProperty); }
		}
	}

	/// <summary>
	/// Internal configuration that sets this root entity's table mapping.
	/// </summary>
	internal class PotralItemInfConfig : EntityConfig<PotralItemInf>
	{
		protected override void ConfigMeta()
		{
			// MapAllProperties maps the properties registered above to PORTAL_INF_ITEM, so a
			// property added to the class is mapped as well.
			Meta.MapTable("PORTAL_INF_ITEM").MapAllProperties();
			// Phantoms are enabled here, just as for the limit rows.
			Meta.EnablePhantoms();
		}
	}
}
