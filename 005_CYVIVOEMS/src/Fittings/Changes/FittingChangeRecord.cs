/*
 * Defines a persisted root entity that records one fitting fitted to a piece of equipment. It
 * stores the equipment account, an optional unit, the item and its serial number, install and
 * removal times, and a usage length. Each value has a static registered property paired with a
 * thin instance accessor, so reads and writes go through the base class's Get/Set family instead
 * of fields. A reference is an id property plus an entity property registered against that id.
 * Several string properties are views over paths through those references, and the config class
 * maps the entity to its table.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.EMS.Fittings.Changes
{
    /// <summary>
    /// 配件安装更换记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("配件安装更换记录")]
    [DisplayMember(nameof(FittingNo))]
    public class FittingChangeRecord : DataEntity
    {
        /// <summary>
        /// Registered as a double reference id. EquipAccountProperty below is registered against
        /// this same id property, so the id and the EquipAccount object describe one link.
        /// </summary>
        [Label("设备台帐")]
        public readonly static IRefIdProperty EquipAccountIdProperty = P<FittingChangeRecord>.RegisterRefId<double>(e => e.EquipAccountId);

        /// <summary>
        /// 设备台帐
        /// </summary>
        public double EquipAccountId
        {
            // Read through the non-nullable GetRefId/SetRefId pair, unlike UnitId below, which
            // uses the nullable pair.
            get { return GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// 设备台帐
        /// </summary>
        public readonly static RefEntityProperty<EquipAccount> EquipAccountProperty = P<FittingChangeRecord>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);

        /// <summary>
        /// 设备台帐
        /// </summary>
        public EquipAccount EquipAccount
        {
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        /// <summary>
        /// 单元
        /// </summary>
        public readonly static IRefIdProperty UnitIdProperty = P<FittingChangeRecord>.RegisterRefId<double>(e => e.UnitId);

        /// <summary>
        /// 单元
        /// </summary>
        public double? UnitId
        {
            // Uses the nullable id accessors, so a record can hold no unit at all. When it does,
            // EquipUnitCode and EquipUnitName below have no Unit to follow.
            get { return GetRefNullableId(UnitIdProperty); }
            set { SetRefNullableId(UnitIdProperty, value); }
        }

        /// <summary>
        /// 单元
        /// </summary>
        public readonly static RefEntityProperty<EquipAccountUnit> UnitProperty = P<FittingChangeRecord>.RegisterRef(e => e.Unit, UnitIdProperty);

        /// <summary>
        /// 单元
        /// </summary>
        public EquipAccountUnit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        /// <summary>
        /// Held as free text, not a number or time span, so this class does no arithmetic or range
        /// check on it.
        /// </summary>
        [Label("使用时长")]
        public readonly static Property<string> TimeLengProperty = P<FittingChangeRecord>.Register(e => e.TimeLeng);

        /// <summary>
        /// 使用时长
        /// </summary>
        public string TimeLeng
        {
            get { return GetProperty(TimeLengProperty); }
            set { SetProperty(TimeLengProperty, value); }
        }

        [Label("序列号")]
        public readonly static Property<string> FittingNoProperty = P<FittingChangeRecord>.Register(e => e.FittingNo);

        /// <summary>
        /// 序列号
        /// </summary>
        public string FittingNo
        {
            get { return GetProperty(FittingNoProperty); }
            set { SetProperty(FittingNoProperty, value); }
        }

        /// <summary>
        /// Both times are nullable, and nothing in this class ties RemoveTime to InstallTime, so
        /// any ordering between them is left to the code that sets them.
        /// </summary>
        [Label("安装时间")]
        public readonly static Property<DateTime?> InstallTimeProperty = P<FittingChangeRecord>.Register(e => e.InstallTime);

        /// <summary>
        /// 安装时间
        /// </summary>
        public DateTime? InstallTime
        {
            get { return GetProperty(InstallTimeProperty); }
            set { SetProperty(InstallTimeProperty, value); }
        }

        [Label("拆卸时间")]
        public readonly static Property<DateTime?> RemoveTimeProperty = P<FittingChangeRecord>.Register(e => e.RemoveTime);

        /// <summary>
        /// 拆卸时间
        /// </summary>
        public DateTime? RemoveTime
        {
            get { return GetProperty(RemoveTimeProperty); }
            set { SetProperty(RemoveTimeProperty, value); }
        }

        [Label("物料编码")]
        public readonly static IRefIdProperty ItemIdProperty = P<FittingChangeRecord>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// 物料编码
        /// </summary>
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        public readonly static RefEntityProperty<Item> ItemProperty = P<FittingChangeRecord>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料编码
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Registered with RegisterView over the path Item.Code, so the value comes from the
        /// referenced Item and is not entered on its own. ItemName and AccountName below follow the
        /// same pattern with Item.Name and EquipAccount.Name.
        /// </summary>
        [Label("物料编码")]
        public readonly static Property<string> ItemCodeProperty = P<FittingChangeRecord>.RegisterView(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// 物料编码
        /// </summary>
        
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public readonly static Property<string> ItemNameProperty = P<FittingChangeRecord>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("设备名称")]
        public readonly static Property<string> AccountNameProperty = P<FittingChangeRecord>.RegisterView(e => e.AccountName, p => p.EquipAccount.Name);

        /// <summary>
        /// 设备名称
        /// </summary>
        
        public string AccountName
        {
            get { return GetProperty(AccountNameProperty); }
            set { SetProperty(AccountNameProperty, value); }
        }

        /// <summary>
        /// These two views follow two references, first Unit and then its EquipUnit, so both depend
        /// on UnitId being set.
        /// </summary>
        [Label("单元编码")]
        public readonly static Property<string> EquipUnitCodeProperty = P<FittingChangeRecord>.RegisterView(e => e.EquipUnitCode, p => p.Unit.EquipUnit.Code);

        /// <summary>
        /// 单元编码
        /// </summary>
        
        public string EquipUnitCode
        {
            get { return GetProperty(EquipUnitCodeProperty); }
            set { SetProperty(EquipUnitCodeProperty, value); }
        }

        [Label("单元名称")]
        public readonly static Property<string> EquipUnitNameProperty = P<FittingChangeRecord>.RegisterView(e => e.EquipUnitName, p => p.Unit.EquipUnit.Name);

        /// <summary>
        /// 单元名称
        /// </summary>
        
        public string EquipUnitName
        {
            get { return GetProperty(EquipUnitNameProperty); }
            set { SetProperty(EquipUnitNameProperty, value); }
        }

    }
}

namespace CYVIVO.EMS.Fittings.Changes
{
    /// <summary>
    /// Supplies metadata for FittingChangeRecord through the generic EntityConfig base, and
    /// ConfigMeta is where the table mapping is declared.
    /// </summary>
    internal class FittingChangeRecordConfig : EntityConfig<FittingChangeRecord>
    {
        protected override void ConfigMeta()
        {
            // Names the table, then maps the properties with one chained MapAllProperties call
            // instead of listing each property.
            Meta.MapTable("EMS_FITTING_CHA_RECORD").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
