/*
 * Declares a link entity between an equipment ledger and an Enterprise resource. Each row holds
 * one EquipAccountId and one nullable ResourceId, with entity properties resolved from them.
 * GetEquipsByMachine reads these rows to find ledgers attached to a machine's enterprise
 * resources, in addition to the ledger's own ResourceId. EquipAccountEnterpriseConfig maps it to
 * its table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.Equipments.EquipAccounts
{
    /// <summary>
    /// 设备台账所属资源（一台设备可挂在多个企业模型资源下）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("设备台账资源")]
    public class EquipAccountEnterprise : DataEntity
    {
        [Label("设备台账")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<EquipAccountEnterprise>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);
        public double EquipAccountId { get => (double)GetRefId(EquipAccountIdProperty); set => SetRefId(EquipAccountIdProperty, value); }

        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<EquipAccountEnterprise>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount { get => GetRefEntity(EquipAccountProperty); set => SetRefEntity(EquipAccountProperty, value); }

        [Label("资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<EquipAccountEnterprise>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        /// <summary>
        /// A row whose ResourceId is empty matches no machine, because GetEquipsByMachine only
        /// selects rows whose ResourceId is among the matched enterprise ids.
        /// </summary>
        public double? ResourceId { get => GetRefNullableId(ResourceIdProperty); set => SetRefNullableId(ResourceIdProperty, value); }

        public static readonly RefEntityProperty<Enterprise> ResourceProperty = P<EquipAccountEnterprise>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public Enterprise Resource { get => GetRefEntity(ResourceProperty); set => SetRefEntity(ResourceProperty, value); }
    }

    internal class EquipAccountEnterpriseConfig : EntityConfig<EquipAccountEnterprise>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
