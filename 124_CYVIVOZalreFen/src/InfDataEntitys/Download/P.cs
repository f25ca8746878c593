/*
 * Defines an interface entity, mapped to table PORTAL_INF_ITEM_STOCK_DATA, that carries per-item
 * stock settings: shelf-life and warning periods, stock-age thresholds, sensitivity, serial and
 * batch flags, and references to an item, a batch program and a recheck program. Each field is
 * declared twice: a static descriptor registered through P<PotralItemStockDataInf>, and an
 * instance property whose accessors go through GetProperty/SetProperty or the reference helpers.
 * Values therefore live in the base entity's property store rather than in fields of this class.
 * The config class maps all registered properties to the table and enables phantoms.
 */
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Enums;
using System;
using System.Linq.Expressions;
using System.Web;
using CYVIVO.Items;
using CYVIVO.WMS;
using CYVIVO.Recheck.Common.ItemRecheck;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
	/// <summary>
	 /// 门户物料库存资料中间表(PotralItemStockDataInf)
	 /// </summary>
	[Serializable]
	[RootEntity]
	[CriteriaQuery]
	[Label("门户物料库存资料中间表")]
	
	public class PotralItemStockDataInf : CYVIVO.ERPInterface.Common.InfDataEntitys.Download.DownloadBaseEntity
	{
	
	

	
		/// <summary>
		 /// 保质期(天)(ShelfLife)
		 /// </summary>
		[Label("保质期(天)")]
		[MinValue(0)]
		public static readonly Property<decimal?> ShelfLifeProperty = P<PotralItemStockDataInf>.Register(e => e.ShelfLife);
		/// <summary>
		 /// 保质期(天)(ShelfLife)
		 /// </summary>
		[Label("保质期(天)")]
		public decimal? ShelfLife
		{
			// Reads through ShelfLifeProperty; a null return means no value was stored. The
			// MinValue(0) rule is declared on the descriptor above, not on this accessor.
			get { return GetProperty(ShelfLifeProperty); }
			// Stores the value under ShelfLifeProperty; negative numbers fall outside the
			// MinValue(0) bound declared on that descriptor.
			set { SetProperty(ShelfLifeProperty, value); }
		}
		/// <summary>
		 /// 失效预警提前期(天)(EarlyWarnPeriod)
		 /// </summary>
		[Label("失效预警提前期(天)")]
		[MinValue(0)]
		public static readonly Property<decimal?> EarlyWarnPeriodProperty = P<PotralItemStockDataInf>.Register(e => e.EarlyWarnPeriod);
		/// <summary>
		 /// 失效预警提前期(天)(EarlyWarnPeriod)
		 /// </summary>
		[Label("失效预警提前期(天)")]
		public decimal? EarlyWarnPeriod
		{
			// Nullable decimal in days per its label; null stays distinct from a zero-day warning
			// period.
			get { return GetProperty(EarlyWarnPeriodProperty); }
			set { SetProperty(EarlyWarnPeriodProperty, value); }
		}
		/// <summary>
		 /// 最小分割量(MinPartition)
		 /// </summary>
		[Label("最小分割量")]
		[MinValue(0)]
		public static readonly Property<decimal?> MinPartitionProperty = P<PotralItemStockDataInf>.Register(e => e.MinPartition);
		/// <summary>
		 /// 最小分割量(MinPartition)
		 /// </summary>
		[Label("最小分割量")]
		public decimal? MinPartition
		{
			// Bounded at 0 by the descriptor's MinValue, like the other numeric settings, except
			// OutShelfLife.
			get { return GetProperty(MinPartitionProperty); }
			set { SetProperty(MinPartitionProperty, value); }
		}
		/// <summary>
		 /// 静电敏感等级(IsElecSenGrade)
		 /// </summary>
		[Label("静电敏感等级")]
		public static readonly Property<bool?> IsElecSenGradeProperty = P<PotralItemStockDataInf>.Register(e => e.IsElecSenGrade);
		/// <summary>
		 /// 静电敏感等级(IsElecSenGrade)
		 /// </summary>
		[Label("静电敏感等级")]
		public bool? IsElecSenGrade
		{
			// A nullable bool although its label names a grade, so null, true and false are three
			// separate states.
			get { return GetProperty(IsElecSenGradeProperty); }
			set { SetProperty(IsElecSenGradeProperty, value); }
		}
		/// <summary>
		 /// RoHS等级(RoHsGradeValue)
		 /// </summary>
		[Label("RoHS等级")]
		[MaxLength(80)]
		public static readonly Property<string> RoHsGradeValueProperty = P<PotralItemStockDataInf>.Register(e => e.RoHsGradeValue);
		/// <summary>
		 /// RoHS等级(RoHsGradeValue)
		 /// </summary>
		[Label("RoHS等级")]
		public string RoHsGradeValue
		{
			// The descriptor declares MaxLength(80), so longer strings exceed the declared bound
			// for this column.
			get { return GetProperty(RoHsGradeValueProperty); }
			set { SetProperty(RoHsGradeValueProperty, value); }
		}
		/// <summary>
		 /// 湿敏等级(IsHumSenGrade)
		 /// </summary>
		[Label("湿敏等级")]
		public static readonly Property<bool?> IsHumSenGradeProperty = P<PotralItemStockDataInf>.Register(e => e.IsHumSenGrade);
		/// <summary>
		 /// 湿敏等级(IsHumSenGrade)
		 /// </summary>
		[Label("湿敏等级")]
		public bool? IsHumSenGrade
		{
			get { return GetProperty(IsHumSenGradeProperty); }
			set { SetProperty(IsHumSenGradeProperty, value); }
		}
		/// <summary>
		 /// 序列号管理(IsSerialNumber)
		 /// </summary>
		[Label("序列号管理")]
		public static readonly Property<bool?> IsSerialNumberProperty = P<PotralItemStockDataInf>.Register(e => e.IsSerialNumber);
		/// <summary>
		 /// 序列号管理(IsSerialNumber)
		 /// </summary>
		[Label("序列号管理")]
		public bool? IsSerialNumber
		{
			// Independent of SerialModel and SerialModelExt; nothing in this class keeps the three
			// serial settings consistent.
			get { return GetProperty(IsSerialNumberProperty); }
			set { SetProperty(IsSerialNumberProperty, value); }
		}
		/// <summary>
		 /// 序列号管理模式(SerialModel)
		 /// </summary>
		[Label("序列号管理模式")]
		public static readonly Property<CYVIVO.WMS.Common.SerialModel> SerialModelProperty = P<PotralItemStockDataInf>.Register(e => e.SerialModel);
		/// <summary>
		 /// 序列号管理模式(SerialModel)
		 /// </summary>
		[Label("序列号管理模式")]
		public CYVIVO.WMS.Common.SerialModel SerialModel
		{
			// Non-nullable enum, so an unset entity reads as the enum's default member instead of
			// null.
			get { return GetProperty(SerialModelProperty); }
			set { SetProperty(SerialModelProperty, value); }
		}
		/// <summary>
		 /// 批次管理(IsBatch)
		 /// </summary>
		[Label("批次管理")]
		public static readonly Property<bool?> IsBatchProperty = P<PotralItemStockDataInf>.Register(e => e.IsBatch);
		/// <summary>
		 /// 批次管理(IsBatch)
		 /// </summary>
		[Label("批次管理")]
		public bool? IsBatch
		{
			// Separate from ItemBatchProgramId; setting the flag does not require or assign a
			// batch program here.
			get { return GetProperty(IsBatchProperty); }
			set { SetProperty(IsBatchProperty, value); }
		}
		/// <summary>
		 /// 过期物料禁收(IsOverdue)
		 /// </summary>
		[Label("过期物料禁收")]
		public static readonly Property<bool?> IsOverdueProperty = P<PotralItemStockDataInf>.Register(e => e.IsOverdue);
		/// <summary>
		 /// 过期物料禁收(IsOverdue)
		 /// </summary>
		[Label("过期物料禁收")]
		public bool? IsOverdue
		{
			// IsOverdue and IsFailureEarlyWarn are nullable flags; the periods they relate to,
			// ShelfLife and EarlyWarnPeriod, are stored independently.
			get { return GetProperty(IsOverdueProperty); }
			set { SetProperty(IsOverdueProperty, value); }
		}
		/// <summary>
		 /// 失效预警物料禁收(IsFailureEarlyWarn)
		 /// </summary>
		[Label("失效预警物料禁收")]
		public static readonly Property<bool?> IsFailureEarlyWarnProperty = P<PotralItemStockDataInf>.Register(e => e.IsFailureEarlyWarn);
		/// <summary>
		 /// 失效预警物料禁收(IsFailureEarlyWarn)
		 /// </summary>
		[Label("失效预警物料禁收")]
		public bool? IsFailureEarlyWarn
		{
			get { return GetProperty(IsFailureEarlyWarnProperty); }
			set { SetProperty(IsFailureEarlyWarnProperty, value); }
		}
		/// <summary>
		 /// 最大库龄(天)(MaxStockAge)
		 /// </summary>
		[Label("最大库龄(天)")]
		[MinValue(0)]
		public static readonly Property<decimal?> MaxStockAgeProperty = P<PotralItemStockDataInf>.Register(e => e.MaxStockAge);
		/// <summary>
		 /// 最大库龄(天)(MaxStockAge)
		 /// </summary>
		[Label("最大库龄(天)")]
		public decimal? MaxStockAge
		{
			// In days per its label, bounded below at 0; the value is stored as given and no other
			// setting is derived from it.
			get { return GetProperty(MaxStockAgeProperty); }
			set { SetProperty(MaxStockAgeProperty, value); }
		}
		/// <summary>
		 /// 呆滞分级库龄1(SluggishStockAge1)
		 /// </summary>
		[Label("呆滞分级库龄1")]
		[MinValue(0)]
		public static readonly Property<decimal?> SluggishStockAge1Property = P<PotralItemStockDataInf>.Register(e => e.SluggishStockAge1);
		/// <summary>
		 /// 呆滞分级库龄1(SluggishStockAge1)
		 /// </summary>
		[Label("呆滞分级库龄1")]
		public decimal? SluggishStockAge1
		{
			// SluggishStockAge1 and SluggishStockAge2 are each only bounded at 0; nothing here
			// requires the second level to exceed the first.
			get { return GetProperty(SluggishStockAge1Property); }
			set { SetProperty(SluggishStockAge1Property, value); }
		}
		/// <summary>
		 /// 呆滞分级库龄2(SluggishStockAge2)
		 /// </summary>
		[Label("呆滞分级库龄2")]
		[MinValue(0)]
		public static readonly Property<decimal?> SluggishStockAge2Property = P<PotralItemStockDataInf>.Register(e => e.SluggishStockAge2);
		/// <summary>
		 /// 呆滞分级库龄2(SluggishStockAge2)
		 /// </summary>
		[Label("呆滞分级库龄2")]
		public decimal? SluggishStockAge2
		{
			get { return GetProperty(SluggishStockAge2Property); }
			set { SetProperty(SluggishStockAge2Property, value); }
		}
		/// <summary>
		 /// 物料(ItemId)
		 /// </summary>
		[Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<PotralItemStockDataInf>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
		/// <summary>
		 /// 物料(Item)
		 /// </summary>
		public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<PotralItemStockDataInf>.RegisterRef(e => e.Item, ItemIdProperty);
		/// <summary>
		 /// 物料(ItemId)
		 /// </summary>
		[Label("物料")]
		public double ItemId
		{
			// Casts GetRefId to a non-nullable double, unlike the batch and recheck program ids,
			// which go through GetRefNullableId and can be null.
			get { return (double)GetRefId(ItemIdProperty); }
			set { SetRefId(ItemIdProperty, value); }
		}
		/// <summary>
		 /// 物料(Item)
		 /// </summary>
		public CYVIVO.Items.Item Item
		{
			// Shares ItemIdProperty with ItemId through RegisterRef, so this entity and that id
			// describe the same reference.
			get { return GetRefEntity(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}
	
		/// <summary>
		 /// 物料编码(ItemCode)
		 /// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<PotralItemStockDataInf>.Register(e => e.ItemCode);
	
		/// <summary>
		 /// 物料编码(ItemCode)
		 /// </summary>
		[Label("物料编码")]
		public string ItemCode
		{
			// A plain string that is not filled from Item here; callers set it alongside ItemId
			// themselves.
			get { return GetProperty(ItemCodeProperty); }
			set { SetProperty(ItemCodeProperty, value); }
		}
		/// <summary>
		 /// 物料批次方案(ItemBatchProgramId)
		 /// </summary>
		[Label("物料批次方案")]
		public static readonly IRefIdProperty ItemBatchProgramIdProperty = P<PotralItemStockDataInf>.RegisterRefId(e => e.ItemBatchProgramId, ReferenceType.Normal);
		/// <summary>
		 /// 物料批次方案(ItemBatchProgram)
		 /// </summary>
		public static readonly RefEntityProperty<CYVIVO.WMS.ItemBatchProgram> ItemBatchProgramProperty = P<PotralItemStockDataInf>.RegisterRef(e => e.ItemBatchProgram, ItemBatchProgramIdProperty);
		/// <summary>
		 /// 物料批次方案(ItemBatchProgramId)
		 /// </summary>
		[Label("物料批次方案")]
		public double? ItemBatchProgramId
		{
			// Nullable reference id; null means no batch program is attached.
			get { return (double?)GetRefNullableId(ItemBatchProgramIdProperty); }
			set { SetRefNullableId(ItemBatchProgramIdProperty, value); }
		}
		/// <summary>
		 /// 物料批次方案(ItemBatchProgram)
		 /// </summary>
		public CYVIVO.WMS.ItemBatchProgram ItemBatchProgram
		{
			// Resolved through ItemBatchProgramProperty, which RegisterRef tied to
			// ItemBatchProgramIdProperty, so it follows the id above.
			get { return GetRefEntity(ItemBatchProgramProperty); }
			set { SetRefEntity(ItemBatchProgramProperty, value); }
		}
	
		/// <summary>
		 /// 物料批次方案编码(ItemBatchProgramCode)
		 /// </summary>
		[Label("物料批次方案编码")]
		public static readonly Property<string> ItemBatchProgramCodeProperty = P<PotralItemStockDataInf>.Register(e => e.ItemBatchProgramCode);
	
		/// <summary>
		 /// 物料批次方案编码(ItemBatchProgramCode)
		 /// </summary>
		[Label("物料批次方案编码")]
		public string ItemBatchProgramCode
		{
			// A separate string column; it is not derived from ItemBatchProgram in this class.
			get { return GetProperty(ItemBatchProgramCodeProperty); }
			set { SetProperty(ItemBatchProgramCodeProperty, value); }
		}
		/// <summary>
		 /// 序列号管理(SerialModelExt)
		 /// </summary>
		[Label("序列号管理")]
		public static readonly Property<string> SerialModelExtProperty = P<PotralItemStockDataInf>.Register(e => e.SerialModelExt);
		/// <summary>
		 /// 序列号管理(SerialModelExt)
		 /// </summary>
		[Label("序列号管理")]
		public string SerialModelExt
		{
			// A string setting labelled the same as IsSerialNumber, so the two columns share one
			// display label.
			get { return GetProperty(SerialModelExtProperty); }
			set { SetProperty(SerialModelExtProperty, value); }
		}
		/// <summary>
		 /// 复检方案(ItemRecheckProgramId)
		 /// </summary>
		[Label("复检方案")]
		public static readonly IRefIdProperty ItemRecheckProgramIdProperty = P<PotralItemStockDataInf>.RegisterRefId(e => e.ItemRecheckProgramId, ReferenceType.Normal);
		/// <summary>
		 /// 复检方案(ItemRecheckProgram)
		 /// </summary>
		public static readonly RefEntityProperty<CYVIVO.Recheck.Common.ItemRecheck.ItemRecheckProgram> ItemRecheckProgramProperty = P<PotralItemStockDataInf>.RegisterRef(e => e.ItemRecheckProgram, ItemRecheckProgramIdProperty);
		/// <summary>
		 /// 复检方案(ItemRecheckProgramId)
		 /// </summary>
		[Label("复检方案")]
		public double? ItemRecheckProgramId
		{
			// Nullable id for the recheck program; ItemRecheckProgramCount reads through this
			// reference.
			get { return (double?)GetRefNullableId(ItemRecheckProgramIdProperty); }
			set { SetRefNullableId(ItemRecheckProgramIdProperty, value); }
		}
		/// <summary>
		 /// 复检方案(ItemRecheckProgram)
		 /// </summary>
		public CYVIVO.Recheck.Common.ItemRecheck.ItemRecheckProgram ItemRecheckProgram
		{
			// Entity side of the recheck reference, registered against
			// ItemRecheckProgramIdProperty.
			get { return GetRefEntity(ItemRecheckProgramProperty); }
			set { SetRefEntity(ItemRecheckProgramProperty, value); }
		}
	
		/// <summary>
		 /// 复检方案编码(ItemRecheckProgramCode)
		 /// </summary>
		[Label("复检方案编码")]
		public static readonly Property<string> ItemRecheckProgramCodeProperty = P<PotralItemStockDataInf>.Register(e => e.ItemRecheckProgramCode);
	
		/// <summary>
		 /// 复检方案编码(ItemRecheckProgramCode)
		 /// </summary>
		[Label("复检方案编码")]
		public string ItemRecheckProgramCode
		{
			// Stored independently of ItemRecheckProgram; nothing here copies the referenced
			// program's code into it.
			get { return GetProperty(ItemRecheckProgramCodeProperty); }
			set { SetProperty(ItemRecheckProgramCodeProperty, value); }
		}
		/// <summary>
		 /// 次数(ItemRecheckProgramCount)
		 /// </summary>
		[Label("次数")]
		public static readonly Property<decimal> ItemRecheckProgramCountProperty = P<PotralItemStockDataInf>.RegisterView(e => e.ItemRecheckProgramCount,  p => p.ItemRecheckProgram.MaxRecheckCount);
		/// <summary>
		 /// 次数(ItemRecheckProgramCount)
		 /// </summary>
		[Label("次数")]
		public decimal ItemRecheckProgramCount
		{
			// Getter only: RegisterView binds this value to ItemRecheckProgram.MaxRecheckCount, so
			// it is read from the referenced program and cannot be set on this entity.
			get { return GetProperty(ItemRecheckProgramCountProperty); }
		}
		/// <summary>
		 /// 出库保质期(天)(OutShelfLife)
		 /// </summary>
		[Label("出库保质期(天)")]
		public static readonly Property<decimal?> OutShelfLifeProperty = P<PotralItemStockDataInf>.Register(e => e.OutShelfLife);
		/// <summary>
		 /// 出库保质期(天)(OutShelfLife)
		 /// </summary>
		[Label("出库保质期(天)")]
		public decimal? OutShelfLife
		{
			// Unlike ShelfLife, its descriptor carries no MinValue bound, so negative values are
			// not excluded by a declared rule.
			get { return GetProperty(OutShelfLifeProperty); }
			set { SetProperty(OutShelfLifeProperty, value); }
		}
		/// <summary>
		 /// 保质期单位(ShelfLifeUnit)
		 /// </summary>
		[Label("保质期单位")]
		[MinValue(0)]
		public static readonly Property<CYVIVO.WMS.Enums.ShelfLifeUnitEnum> ShelfLifeUnitProperty = P<PotralItemStockDataInf>.Register(e => e.ShelfLifeUnit);
		/// <summary>
		 /// 保质期单位(ShelfLifeUnit)
		 /// </summary>
		[Label("保质期单位")]
		public CYVIVO.WMS.Enums.ShelfLifeUnitEnum ShelfLifeUnit
		{
			// Non-nullable enum with MinValue(0) on its descriptor; an unset entity reads as the
			// enum's default member.
			get { return GetProperty(ShelfLifeUnitProperty); }
			set { SetProperty(ShelfLifeUnitProperty, value); }
		}
	}
	/// <summary>
	 /// 门户物料库存资料中间表(PotralItemStockDataInf)
	 /// </summary>
	internal class PotralItemStockDataInfConfig : EntityConfig<PotralItemStockDataInf>
	{
		/// <summary>
		/// Framework override that sets this entity's metadata; the table mapping runs first, and
		/// phantom support is switched on after it.
		/// </summary>
		protected override void ConfigMeta()
		{
			// to table "PORTAL_INF_ITEM_STOCK_DATA"
			Meta.MapTable("PORTAL_INF_ITEM_STOCK_DATA").MapAllProperties();
			// Turns on phantom support for this entity in the CYVIVO framework, the same setting
			// used by the pack-rule table.
			Meta.EnablePhantoms();
		}
	}
}
