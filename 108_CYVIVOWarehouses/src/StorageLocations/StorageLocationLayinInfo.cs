/*
 * Holds the put-away restrictions of one storage location: allowed temperature and humidity
 * ranges, item characteristic flags, mixing rules, and caps on weight, volume, box count, tray
 * count and quantity. The record is its own root entity linked by StorageLocationId, and it shows
 * the location code through a read-only view over the StorageLocation reference. It is mapped,
 * with phantoms enabled, to table WH_LOC_LAYIN_INFO. Every field is a registered managed property
 * read and written through GetProperty and SetProperty. This class only stores the limits and does
 * not apply them to any put-away.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位上架限制：温湿度范围、物料特性与混放要求、重量体积箱数托数数量上限
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库位上架限制")]
    [DisplayMember(nameof(StorageLocationCode))]
    public class StorageLocationLayinInfo : DataEntity
    {
        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<StorageLocationLayinInfo>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// Stored link to the location; the value from GetRefId is cast to double to match the id
        /// type of the location classes.
        /// </summary>
        public double StorageLocationId
        {
            get { return (double)GetRefId(StorageLocationIdProperty); }
            set { SetRefId(StorageLocationIdProperty, value); }
        }
        /// <summary>
        /// Registered against StorageLocationIdProperty, so the navigation and the stored id
        /// describe the same location.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<StorageLocationLayinInfo>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty = P<StorageLocationLayinInfo>.RegisterView(e => e.StorageLocationCode, p => p.StorageLocation.Code);
        /// <summary>
        /// No setter: the code is read from StorageLocation.Code via the view registration and
        /// serves as the DisplayMember.
        /// </summary>
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
        }

        /// <summary>
        /// 湿度下限
        /// </summary>
        [Label("湿度下限")]
        public static readonly Property<decimal?> HumidityLowerProperty = P<StorageLocationLayinInfo>.Register(e => e.HumidityLower);
        /// <summary>
        /// Both humidity bounds are nullable decimals stored independently, so either may be null.
        /// This class does not check that the lower bound is below the upper one.
        /// </summary>
        public decimal? HumidityLower
        {
            get { return GetProperty(HumidityLowerProperty); }
            set { SetProperty(HumidityLowerProperty, value); }
        }

        /// <summary>
        /// 湿度上限
        /// </summary>
        [Label("湿度上限")]
        public static readonly Property<decimal?> HumidityUpperProperty = P<StorageLocationLayinInfo>.Register(e => e.HumidityUpper);
        public decimal? HumidityUpper
        {
            get { return GetProperty(HumidityUpperProperty); }
            set { SetProperty(HumidityUpperProperty, value); }
        }

        /// <summary>
        /// 温度下限
        /// </summary>
        [Label("温度下限")]
        public static readonly Property<decimal?> TemperatureLowerProperty = P<StorageLocationLayinInfo>.Register(e => e.TemperatureLower);
        /// <summary>
        /// Temperature bounds follow the same pattern as humidity: two independent nullable
        /// decimals, with no unit and no ordering check here.
        /// </summary>
        public decimal? TemperatureLower
        {
            get { return GetProperty(TemperatureLowerProperty); }
            set { SetProperty(TemperatureLowerProperty, value); }
        }

        /// <summary>
        /// 温度上限
        /// </summary>
        [Label("温度上限")]
        public static readonly Property<decimal?> TemperatureUpperProperty = P<StorageLocationLayinInfo>.Register(e => e.TemperatureUpper);
        public decimal? TemperatureUpper
        {
            get { return GetProperty(TemperatureUpperProperty); }
            set { SetProperty(TemperatureUpperProperty, value); }
        }

        /// <summary>
        /// 是否特殊物料
        /// </summary>
        [Label("是否特殊物料")]
        public static readonly Property<bool> IsSpecialItemProperty = P<StorageLocationLayinInfo>.Register(e => e.IsSpecialItem);
        /// <summary>
        /// The boolean flags from here on are non-nullable, so each always reads true or false.
        /// </summary>
        public bool IsSpecialItem
        {
            get { return GetProperty(IsSpecialItemProperty); }
            set { SetProperty(IsSpecialItemProperty, value); }
        }

        /// <summary>
        /// RoHS等级
        /// </summary>
        [MaxLength(80)]
        [Label("RoHS等级")]
        public static readonly Property<string> RoHsGradeValueProperty = P<StorageLocationLayinInfo>.Register(e => e.RoHsGradeValue);
        /// <summary>
        /// Free text limited to 80 characters by MaxLength, like StorageLocationInfo.Form, rather
        /// than an enum value.
        /// </summary>
        public string RoHsGradeValue
        {
            get { return GetProperty(RoHsGradeValueProperty); }
            set { SetProperty(RoHsGradeValueProperty, value); }
        }

        /// <summary>
        /// 是否静电敏感
        /// </summary>
        [Label("是否静电敏感")]
        public static readonly Property<bool> IsElecSenGradeProperty = P<StorageLocationLayinInfo>.Register(e => e.IsElecSenGrade);
        public bool IsElecSenGrade
        {
            get { return GetProperty(IsElecSenGradeProperty); }
            set { SetProperty(IsElecSenGradeProperty, value); }
        }

        /// <summary>
        /// 是否湿敏
        /// </summary>
        [Label("是否湿敏")]
        public static readonly Property<bool> IsHumSenGradeProperty = P<StorageLocationLayinInfo>.Register(e => e.IsHumSenGrade);
        public bool IsHumSenGrade
        {
            get { return GetProperty(IsHumSenGradeProperty); }
            set { SetProperty(IsHumSenGradeProperty, value); }
        }

        /// <summary>
        /// 是否禁止混放
        /// </summary>
        [Label("是否禁止混放")]
        public static readonly Property<bool> IsBanMixedProperty = P<StorageLocationLayinInfo>.Register(e => e.IsBanMixed);
        /// <summary>
        /// IsBanMixed and IsSingleSku are separate flags; the class keeps them independent and does
        /// not derive one from the other.
        /// </summary>
        public bool IsBanMixed
        {
            get { return GetProperty(IsBanMixedProperty); }
            set { SetProperty(IsBanMixedProperty, value); }
        }

        /// <summary>
        /// 是否单一物料
        /// </summary>
        [Label("是否单一物料")]
        public static readonly Property<bool> IsSingleSkuProperty = P<StorageLocationLayinInfo>.Register(e => e.IsSingleSku);
        public bool IsSingleSku
        {
            get { return GetProperty(IsSingleSkuProperty); }
            set { SetProperty(IsSingleSkuProperty, value); }
        }

        /// <summary>
        /// 是否禁止混批属性09
        /// </summary>
        [Label("是否禁止混批属性09")]
        public static readonly Property<bool> IsBanMixedBatch09Property = P<StorageLocationLayinInfo>.Register(e => e.IsBanMixedBatch09);
        /// <summary>
        /// IsBanMixedBatch09 and IsBanMixedBatch10 are separate bools, one for each numbered batch
        /// attribute, and can be set in any combination.
        /// </summary>
        public bool IsBanMixedBatch09
        {
            get { return GetProperty(IsBanMixedBatch09Property); }
            set { SetProperty(IsBanMixedBatch09Property, value); }
        }

        /// <summary>
        /// 是否禁止混批属性10
        /// </summary>
        [Label("是否禁止混批属性10")]
        public static readonly Property<bool> IsBanMixedBatch10Property = P<StorageLocationLayinInfo>.Register(e => e.IsBanMixedBatch10);
        public bool IsBanMixedBatch10
        {
            get { return GetProperty(IsBanMixedBatch10Property); }
            set { SetProperty(IsBanMixedBatch10Property, value); }
        }

        /// <summary>
        /// 重量上限
        /// </summary>
        [Label("重量上限")]
        public static readonly Property<decimal?> WeightLimitProperty = P<StorageLocationLayinInfo>.Register(e => e.WeightLimit);
        /// <summary>
        /// Weight and volume caps are nullable decimals, while the box, tray and quantity caps
        /// below are nullable ints, so counts can hold whole numbers only.
        /// </summary>
        public decimal? WeightLimit
        {
            get { return GetProperty(WeightLimitProperty); }
            set { SetProperty(WeightLimitProperty, value); }
        }

        /// <summary>
        /// 体积上限
        /// </summary>
        [Label("体积上限")]
        public static readonly Property<decimal?> VolumeLimitProperty = P<StorageLocationLayinInfo>.Register(e => e.VolumeLimit);
        public decimal? VolumeLimit
        {
            get { return GetProperty(VolumeLimitProperty); }
            set { SetProperty(VolumeLimitProperty, value); }
        }

        /// <summary>
        /// 箱数上限
        /// </summary>
        [Label("箱数上限")]
        public static readonly Property<int?> BoxCountLimitProperty = P<StorageLocationLayinInfo>.Register(e => e.BoxCountLimit);
        /// <summary>
        /// Nullable int, so null leaves the box cap unset. The int type bounds the largest storable
        /// cap at 2,147,483,647.
        /// </summary>
        public int? BoxCountLimit
        {
            get { return GetProperty(BoxCountLimitProperty); }
            set { SetProperty(BoxCountLimitProperty, value); }
        }

        /// <summary>
        /// 托数上限
        /// </summary>
        [Label("托数上限")]
        public static readonly Property<int?> TrayCountLimitProperty = P<StorageLocationLayinInfo>.Register(e => e.TrayCountLimit);
        /// <summary>
        /// Same nullable int shape as BoxCountLimit, for trays.
        /// </summary>
        public int? TrayCountLimit
        {
            get { return GetProperty(TrayCountLimitProperty); }
            set { SetProperty(TrayCountLimitProperty, value); }
        }

        /// <summary>
        /// 数量上限
        /// </summary>
        [Label("数量上限")]
        public static readonly Property<int?> AmountLimitProperty = P<StorageLocationLayinInfo>.Register(e => e.AmountLimit);
        /// <summary>
        /// The quantity cap is also an int?, so a fractional quantity cannot be recorded as a
        /// limit, even though weight and volume are decimals.
        /// </summary>
        public int? AmountLimit
        {
            get { return GetProperty(AmountLimitProperty); }
            set { SetProperty(AmountLimitProperty, value); }
        }
    }

    internal class StorageLocationLayinInfoConfig : EntityConfig<StorageLocationLayinInfo>
    {
        protected override void ConfigMeta()
        {
            // Table WH_LOC_LAYIN_INFO; MapAllProperties picks up every property registered above,
            // so a new limit only needs its Register call.
            Meta.MapTable("WH_LOC_LAYIN_INFO").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
