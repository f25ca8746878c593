/*
 * Defines the top-level fault category, a plain code-and-name entity, and maps it to its own table
 * with phantoms enabled. Code and Name are its only properties, and Name is its display text.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Faults
{
    /// <summary>
    /// 设备故障大类
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Name")]
    [Label("设备故障大类")]
    public class EquipLargeFault : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<EquipLargeFault>.Register(e => e.Code);
        public string Code { get { return GetProperty(CodeProperty); } set { SetProperty(CodeProperty, value); } }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<EquipLargeFault>.Register(e => e.Name);
        public string Name { get { return GetProperty(NameProperty); } set { SetProperty(NameProperty, value); } }
    }

    internal class EquipLargeFaultConfig : EntityConfig<EquipLargeFault>
    {
        protected override void ConfigMeta()
        {
            // Every registered property, which here means code and name, is mapped onto this
            // table.
            Meta.MapTable("EMS_EQUIP_LARGE_FAULT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
