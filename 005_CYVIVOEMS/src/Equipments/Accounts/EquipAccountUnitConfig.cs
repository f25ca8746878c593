/*
 * Defines EquipAccountUnit, a child entity that links an equipment account to an EquipUnit,
 * together with its table mapping. Each reference is a pair: a double id registered with
 * RegisterRefId, and an entity property registered with RegisterRef on that id. EquipAccountId is
 * the Parent reference, and BomList lazily holds EquipAccountUnitItem children whose UnitId points
 * back here. EquipUnitCode and EquipUnitName are view properties read through EquipUnit.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.EMS.Equipments.Units;
using CYVIVO.ObjectModel;
using CYVIVO.Security;

namespace CYVIVO.EMS.Equipments.Accounts
{
    /// <summary>
    /// [EMS自建]
    /// 设备台账组成单元
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("EquipUnitId")]
    [Label("设备台账组成单元")]
    public class EquipAccountUnit : DataEntity
    {

        /// <summary>
        /// 设备台账组成单元ID
        /// </summary>
        public static readonly IRefIdProperty EquipUnitIdProperty = P<EquipAccountUnit>.RegisterRefId<double>(e => e.EquipUnitId, ReferenceType.Link);
        /// <summary>
        /// 设备台账组成单元ID
        /// </summary>
        public double EquipUnitId
        {
            // Registered as a Link reference. EquipUnitProperty is bound to this id, so both name
            // the same EquipUnit.
            get { return GetRefId(EquipUnitIdProperty); }
            set { SetRefId(EquipUnitIdProperty, value); }
        }

        /// <summary>
        /// 设备台账组成单元
        /// </summary>
        public static readonly RefEntityProperty<EquipUnit> EquipUnitProperty = P<EquipAccountUnit>.RegisterRef<EquipUnit>(e => e.EquipUnit, EquipUnitIdProperty);
        /// <summary>
        /// 设备台账组成单元
        /// </summary>
        public EquipUnit EquipUnit
        {
            // Uses EquipUnitIdProperty as its key, so the entity returned here is the one whose id
            // EquipUnitId holds.
            get { return GetRefEntity<EquipUnit>(EquipUnitProperty); }
            set { SetRefEntity(EquipUnitProperty, value); }
        }

        /// <summary>
        /// [自定义]单元组成物料清单
        /// </summary>
        public static readonly ListProperty<EntityList<EquipAccountUnitItem>> BomListProperty = P<EquipAccountUnit>.RegisterList<EntityList<EquipAccountUnitItem>>(e => e.BomList);
        /// <summary>
        /// [自定义]单元组成物料清单
        /// </summary>
        public EntityList<EquipAccountUnitItem> BomList { get { return GetLazyList(BomListProperty); } }

        /// <summary>
        /// [自定义]设备台账主ID
        /// </summary>
        public static readonly IRefIdProperty EquipAccountIdProperty = P<EquipAccountUnit>.RegisterRefId<double>(e => e.EquipAccountId, ReferenceType.Parent);
        /// <summary>
        /// [自定义]设备台账主ID
        /// </summary>
        public double EquipAccountId
        {
            // Registered as the Parent reference that ties this child row to its EquipAccount.
            get { return GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// [自定义]设备台账主
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<EquipAccountUnit>.RegisterRef<EquipAccount>(e => e.EquipAccount, EquipAccountIdProperty);
        /// <summary>
        /// [自定义]设备台账主
        /// </summary>
        public EquipAccount EquipAccount
        {
            get { return GetRefEntity<EquipAccount>(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        /// <summary>
        /// 单元编码
        /// </summary>
        [Label("单元编码")] public static readonly Property<string> EquipUnitCodeProperty = P<EquipAccountUnit>.RegisterView(e => e.EquipUnitCode, p => p.EquipUnit.Code);
        /// <summary>
        /// 单元编码
        /// </summary>
        [Label("单元编码")]
        public string EquipUnitCode
        {
            // View property defined by the path EquipUnit.Code, so its value follows the linked
            // EquipUnit.
            get { return GetProperty(EquipUnitCodeProperty); }
            set { SetProperty(EquipUnitCodeProperty, value); }
        }

        /// <summary>
        /// 单元名称
        /// </summary>
        [Label("单元名称")] public static readonly Property<string> EquipUnitNameProperty = P<EquipAccountUnit>.RegisterView(e => e.EquipUnitName, p => p.EquipUnit.Name);
        /// <summary>
        /// 单元名称
        /// </summary>
        [Label("单元名称")]
        public string EquipUnitName
        {
            // View property defined by the path EquipUnit.Name.
            get { return GetProperty(EquipUnitNameProperty); }
            set { SetProperty(EquipUnitNameProperty, value); }
        }
    }

    /// <summary>
    /// 设备台账组成单元配置
    /// </summary>
    internal class EquipAccountUnitConfig : EntityConfig<EquipAccountUnit>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_EQUIP_ACC_UNIT").MapAllProperties();
            // Phantom fields are enabled here, as in the other table-mapped configs, whereas the
            // grouped check-project view disables them.
            Meta.EnablePhantoms();
        }
    }
}
