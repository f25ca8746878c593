/*
 * Declares a link entity in which each row pairs one equipment ledger with one process id, both
 * non-nullable doubles. A ledger can therefore list several processes in addition to its single
 * EquipAccount.ProcessId. EquipAccountProcessConfig maps it to its table under the default
 * mapping.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.EquipAccounts
{
    /// <summary>
    /// 设备台账适用工序（设备可用于哪些工序）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("设备台账工序")]
    public class EquipAccountProcess : DataEntity
    {
        [Label("设备台账")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<EquipAccountProcess>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);
        public double EquipAccountId { get => (double)GetRefId(EquipAccountIdProperty); set => SetRefId(EquipAccountIdProperty, value); }

        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<EquipAccountProcess>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount { get => GetRefEntity(EquipAccountProperty); set => SetRefEntity(EquipAccountProperty, value); }

        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<EquipAccountProcess>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// Only the process id is registered; unlike EquipAccountId it has no entity property, so
        /// code that needs the process row must load it by id.
        /// </summary>
        public double ProcessId { get => (double)GetRefId(ProcessIdProperty); set => SetRefId(ProcessIdProperty, value); }
    }

    internal class EquipAccountProcessConfig : EntityConfig<EquipAccountProcess>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
