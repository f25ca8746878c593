/*
 * Defines the packing unit entity, with a code, name, unit type, master-unit flag and description,
 * each kept through a registered property. It also defines the unit type enum and the mapping of
 * the entity to the PACKING_UNIT table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages.Packages
{
    /// <summary>
    /// 包装单位（件、箱、托...）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("包装单位")]
    [DisplayMember(nameof(Name))]
    public class PackingUnit : DataEntity
    {
        #region 属性

        /// <summary>
        /// Each property pairs a static registration with an accessor that reads and writes through
        /// GetProperty and SetProperty, so values live in the entity's property store and the class
        /// has no backing fields.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<PackingUnit>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<PackingUnit>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("包装单位类型")]
        public static readonly Property<PackageUnitType> PackageUnitTypeProperty = P<PackingUnit>.Register(e => e.PackageUnitType);
        /// <summary>
        /// 包装单位类型
        /// </summary>
        public PackageUnitType PackageUnitType
        {
            get { return GetProperty(PackageUnitTypeProperty); }
            set { SetProperty(PackageUnitTypeProperty, value); }
        }

        [Label("是否主单位")]
        public static readonly Property<bool> IsMasterUnitProperty = P<PackingUnit>.Register(e => e.IsMasterUnit);
        /// <summary>
        /// 是否主单位
        /// </summary>
        public bool IsMasterUnit
        {
            get { return GetProperty(IsMasterUnitProperty); }
            set { SetProperty(IsMasterUnitProperty, value); }
        }

        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<PackingUnit>.Register(e => e.Description);
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// 包装单位类型
    /// </summary>
    public enum PackageUnitType
    {
        /// <summary>
        /// None is 0, the value that default(PackageUnitType) gives.
        /// </summary>
        [Label("无")]
        None = 0,
        [Label("件")]
        Piece = 1,
        [Label("基本单位")]
        Base = 2,
        [Label("最小单位")]
        SmallestUnit = 3,
        [Label("最小包装")]
        MinPackage = 4,
        [Label("内包装")]
        InPackage = 5,
        [Label("箱")]
        Carton = 6,
        [Label("包装")]
        Packing = 7,
        [Label("外包装")]
        OutPackage = 8,
        [Label("托盘")]
        Pallet = 9,
        [Label("QP件")]
        QPWare = 10,
        /// <summary>基础单位（同 Base）</summary>
        基础单位 = 2,
        /// <summary>箱（同 Carton）</summary>
        箱 = 6,
        /// <summary>托（同 Pallet）</summary>
        托 = 9,
        // 调用方使用的值
        m = 11,
        /// <summary>
        /// The Chinese-named members share the values 2, 6 and 9 with Base, Carton and Pallet, so
        /// either name parses to the same value and ToString on such a value may give either name;
        /// m and t take the unused values 11 and 12.
        /// </summary>
        t = 12,
    }

    /// <summary>
    /// Maps the entity to the PACKING_UNIT table with all registered properties and turns on
    /// phantoms for it.
    /// </summary>
    internal class PackingUnitConfig : EntityConfig<PackingUnit>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PACKING_UNIT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
