/*
 * Links an equipment usage record to one equipment account through a child entity that stores two
 * reference ids: one to its parent EquipUsageRecord and one to the EquipAccount it names. Each id
 * is read and written as a double and is paired with a reference property that returns the entity
 * itself. Five read-only view properties copy values from the referenced account: its code, name,
 * use state and state, and its user's name. The config class maps the entity to table
 * EMS_EQUIP_RECORD_ACC.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech;
using CYVIVO.Equipments.Enums;
using CYVIVO.Equipments.EquipAccounts;

namespace CYVIVO.Equipments.EquipUsageRecords
{
    /// <summary>
    /// 设备使用记录-设备台账
    /// </summary> 
    [Serializable]
    [Label("设备使用记录-设备台账")]
    [ChildEntity]
    public class EquipUsageRecordAccount : DataEntity
    {
        #region 属性
        /// <summary>
        /// 设备台账ID
        /// </summary>
        [Label("设备台账")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<EquipUsageRecordAccount>.RegisterRefId(e => e.EquipAccountId);
        /// <summary>
        /// Setting this id and setting EquipAccount both go through EquipAccountIdProperty, because
        /// the reference property below is registered on that id.
        /// </summary>
        public double EquipAccountId
        {
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// 设备台账
        /// </summary> 
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<EquipUsageRecordAccount>.RegisterRef(
            e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount
        {
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        /// <summary>
        /// 设备使用记录用于关联使用记录
        /// </summary>
        [Label("设备使用记录")]
        public static readonly IRefIdProperty EquipUsageRecordIdProperty = P<EquipUsageRecordAccount>.RegisterRefId(e => e.EquipUsageRecordId, ReferenceType.Parent);
        /// <summary>
        /// This id is registered with ReferenceType.Parent, so it ties the row to its owning
        /// EquipUsageRecord and to that record's EquipUsageRecordAccountList.
        /// </summary>
        public double EquipUsageRecordId
        {
            get { return (double)GetRefId(EquipUsageRecordIdProperty); }
            set { SetRefId(EquipUsageRecordIdProperty, value); }
        }

        /// <summary>
        /// 设备使用记录
        /// </summary> 
        public static readonly RefEntityProperty<EquipUsageRecord> EquipUsageRecordProperty = P<EquipUsageRecordAccount>.RegisterRef(
            e => e.EquipUsageRecord, EquipUsageRecordIdProperty);
        public EquipUsageRecord EquipUsageRecord
        {
            get { return GetRefEntity(EquipUsageRecordProperty); }
            set { SetRefEntity(EquipUsageRecordProperty, value); }
        }

        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> EquipAccountCodeProperty = P<EquipUsageRecordAccount>.RegisterView(
                e => e.EquipAccountCode,
                p => p.EquipAccount.Code);
        /// <summary>
        /// View properties have getters only and follow the path given at registration, here
        /// EquipAccount.Code, so they change only when the row points at a different equipment
        /// account.
        /// </summary>
        public string EquipAccountCode
        {
            get { return this.GetProperty(EquipAccountCodeProperty); }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> EquipAccountNameProperty = P<EquipUsageRecordAccount>.RegisterView(
                e => e.EquipAccountName,
                p => p.EquipAccount.Name);
        public string EquipAccountName
        {
            get { return this.GetProperty(EquipAccountNameProperty); }
        }

        /// <summary>
        /// 管理状态
        /// </summary>
        [Label("管理状态")]
        public static readonly Property<AccountUseState> ManagementStatusProperty = P<EquipUsageRecordAccount>.RegisterView(
                e => e.ManagementStatus,
                p => p.EquipAccount.UseState);
        /// <summary>
        /// Although it is named ManagementStatus, this value comes from the account's UseState,
        /// while EquipAccountState below comes from its State.
        /// </summary>
        public AccountUseState ManagementStatus
        {
            get { return this.GetProperty(ManagementStatusProperty); }
        }

        /// <summary>
        /// 设备状态
        /// </summary>
        [Label("设备状态")]
        public static readonly Property<AccountState> EquipAccountStateProperty = P<EquipUsageRecordAccount>.RegisterView(
                e => e.EquipAccountState,
                p => p.EquipAccount.State);
        public AccountState EquipAccountState
        {
            get { return this.GetProperty(EquipAccountStateProperty); }
        }

        /// <summary>
        /// 设备负责人
        /// </summary>
        [Label("设备负责人")]
        public static readonly Property<string> ResponsibleProperty = P<EquipUsageRecordAccount>.RegisterView(
                e => e.Responsible,
                p => p.EquipAccount.User.Name);
        /// <summary>
        /// Responsible reaches the name in two steps, first through EquipAccount and then through
        /// that account's User.
        /// </summary>
        public string Responsible
        {
            get { return this.GetProperty(ResponsibleProperty); }
        }
        #endregion


    }

    internal class EquipUsageRecordAccountConfig : EntityConfig<EquipUsageRecordAccount> {
        /// <summary>
        /// 映射Meta
        /// </summary>
        protected override void ConfigMeta() {
            // Every property is mapped to EMS_EQUIP_RECORD_ACC with no exceptions, unlike in the
            // parent's config.
            Meta.MapTable("EMS_EQUIP_RECORD_ACC").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
