/*
 * Defines the BOM item row inside a unit composition. Each row references one material item and
 * its parent EquipModelUnit, and it exposes the item name as a read-only view.
 * EquipModelUnitItemConfig maps the entity to table EMS_EQUIP_MODEL_UNIT_ITEM and enables
 * phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Equipments.Models
{
	[Serializable]
	[ChildEntity]
	[Label("设备组成单元物料")]
	public class EquipModelUnitItem : DataEntity
	{
		public static readonly IRefIdProperty ItemIdProperty = P<EquipModelUnitItem>.RegisterRefId(e => e.ItemId, ReferenceType.Entity);
		public static readonly RefEntityProperty<Item> ItemProperty = P<EquipModelUnitItem>.RegisterRef(e => e.Item, ItemIdProperty);
		/// <summary>
		/// Parent reference into the owning unit's BomList; NotDuplicateUnitItem checks it together
		/// with ItemId, so an item can appear only once per unit.
		/// </summary>
		public static readonly IRefIdProperty UnitIdProperty = P<EquipModelUnitItem>.RegisterRefId(e => e.UnitId, ReferenceType.Parent);
		public static readonly RefEntityProperty<EquipModelUnit> UnitProperty = P<EquipModelUnitItem>.RegisterRef(e => e.Unit, UnitIdProperty);
		/// <summary>
		/// 物料名称
		/// </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<EquipModelUnitItem>.RegisterView(e => e.ItemName, p => p.Item.Name);

		/// <summary>
		/// 物料Id
		/// </summary>
		public double ItemId
		{
			// Non-nullable id, so every row must name exactly one item.
			get { return (double)GetRefId(ItemIdProperty); }
			set { this.SetRefId(ItemIdProperty, value); }
		}

		/// <summary>
		/// 物料
		/// </summary>
		public Item Item
		{
			get { return this.GetRefEntity(ItemProperty); }
			set { this.SetRefEntity(ItemProperty, value); }
		}

		/// <summary>
		/// 组成单元Id
		/// </summary>
		public double UnitId
		{
			get { return (double)GetRefId(UnitIdProperty); }
			set { this.SetRefId(UnitIdProperty, value); }
		}

		/// <summary>
		/// 组成单元
		/// </summary>
		public EquipModelUnit Unit
		{
			get { return this.GetRefEntity(UnitProperty); }
			set { this.SetRefEntity(UnitProperty, value); }
		}

		/// <summary>
		/// 物料名称
		/// </summary>
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
		}
	}

    internal class EquipModelUnitItemConfig : EntityConfig<EquipModelUnitItem>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("EMS_EQUIP_MODEL_UNIT_ITEM").MapAllProperties();

            this.Meta.EnablePhantoms();
        }
    }
}
