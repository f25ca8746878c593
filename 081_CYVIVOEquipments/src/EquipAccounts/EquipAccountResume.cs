/*
 * Declares a history row for an equipment ledger, linked back by EquipAccountId, that records a
 * document number, a ResumeType, an AccountState and a remark. The ResumeType enum sits beside it.
 * EquipAccountResumeConfig maps the entity to its table and gives Remark an explicit column
 * length.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.EquipAccounts
{
    /// <summary>
    /// 设备台账履历（领用、归还等单据确认时写入）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("设备台账履历")]
    public class EquipAccountResume : DataEntity
    {
        [Label("设备台账")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<EquipAccountResume>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);
        public double EquipAccountId { get => (double)GetRefId(EquipAccountIdProperty); set => SetRefId(EquipAccountIdProperty, value); }

        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<EquipAccountResume>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount { get => GetRefEntity(EquipAccountProperty); set => SetRefEntity(EquipAccountProperty, value); }

        [Label("单号")]
        public static readonly Property<string> NoProperty = P<EquipAccountResume>.Register(e => e.No);
        public string No { get => GetProperty(NoProperty); set => SetProperty(NoProperty, value); }

        [Label("履历类型")]
        public static readonly Property<ResumeType> ResumeTypeProperty = P<EquipAccountResume>.Register(e => e.ResumeType);
        public ResumeType ResumeType { get => GetProperty(ResumeTypeProperty); set => SetProperty(ResumeTypeProperty, value); }

        [Label("设备状态")]
        public static readonly Property<AccountState> StateProperty = P<EquipAccountResume>.Register(e => e.State);
        public AccountState State { get => GetProperty(StateProperty); set => SetProperty(StateProperty, value); }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<EquipAccountResume>.Register(e => e.Remark);
        public string Remark { get => GetProperty(RemarkProperty); set => SetProperty(RemarkProperty, value); }
    }

    /// <summary>
    /// 设备台账履历类型
    /// </summary>
    public enum ResumeType
    {
        /// <summary>
        /// Values are explicit and spaced by ten, so each member's number does not depend on
        /// declaration order.
        /// </summary>
        [Label("使用")]
        Use = 10,
        [Label("领用")]
        ManageUse = 20,
        [Label("归还")]
        UseReturn = 30,
        [Label("立卡审核")]
        CardAudit = 40,
    }

    internal class EquipAccountResumeConfig : EntityConfig<EquipAccountResume>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
            // Applied on top of the default mapping, this sets the Remark column length to 2000;
            // the other string columns keep whatever length the default mapping gives.
            Meta.Property(EquipAccountResume.RemarkProperty).ColumnMeta.HasLength(2000);
        }
    }
}
