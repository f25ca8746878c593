/*
 * Holds one item's stock-handling settings as a root entity. These cover shelf-life and warning
 * periods, pack size, sensitivity and serial/batch flags, stock-age limits, and links to an item,
 * a batch program and a recheck program. Each setting is a static registered property with an
 * instance wrapper that reads and writes through GetProperty/SetProperty. The values live in the
 * entity's property store rather than in fields. Each link is an id property paired with a
 * reference property bound to that id, and view properties expose the linked entity's code or name
 * read-only.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Enums;
using CYVIVO.Recheck.Common.ItemRecheck;
using System;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 库存资料
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("库存资料")]
    public partial class ItemStockData : DataEntity
    {
        /// <summary>
        /// 保质期
        /// </summary>
        [Label("保质期")]
        [MinValue(0)]
        public static readonly Property<decimal?> ShelfLifeProperty = P<ItemStockData>.Register(e => e.ShelfLife);
        /// <summary>
        /// Nullable, so an item can carry no shelf life at all. MinValue(0) declares negative
        /// values out of range.
        /// </summary>
        public decimal? ShelfLife
        {
            get
            {
                return GetProperty(ShelfLifeProperty);
            }
            set
            {
                SetProperty(ShelfLifeProperty, value);
            }
        }

        /// <summary>
        /// 失效提前期
        /// </summary>
        [Label("失效预警提前期(天)")]
        [MinValue(0)]
        public static readonly Property<decimal?> EarlyWarnPeriodProperty = P<ItemStockData>.Register(e => e.EarlyWarnPeriod);
        /// <summary>
        /// The label gives the unit as days. Null means no warning period is set, and MinValue(0)
        /// rules out negatives.
        /// </summary>
        public decimal? EarlyWarnPeriod
        {
            get
            {
                return GetProperty(EarlyWarnPeriodProperty);
            }
            set
            {
                SetProperty(EarlyWarnPeriodProperty, value);
            }
        }

        /// <summary>
        /// 最小包装量
        /// </summary>
        [Label("最小包装量")]
        [MinValue(0)]
        public static readonly Property<decimal?> MinPartitionProperty = P<ItemStockData>.Register(e => e.MinPartition);
        /// <summary>
        /// Nullable with a lower bound of 0. Nothing in this class relates it to NoSplit.
        /// </summary>
        public decimal? MinPartition
        {
            get
            {
                return GetProperty(MinPartitionProperty);
            }
            set
            {
                SetProperty(MinPartitionProperty, value);
            }
        }

        /// <summary>
        /// 不可分割
        /// </summary>
        [Label("不可分割")]
        public static readonly Property<bool> NoSplitProperty = P<ItemStockData>.Register(e => e.NoSplit);
        /// <summary>
        /// A non-nullable bool, unlike most flags here, so callers never have to handle an unset
        /// state.
        /// </summary>
        public bool NoSplit
        {
            get
            {
                return GetProperty(NoSplitProperty);
            }
            set
            {
                SetProperty(NoSplitProperty, value);
            }
        }

        /// <summary>
        /// 静电敏感等级
        /// </summary>
        [Label("静电敏感等级")]
        public static readonly Property<bool?> IsElecSenGradeProperty = P<ItemStockData>.Register(e => e.IsElecSenGrade);
        /// <summary>
        /// Stored as a nullable flag rather than a level value, so readers see true, false or null.
        /// </summary>
        public bool? IsElecSenGrade
        {
            get
            {
                return GetProperty(IsElecSenGradeProperty);
            }
            set
            {
                SetProperty(IsElecSenGradeProperty, value);
            }
        }

        /// <summary>
        /// ROHS等级
        /// </summary>
        [Label("RoHS等级")]
        [MaxLength(80)]
        public static readonly Property<string> RoHsGradeValueProperty = P<ItemStockData>.Register(e => e.RoHsGradeValue);
        /// <summary>
        /// Free text capped at 80 characters by MaxLength; no set of allowed values is enforced
        /// here.
        /// </summary>
        public string RoHsGradeValue
        {
            get
            {
                return GetProperty(RoHsGradeValueProperty);
            }
            set
            {
                SetProperty(RoHsGradeValueProperty, value);
            }
        }

        /// <summary>
        /// 湿敏等级
        /// </summary>
        [Label("湿敏等级")]
        public static readonly Property<bool?> IsHumSenGradeProperty = P<ItemStockData>.Register(e => e.IsHumSenGrade);
        /// <summary>
        /// Another tri-state flag, so null must be handled separately from false.
        /// </summary>
        public bool? IsHumSenGrade
        {
            get
            {
                return GetProperty(IsHumSenGradeProperty);
            }
            set
            {
                SetProperty(IsHumSenGradeProperty, value);
            }
        }

        /// <summary>
        /// 序列号管理
        /// </summary>
        [Label("序列号管理")]
        public static readonly Property<bool?> IsSerialNumberProperty = P<ItemStockData>.Register(e => e.IsSerialNumber);
        /// <summary>
        /// Tri-state serial-number switch. CheckIsSerialNumber and CheckIsLocation collapse null to
        /// false, so prefer them over reading this directly.
        /// </summary>
        public bool? IsSerialNumber
        {
            get
            {
                return GetProperty(IsSerialNumberProperty);
            }
            set
            {
                SetProperty(IsSerialNumberProperty, value);
            }
        }

        /// <summary>
        /// 序列号管理模式
        /// </summary>
        [Label("序列号管理模式")]
        public static readonly Property<SerialModel> SerialModelProperty = P<ItemStockData>.Register(e => e.SerialModel);
        /// <summary>
        /// Only matters alongside IsSerialNumber. CheckIsLocation compares it with
        /// SerialModel.Location and ignores it when the serial flag is off.
        /// </summary>
        public SerialModel SerialModel
        {
            get
            {
                return GetProperty(SerialModelProperty);
            }
            set
            {
                SetProperty(SerialModelProperty, value);
            }
        }

        /// <summary>
        /// GetValueOrDefault maps null to false, so true is returned only when the flag is
        /// explicitly true.
        /// </summary>
        public bool CheckIsSerialNumber()
        {
            return IsSerialNumber.GetValueOrDefault();
        }
        /// <summary>
        /// Both conditions must hold. For example, IsSerialNumber null with SerialModel Location
        /// gives false, and IsSerialNumber true with any other model also gives false.
        /// </summary>
        public bool CheckIsLocation()
        {
            return IsSerialNumber.GetValueOrDefault() && SerialModel == SerialModel.Location;
        }

        /// <summary>
        /// 批次管理
        /// </summary>
        [Label("批次管理")]
        public static readonly Property<bool?> IsBatchProperty = P<ItemStockData>.Register(e => e.IsBatch);
        /// <summary>
        /// Tri-state batch switch, kept independently of IsErpBatch; this class links the two in no
        /// way.
        /// </summary>
        public bool? IsBatch
        {
            get
            {
                return GetProperty(IsBatchProperty);
            }
            set
            {
                SetProperty(IsBatchProperty, value);
            }
        }

        /// <summary>
        /// 过期禁收
        /// </summary>
        [Label("过期物料禁收")]
        public static readonly Property<bool?> IsOverdueProperty = P<ItemStockData>.Register(e => e.IsOverdue);
        /// <summary>
        /// Nullable flag labelled as blocking receipt of expired stock. This class stores it and
        /// does not enforce it.
        /// </summary>
        public bool? IsOverdue
        {
            get
            {
                return GetProperty(IsOverdueProperty);
            }
            set
            {
                SetProperty(IsOverdueProperty, value);
            }
        }

        /// <summary>
        /// 失效预警禁收
        /// </summary>
        [Label("失效预警物料禁收")]
        public static readonly Property<bool?> IsFailureEarlyWarnProperty = P<ItemStockData>.Register(e => e.IsFailureEarlyWarn);
        /// <summary>
        /// Companion to EarlyWarnPeriod, labelled as blocking receipt of stock inside the warning
        /// window; only stored here.
        /// </summary>
        public bool? IsFailureEarlyWarn
        {
            get
            {
                return GetProperty(IsFailureEarlyWarnProperty);
            }
            set
            {
                SetProperty(IsFailureEarlyWarnProperty, value);
            }
        }

        /// <summary>
        /// 最大库龄
        /// </summary>
        [Label("最大库龄(天)")]
        [MinValue(0)]
        public static readonly Property<decimal?> MaxStockAgeProperty = P<ItemStockData>.Register(e => e.MaxStockAge);
        /// <summary>
        /// The label gives days. Null means no maximum, and MinValue(0) rules out negatives.
        /// </summary>
        public decimal? MaxStockAge
        {
            get
            {
                return GetProperty(MaxStockAgeProperty);
            }
            set
            {
                SetProperty(MaxStockAgeProperty, value);
            }
        }

        /// <summary>
        /// 呆滞分级库龄1
        /// </summary>
        [Label("呆滞分级库龄1")]
        [MinValue(0)]
        public static readonly Property<decimal?> SluggishStockAge1Property = P<ItemStockData>.Register(e => e.SluggishStockAge1);
        /// <summary>
        /// First stock-age tier. Nothing here requires it to be below SluggishStockAge2 or
        /// MaxStockAge.
        /// </summary>
        public decimal? SluggishStockAge1
        {
            get
            {
                return GetProperty(SluggishStockAge1Property);
            }
            set
            {
                SetProperty(SluggishStockAge1Property, value);
            }
        }

        /// <summary>
        /// 呆滞分级库龄2
        /// </summary>
        [Label("呆滞分级库龄2")]
        [MinValue(0)]
        public static readonly Property<decimal?> SluggishStockAge2Property = P<ItemStockData>.Register(e => e.SluggishStockAge2);
        /// <summary>
        /// Second stock-age tier, also non-negative and nullable. Any ordering between the tiers
        /// must be checked elsewhere.
        /// </summary>
        public decimal? SluggishStockAge2
        {
            get
            {
                return GetProperty(SluggishStockAge2Property);
            }
            set
            {
                SetProperty(SluggishStockAge2Property, value);
            }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemStockData>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// Non-nullable id of the owning Item. The config puts a unique index on its column, so
        /// each item can have at most one stock-data row.
        /// </summary>
        public double ItemId
        {
            get
            {
                return GetRefId(ItemIdProperty);
            }
            set
            {
                SetRefId(ItemIdProperty, value);
            }
        }

        /// <summary>
        /// Bound to ItemIdProperty, so the id and the referenced Item describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemStockData>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get
            {
                return GetRefEntity(ItemProperty);
            }
            set
            {
                SetRefEntity(ItemProperty, value);
            }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ItemStockData>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// A view property read through Item.Code, so it has no setter; change the Item to change
        /// it.
        /// </summary>
        public string ItemCode
        {
            get
            {
                return GetProperty(ItemCodeProperty);
            }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ItemStockData>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// Read-only view of the linked Item's Name, following the same path rule as ItemCode.
        /// </summary>
        public string ItemName
        {
            get
            {
                return GetProperty(ItemNameProperty);
            }
        }

        /// <summary>
        /// 物料批次方案
        /// </summary>
        [Label("物料批次方案")]
        public static readonly IRefIdProperty ItemBatchProgramIdProperty = P<ItemStockData>.RegisterRefId(e => e.ItemBatchProgramId);
        /// <summary>
        /// Nullable reference id, read with GetRefNullableId, so null means no batch program is
        /// linked.
        /// </summary>
        public double? ItemBatchProgramId
        {
            get
            {
                return GetRefNullableId(ItemBatchProgramIdProperty);
            }
            set
            {
                SetRefNullableId(ItemBatchProgramIdProperty, value);
            }
        }

        /// <summary>
        /// Reference entity bound to ItemBatchProgramIdProperty, so setting either side updates the
        /// same link.
        /// </summary>
        public static readonly RefEntityProperty<ItemBatchProgram> ItemBatchProgramProperty = P<ItemStockData>.RegisterRef(e => e.ItemBatchProgram, ItemBatchProgramIdProperty);
        public ItemBatchProgram ItemBatchProgram
        {
            get
            {
                return GetRefEntity(ItemBatchProgramProperty);
            }
            set
            {
                SetRefEntity(ItemBatchProgramProperty, value);
            }
        }

        /// <summary>
        /// 批次方案编码
        /// </summary>
        [Label("批次方案编码")]
        public static readonly Property<string> ItemBatchProgramCodeProperty = P<ItemStockData>.RegisterView(e => e.ItemBatchProgramCode, p => p.ItemBatchProgram.Code);
        /// <summary>
        /// Read-only view of the linked batch program's Code.
        /// </summary>
        public string ItemBatchProgramCode
        {
            get
            {
                return GetProperty(ItemBatchProgramCodeProperty);
            }
        }

        /// <summary>
        /// 序列号管理
        /// </summary>
        [Label("序列号管理")]
        public static readonly Property<string> SerialModelExtProperty = P<ItemStockData>.Register(e => e.SerialModelExt);
        /// <summary>
        /// Registered like other properties, but the config excludes it from column mapping, so its
        /// value is never written to the table.
        /// </summary>
        public string SerialModelExt
        {
            get
            {
                return GetProperty(SerialModelExtProperty);
            }
            set
            {
                SetProperty(SerialModelExtProperty, value);
            }
        }


        /// <summary>
        /// 复检方案
        /// </summary>
        [Label("复检方案")]
        public static readonly IRefIdProperty ItemRecheckProgramIdProperty = P<ItemStockData>.RegisterRefId(e => e.ItemRecheckProgramId);
        /// <summary>
        /// Nullable link to a recheck program; null leaves the item without one.
        /// </summary>
        public double? ItemRecheckProgramId
        {
            get
            {
                return GetRefNullableId(ItemRecheckProgramIdProperty);
            }
            set
            {
                SetRefNullableId(ItemRecheckProgramIdProperty, value);
            }
        }

        /// <summary>
        /// Reference bound to ItemRecheckProgramIdProperty, keeping the entity and the id in step.
        /// </summary>
        public static readonly RefEntityProperty<ItemRecheckProgram> ItemRecheckProgramProperty = P<ItemStockData>.RegisterRef(e => e.ItemRecheckProgram, ItemRecheckProgramIdProperty);
        public ItemRecheckProgram ItemRecheckProgram
        {
            get
            {
                return GetRefEntity(ItemRecheckProgramProperty);
            }
            set
            {
                SetRefEntity(ItemRecheckProgramProperty, value);
            }
        }

        /// <summary>
        /// 复检方案编码
        /// </summary>
        [Label("复检方案编码")]
        public static readonly Property<string> ItemRecheckProgramCodeProperty = P<ItemStockData>.RegisterView(e => e.ItemRecheckProgramCode, p => p.ItemRecheckProgram.Code);
        /// <summary>
        /// Read-only view of the linked recheck program's Code.
        /// </summary>
        public string ItemRecheckProgramCode
        {
            get
            {
                return GetProperty(ItemRecheckProgramCodeProperty);
            }
        }

        /// <summary>
        /// 复检方案次数
        /// </summary>
        [Label("次数")]
        public static readonly Property<decimal> ItemRecheckProgramCountProperty = P<ItemStockData>.RegisterView(e => e.ItemRecheckProgramCount, p => p.ItemRecheckProgram.MaxRecheckCount);
        /// <summary>
        /// Non-nullable decimal view of ItemRecheckProgram.MaxRecheckCount; it has no setter and
        /// follows the linked program.
        /// </summary>
        public decimal ItemRecheckProgramCount
        {
            get
            {
                return GetProperty(ItemRecheckProgramCountProperty);
            }
        }

        /// <summary>
        /// 出库保质期
        /// </summary>
        [Label("出库保质期(天)")]
        public static readonly Property<decimal?> OutShelfLifeProperty = P<ItemStockData>.Register(e => e.OutShelfLife);
        /// <summary>
        /// The label gives days. Unlike ShelfLife it carries no MinValue attribute, so no lower
        /// bound is declared.
        /// </summary>
        public decimal? OutShelfLife
        {
            get
            {
                return GetProperty(OutShelfLifeProperty);
            }
            set
            {
                SetProperty(OutShelfLifeProperty, value);
            }
        }

        /// <summary>
        /// A separate tri-state flag from IsBatch; neither flag is derived from the other in this
        /// class.
        /// </summary>
        [Label("Erp批次管理")]
        public static readonly Property<bool?> IsErpBatchProperty = P<ItemStockData>.Register(e => e.IsErpBatch);
        public bool? IsErpBatch
        {
            get
            {
                return GetProperty(IsErpBatchProperty);
            }
            set
            {
                SetProperty(IsErpBatchProperty, value);
            }
        }


        /// <summary>
        /// 保质期单位
        /// </summary>
        [Label("保质期单位")]
        [MinValue(0)]
        public static readonly Property<ShelfLifeUnitEnum> ShelfLifeUnitProperty = P<ItemStockData>.Register(e => e.ShelfLifeUnit);
        /// <summary>
        /// A non-nullable enum, so every record holds some unit even when ShelfLife is null.
        /// </summary>
        public ShelfLifeUnitEnum ShelfLifeUnit
        {
            get
            {
                return GetProperty(ShelfLifeUnitProperty);
            }
            set
            {
                SetProperty(ShelfLifeUnitProperty, value);
            }
        }


        [Label("是否启用BOM版本控制")]
        public static readonly Property<bool> IsBomControlProperty = P<ItemStockData>.Register(e => e.IsBomControl);
        /// <summary>
        /// A non-nullable switch, labelled for BOM version control.
        /// </summary>
        public bool IsBomControl
        {
            get
            {
                return GetProperty(IsBomControlProperty);
            }
            set
            {
                SetProperty(IsBomControlProperty, value);
            }
        }

        [Label("ERP启用序列号管理")]
        public static readonly Property<bool> IsSnManageProperty = P<ItemStockData>.Register(e => e.IsSnManage);
        /// <summary>
        /// A non-nullable flag separate from IsSerialNumber. CheckIsSerialNumber and
        /// CheckIsLocation never read it.
        /// </summary>
        public bool IsSnManage
        {
            get
            {
                return GetProperty(IsSnManageProperty);
            }
            set
            {
                SetProperty(IsSnManageProperty, value);
            }
        }
    }
}
