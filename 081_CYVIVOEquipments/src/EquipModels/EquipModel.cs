/*
 * Extends the core equipment model with three read-only view properties and a list of child
 * parameters. TypeCode, TypeName and TypeCategory are registered through the path EquipType.X, so
 * they follow whichever EquipType the model references, and they have no setters. ParamList is
 * loaded lazily, on the first read of the property.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.EquipModels
{
    /// <summary>
    /// 设备型号（设备台账所引用的型号，与核心设备型号同表），带设备类型的编码与类别
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(Code))]
    [Label("设备型号")]
    public class EquipModel : CYVIVO.Core.Equipments.EquipModel
    {
        [Label("设备类型编码")]
        public static readonly Property<string> TypeCodeProperty = P<EquipModel>.RegisterView(e => e.TypeCode, p => p.EquipType.TypeCode);
        public string TypeCode { get => GetProperty(TypeCodeProperty); }

        [Label("设备类型名称")]
        public static readonly Property<string> TypeNameProperty = P<EquipModel>.RegisterView(e => e.TypeName, p => p.EquipType.TypeName);
        public string TypeName { get => GetProperty(TypeNameProperty); }

        [Label("设备类别")]
        public static readonly Property<string> TypeCategoryProperty = P<EquipModel>.RegisterView(e => e.TypeCategory, p => p.EquipType.TypeCategory);
        public string TypeCategory { get => GetProperty(TypeCategoryProperty); }

        /// <summary>
        /// EquipModelParam points back here through its Parent-type EquipModelId, and that link
        /// ties each parameter row into this model's list.
        /// </summary>
        [Label("型号参数")]
        public static readonly ListProperty<EntityList<EquipModelParam>> ParamListProperty = P<EquipModel>.RegisterList(e => e.ParamList);
        public EntityList<EquipModelParam> ParamList
        {
            get { return GetLazyList(ParamListProperty); }
        }
    }
}
