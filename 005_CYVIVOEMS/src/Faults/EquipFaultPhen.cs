/*
 * Defines a fault symptom that is kept per equipment type, with a code, a name and an optional
 * equipment type reference, and maps it to its own table. The config class maps every registered
 * property to that table and enables phantoms for the entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipTypes;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Faults
{
    /// <summary>
    /// 设备故障现象（按设备类型维护）
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Name")]
    [Label("设备故障现象")]
    public class EquipFaultPhen : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<EquipFaultPhen>.Register(e => e.Code);
        public string Code { get { return GetProperty(CodeProperty); } set { SetProperty(CodeProperty, value); } }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<EquipFaultPhen>.Register(e => e.Name);
        public string Name { get { return GetProperty(NameProperty); } set { SetProperty(NameProperty, value); } }

        /// <summary>
        /// 设备类型
        /// </summary>
        [Label("设备类型")]
        public static readonly IRefIdProperty EquipTypeIdProperty = P<EquipFaultPhen>.RegisterRefId(e => e.EquipTypeId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so a symptom can be saved without an equipment type. EquipRepairBillController
        /// filters symptoms on this id.
        /// </summary>
        public double? EquipTypeId { get { return (double?)GetRefNullableId(EquipTypeIdProperty); } set { SetRefNullableId(EquipTypeIdProperty, value); } }
        /// <summary>
        /// The entity side of the same reference, bound to EquipTypeIdProperty so that it reads the
        /// equipment type whose id is stored there.
        /// </summary>
        public static readonly RefEntityProperty<EquipType> EquipTypeProperty = P<EquipFaultPhen>.RegisterRef(e => e.EquipType, EquipTypeIdProperty);
        public EquipType EquipType { get { return GetRefEntity(EquipTypeProperty); } set { SetRefEntity(EquipTypeProperty, value); } }
    }

    internal class EquipFaultPhenConfig : EntityConfig<EquipFaultPhen>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties also maps the equipment type id, so it gets its own column next to
            // code and name.
            Meta.MapTable("EMS_EQUIP_FAULT_PHEN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
