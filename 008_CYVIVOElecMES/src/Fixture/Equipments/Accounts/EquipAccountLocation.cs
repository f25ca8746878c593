/*
 * Root data entity for a named position (stance) on one equipment account, such as a slot on an
 * ageing rack, displayed by its Stance text. The equipment reference is a non-nullable id paired
 * with an entity property registered against it. The config maps all properties to the entity's
 * default table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.Fixture.Equipments.Accounts
{
    /// <summary>
    /// 设备卡位：设备上的放置位置（如老化架的卡位）
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(Stance))]
    [Label("设备卡位")]
    public class EquipAccountLocation : DataEntity
    {
        [Label("设备")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<EquipAccountLocation>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);
        /// <summary>
        /// Typed double, not double?, so every position must belong to an equipment.
        /// </summary>
        public double EquipAccountId
        {
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// Registered against EquipAccountIdProperty, so the loaded equipment always matches the
        /// id.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<EquipAccountLocation>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount
        {
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        [Label("卡位")]
        public static readonly Property<string> StanceProperty = P<EquipAccountLocation>.Register(e => e.Stance);
        /// <summary>
        /// Display member for the entity. Nothing in the shown code keeps stance names unique
        /// within one equipment.
        /// </summary>
        public string Stance
        {
            get { return GetProperty(StanceProperty); }
            set { SetProperty(StanceProperty, value); }
        }
    }

    internal class EquipAccountLocationConfig : EntityConfig<EquipAccountLocation>
    {
        protected override void ConfigMeta()
        {
            // No table name is passed, as with the other configs except EquipModel's.
            Meta.MapTable().MapAllProperties();
        }
    }
}
