/*
 * Declares the equipment type entity that equipment models point to, and maps it to its own table
 * with all properties. The entity holds a code, a name, a category code taken from a data
 * dictionary, and whether and how the type is checked. EquipModel reads TypeCode, TypeName and
 * TypeCategory from here through view properties, so editing these values changes what the models
 * of this type show.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.EMS.Equipments.Models;

namespace CYVIVO.Equipments.EquipTypes
{
    /// <summary>
    /// 设备类型
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("TypeName")]
    [Label("设备类型")]
    public class EquipType : DataEntity
    {
        /// <summary>
        /// 类型编码
        /// </summary>
        [Label("类型编码")]
        public static readonly Property<string> TypeCodeProperty = P<EquipType>.Register(e => e.TypeCode);
        /// <summary>
        /// The model's TypeCode view property reads this value through EquipType.TypeCode.
        /// </summary>
        public string TypeCode { get => GetProperty(TypeCodeProperty); set => SetProperty(TypeCodeProperty, value); }

        /// <summary>
        /// 类型名称
        /// </summary>
        [Label("类型名称")]
        public static readonly Property<string> TypeNameProperty = P<EquipType>.Register(e => e.TypeName);
        public string TypeName { get => GetProperty(TypeNameProperty); set => SetProperty(TypeNameProperty, value); }

        /// <summary>
        /// 类型分类（数据字典编码）
        /// </summary>
        [Label("类型分类")]
        public static readonly Property<string> TypeCategoryProperty = P<EquipType>.Register(e => e.TypeCategory);
        /// <summary>
        /// Stored as the dictionary code, not the display text. EquipModel exposes it unchanged as
        /// TypeCategory.
        /// </summary>
        public string TypeCategory { get => GetProperty(TypeCategoryProperty); set => SetProperty(TypeCategoryProperty, value); }

        /// <summary>
        /// 是否需校验
        /// </summary>
        [Label("是否需校验")]
        public static readonly Property<bool> IsCheckProperty = P<EquipType>.Register(e => e.IsCheck);
        /// <summary>
        /// IsCheck and CheckCategory are separate properties, and nothing here keeps them in step.
        /// A type can carry a category while IsCheck is false, or the reverse.
        /// </summary>
        public bool IsCheck { get => GetProperty(IsCheckProperty); set => SetProperty(IsCheckProperty, value); }

        /// <summary>
        /// 校验类别
        /// </summary>
        [Label("校验类别")]
        public static readonly Property<CheckCategory?> CheckCategoryProperty = P<EquipType>.Register(e => e.CheckCategory);
        /// <summary>
        /// Nullable, so a type can have no check category at all. The enum comes from the EMS
        /// equipments models namespace.
        /// </summary>
        public CheckCategory? CheckCategory { get => GetProperty(CheckCategoryProperty); set => SetProperty(CheckCategoryProperty, value); }
    }

    /// <summary>
    /// 设备类型配置
    /// </summary>
    internal class EquipTypeConfig : EntityConfig<EquipType>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
