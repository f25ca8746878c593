/*
 * Defines EquipAccountUnitItem, a child row of EquipAccountUnit that names one Item in the unit's
 * material list, and maps it to EMS_EQUIP_ACC_UNIT_ITEM with phantom fields enabled. ItemId is a
 * Link reference paired with Item, and UnitId is the Parent reference paired with Unit, which is
 * the link EquipAccountUnit.BomList relies on. ItemCode and ItemName are view properties read
 * through Item. NotDuplicateUnitItem combines UnitIdProperty and ItemIdProperty to reject the same
 * item twice within one unit.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Query;
using CYVIVO.Items;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Equipments.Accounts
{
    /// <summary>
    /// 设备台账组成单元物料
    /// </summary> 
    [Serializable]
    [ChildEntity]
    [Label("设备台账组成单元物料")]
    public class EquipAccountUnitItem : DataEntity
    {
        /// <summary>
        /// 物料ID
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<EquipAccountUnitItem>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Link);
        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId
        {
            // Link reference to the Item. ItemProperty is registered on this id, so setting either
            // one names the same item.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<EquipAccountUnitItem>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// [自定义]设备台账单元组成物料UNIT_ID
        /// </summary>
        public static readonly IRefIdProperty UnitIdProperty = P<EquipAccountUnitItem>.RegisterRefId<double>(e => e.UnitId, ReferenceType.Parent);
        /// <summary>
        /// [自定义]设备台账单元组成物料UNIT_ID
        /// </summary>
        public double UnitId
        {
            // Parent reference holding the owning EquipAccountUnit's id. Together with ItemId it
            // forms the key checked by NotDuplicateUnitItem.
            get { return GetRefId(UnitIdProperty); }
            set { SetRefId(UnitIdProperty, value); }
        }

        /// <summary>
        /// [自定义]设备台账单元组成物料UNIT
        /// </summary>
        public static readonly RefEntityProperty<EquipAccountUnit> UnitProperty = P<EquipAccountUnitItem>.RegisterRef<EquipAccountUnit>(e => e.Unit, UnitIdProperty);
        /// <summary>
        /// [自定义]设备台账单元组成物料UNIT
        /// </summary>
        public EquipAccountUnit Unit
        {
            get { return GetRefEntity<EquipAccountUnit>(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        /// <summary>
        /// [自定义]物料编码
        /// </summary>
        [Label("物料编码")] public static readonly Property<string> ItemCodeProperty = P<EquipAccountUnitItem>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// [自定义]物料编码
        /// </summary>
        [Label("物料编码")]
        public string ItemCode
        {
            // View property defined by the path Item.Code, so it follows the referenced Item.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// [自定义]物料名称
        /// </summary>
        [Label("物料名称")] public static readonly Property<string> ItemNameProperty = P<EquipAccountUnitItem>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// [自定义]物料名称
        /// </summary>
        [Label("物料名称")]
        public string ItemName
        {
            // View property defined by the path Item.Name. NotDuplicateUnitItem reads Item.Name
            // directly for its message.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
    }

    /// <summary>
    /// 设备台账组成单元物料配置
    /// </summary>
    internal class EquipAccountUnitItemConfig : EntityConfig<EquipAccountUnitItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_EQUIP_ACC_UNIT_ITEM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
