/*
 * Defines a unit composition row under an equipment model: it links one equipment unit to its
 * parent model and owns a lazily loaded BOM list of item rows. The unit code and name are
 * read-only views through the EquipUnit reference. EquipModelUnitConfig maps the entity to table
 * EMS_EQUIP_MODEL_UNIT and enables phantoms for it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.EMS.Equipments.Units;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Equipments.Models
{
	[Serializable]
	[ChildEntity]
	[Label("设备型号单元组成")]
	public class EquipModelUnit : DataEntity
	{
		/// <summary>
		/// The child rows are EquipModelUnitItem entries whose UnitId points back to this row.
		/// </summary>
		public static readonly ListProperty<EntityList<EquipModelUnitItem>> BomListProperty = P<EquipModelUnit>.RegisterList(e => e.BomList);
		public static readonly IRefIdProperty EquipUnitIdProperty = P<EquipModelUnit>.RegisterRefId(e => e.EquipUnitId, ReferenceType.Entity);
		public static readonly RefEntityProperty<EquipUnit> EquipUnitProperty = P<EquipModelUnit>.RegisterRef(e => e.EquipUnit, EquipUnitIdProperty);
		/// <summary>
		/// Parent reference that ties the row to its EquipModel; NotDuplicateUnit pairs it with
		/// EquipUnitId, so one model cannot list the same unit twice.
		/// </summary>
		public static readonly IRefIdProperty EquipModelIdProperty = P<EquipModelUnit>.RegisterRefId(e => e.EquipModelId, ReferenceType.Parent);
		public static readonly RefEntityProperty<EquipModel> EquipModelProperty = P<EquipModelUnit>.RegisterRef(e => e.EquipModel, EquipModelIdProperty);
		/// <summary>
		/// 单元编码
		/// </summary>
		[Label("单元编码")]
		public static readonly Property<string> EquipUnitCodeProperty = P<EquipModelUnit>.RegisterView(e => e.EquipUnitCode, p => p.EquipUnit.Code);
		/// <summary>
		/// 单元名称
		/// </summary>
		[Label("单元名称")]
		public static readonly Property<string> EquipUnitNameProperty = P<EquipModelUnit>.RegisterView(e => e.EquipUnitName, p => p.EquipUnit.Name);

		public EntityList<EquipModelUnitItem> BomList
		{
			get { return GetLazyList(BomListProperty); }
		}

		/// <summary>
		/// 单元Id
		/// </summary>
		public double EquipUnitId
		{
			// Non-nullable id, so every composition row must name a unit.
			get { return (double)GetRefId(EquipUnitIdProperty); }
			set { this.SetRefId(EquipUnitIdProperty, value); }
		}

		/// <summary>
		/// 设备单元
		/// </summary>
		public EquipUnit EquipUnit
		{
			get { return this.GetRefEntity(EquipUnitProperty); }
			set { this.SetRefEntity(EquipUnitProperty, value); }
		}

		/// <summary>
		/// 设备型号Id
		/// </summary>
		public double EquipModelId
		{
			get { return (double)GetRefId(EquipModelIdProperty); }
			set { this.SetRefId(EquipModelIdProperty, value); }
		}

		/// <summary>
		/// 设备型号
		/// </summary>
		public EquipModel EquipModel
		{
			get { return this.GetRefEntity(EquipModelProperty); }
			set { this.SetRefEntity(EquipModelProperty, value); }
		}

		/// <summary>
		/// 单元编码
		/// </summary>
		public string EquipUnitCode
		{
			// Read through the EquipUnit reference, so it follows the unit's current code and
			// cannot be set here.
			get { return GetProperty(EquipUnitCodeProperty); }
		}
		/// <summary>
		/// 单元名称
		/// </summary>
		public string EquipUnitName
		{
			get { return GetProperty(EquipUnitNameProperty); }
		}
	}

    internal class EquipModelUnitConfig : EntityConfig<EquipModelUnit>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("EMS_EQUIP_MODEL_UNIT").MapAllProperties();

            // Enabled here as in EquipModelUnitItemConfig, so both levels of the composition are
            // configured the same way.
            this.Meta.EnablePhantoms();
        }
    }
}
