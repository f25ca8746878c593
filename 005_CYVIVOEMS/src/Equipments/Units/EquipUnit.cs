/*
 * Defines the equipment unit, a root entity with a code and a name that is displayed by its Name.
 * The config maps it to table EMS_EQUIP_UNIT with phantoms enabled. Model units and account units
 * point to it by EquipUnitId, and EquipController pairs them by that id when copying unit items.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Equipments.Units
{
    /// <summary>
    /// [EMS自建]
    /// 设备单元：设备型号、设备台账的组成单元
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Name")]
    [Label("设备单元")]
    public class EquipUnit : DataEntity
    {
        /// <summary>
        /// 单元编码
        /// </summary>
        [Label("单元编码")]
        public static readonly Property<string> CodeProperty = P<EquipUnit>.Register(e => e.Code);
        public string Code { get => GetProperty(CodeProperty); set => SetProperty(CodeProperty, value); }

        /// <summary>
        /// 单元名称
        /// </summary>
        [Label("单元名称")]
        public static readonly Property<string> NameProperty = P<EquipUnit>.Register(e => e.Name);
        /// <summary>
        /// This is the property named in the DisplayMember attribute on the class.
        /// </summary>
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }
    }

    /// <summary>
    /// 设备单元配置
    /// </summary>
    internal class EquipUnitConfig : EntityConfig<EquipUnit>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_EQUIP_UNIT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
