/*
 * Root data entity for an equipment model with a code, a name and an optional equipment type,
 * displayed by its code. The type reference is a pair: EquipTypeIdProperty holds the nullable id,
 * and EquipTypeProperty is registered against it so both describe one reference. The config maps
 * the entity to the EMS_EQUIP_MODEL table with all properties mapped.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Equipments.EquipTypes;

namespace CYVIVO.Core.Equipments
{
    /// <summary>
    /// 设备型号（基础）：编码、名称与设备类型；设备管理的设备型号由此派生
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(Code))]
    [Label("设备型号")]
    public class EquipModel : DataEntity
    {
        [Label("型号编码")]
        public static readonly Property<string> CodeProperty = P<EquipModel>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("型号名称")]
        public static readonly Property<string> NameProperty = P<EquipModel>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("设备类型")]
        public static readonly IRefIdProperty EquipTypeIdProperty = P<EquipModel>.RegisterRefId(e => e.EquipTypeId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so a model can be saved before a type is chosen.
        /// </summary>
        public double? EquipTypeId
        {
            get { return (double?)GetRefNullableId(EquipTypeIdProperty); }
            set { SetRefNullableId(EquipTypeIdProperty, value); }
        }
        /// <summary>
        /// Tied to EquipTypeIdProperty, so setting the entity or the id updates the same reference.
        /// </summary>
        public static readonly RefEntityProperty<EquipType> EquipTypeProperty = P<EquipModel>.RegisterRef(e => e.EquipType, EquipTypeIdProperty);
        public EquipType EquipType
        {
            get { return GetRefEntity(EquipTypeProperty); }
            set { SetRefEntity(EquipTypeProperty, value); }
        }
    }

    internal class EquipModelConfig : EntityConfig<EquipModel>
    {
        protected override void ConfigMeta()
        {
            // The table name is given explicitly here, while the other configs call MapTable()
            // without one.
            Meta.MapTable("EMS_EQUIP_MODEL").MapAllProperties();
        }
    }
}
