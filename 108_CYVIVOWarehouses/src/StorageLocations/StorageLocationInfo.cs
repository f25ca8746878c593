/*
 * Holds extra descriptive data for a storage location: its form, whether it is bonded, and
 * optional length, width and height. Like the frozen-reason record, it is a separate root entity
 * that points at the location through StorageLocationId. The location code is shown as a read-only
 * view over the StorageLocation reference and is used as the display member.
 * StorageLocationInfoConfig maps all properties to table WH_LOC_INFO and enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位信息：库位的形态、是否保税与长宽高
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库位信息")]
    [DisplayMember(nameof(StorageLocationCode))]
    public class StorageLocationInfo : DataEntity
    {
        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<StorageLocationInfo>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// Foreign key to the location, read back from the framework and cast to double.
        /// </summary>
        public double StorageLocationId
        {
            get { return (double)GetRefId(StorageLocationIdProperty); }
            set { SetRefId(StorageLocationIdProperty, value); }
        }
        /// <summary>
        /// Registered against StorageLocationIdProperty, so this navigation resolves to the
        /// location whose id is stored above.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<StorageLocationInfo>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty = P<StorageLocationInfo>.RegisterView(e => e.StorageLocationCode, p => p.StorageLocation.Code);
        /// <summary>
        /// Read-only; derived from StorageLocation.Code through the view registration, so it
        /// follows whatever location the id points to.
        /// </summary>
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
        }

        /// <summary>
        /// 形态
        /// </summary>
        [MaxLength(80)]
        [Label("形态")]
        public static readonly Property<string> FormProperty = P<StorageLocationInfo>.Register(e => e.Form);
        /// <summary>
        /// The MaxLength(80) on FormProperty caps this free-text value at 80 characters in the
        /// entity metadata.
        /// </summary>
        public string Form
        {
            get { return GetProperty(FormProperty); }
            set { SetProperty(FormProperty, value); }
        }

        /// <summary>
        /// 是否保税
        /// </summary>
        [Label("是否保税")]
        public static readonly Property<bool> IsBondedProperty = P<StorageLocationInfo>.Register(e => e.IsBonded);
        /// <summary>
        /// Non-nullable, so the entity always holds true or false rather than an unknown state.
        /// </summary>
        public bool IsBonded
        {
            get { return GetProperty(IsBondedProperty); }
            set { SetProperty(IsBondedProperty, value); }
        }

        /// <summary>
        /// 长
        /// </summary>
        [Label("长")]
        public static readonly Property<decimal?> LengthProperty = P<StorageLocationInfo>.Register(e => e.Length);
        /// <summary>
        /// The three dimensions are nullable decimals, so any of them can be left unset. No unit is
        /// given, and this class enforces no relation between length, width and height.
        /// </summary>
        public decimal? Length
        {
            get { return GetProperty(LengthProperty); }
            set { SetProperty(LengthProperty, value); }
        }

        /// <summary>
        /// 宽
        /// </summary>
        [Label("宽")]
        public static readonly Property<decimal?> WidthProperty = P<StorageLocationInfo>.Register(e => e.Width);
        public decimal? Width
        {
            get { return GetProperty(WidthProperty); }
            set { SetProperty(WidthProperty, value); }
        }

        /// <summary>
        /// 高
        /// </summary>
        [Label("高")]
        public static readonly Property<decimal?> HeightProperty = P<StorageLocationInfo>.Register(e => e.Height);
        public decimal? Height
        {
            get { return GetProperty(HeightProperty); }
            set { SetProperty(HeightProperty, value); }
        }
    }

    internal class StorageLocationInfoConfig : EntityConfig<StorageLocationInfo>
    {
        protected override void ConfigMeta()
        {
            // Table WH_LOC_INFO; because MapAllProperties is used, a newly registered property is
            // mapped without editing this config.
            Meta.MapTable("WH_LOC_INFO").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
