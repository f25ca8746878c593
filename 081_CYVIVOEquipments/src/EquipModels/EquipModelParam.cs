/*
 * Declares a named parameter row that belongs to an equipment model and carries a show/hide flag,
 * and maps it to its own table with all properties. The Parent reference to EquipModel is what
 * binds each row into EquipModel.ParamList.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.EquipModels
{
    /// <summary>
    /// 设备型号参数
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(Name))]
    [Label("设备型号参数")]
    public class EquipModelParam : DataEntity
    {
        [Label("设备型号")]
        public static readonly IRefIdProperty EquipModelIdProperty = P<EquipModelParam>.RegisterRefId(e => e.EquipModelId, ReferenceType.Parent);
        /// <summary>
        /// The id is a non-nullable double read through GetRefId rather than GetRefNullableId, so
        /// the type gives a parameter row no "no model" state.
        /// </summary>
        public double EquipModelId { get => (double)GetRefId(EquipModelIdProperty); set => SetRefId(EquipModelIdProperty, value); }

        public static readonly RefEntityProperty<EquipModel> EquipModelProperty = P<EquipModelParam>.RegisterRef(e => e.EquipModel, EquipModelIdProperty);
        /// <summary>
        /// Resolves through EquipModelId to this module's EquipModel, the same type whose ParamList
        /// holds these rows.
        /// </summary>
        public EquipModel EquipModel { get => GetRefEntity(EquipModelProperty); set => SetRefEntity(EquipModelProperty, value); }

        [Label("参数名称")]
        public static readonly Property<string> NameProperty = P<EquipModelParam>.Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }

        [Label("是否显示")]
        public static readonly Property<bool> IsShowProperty = P<EquipModelParam>.Register(e => e.IsShow);
        public bool IsShow { get => GetProperty(IsShowProperty); set => SetProperty(IsShowProperty, value); }
    }

    internal class EquipModelParamConfig : EntityConfig<EquipModelParam>
    {
        protected override void ConfigMeta()
        {
            // Maps the row to its own table with every registered property, as the other entities
            // here do.
            Meta.MapTable().MapAllProperties();
        }
    }
}
