/*
 * Declares an entity that links a process-step node (ProcessStepDuration) to an equipment account,
 * and exposes read-only values taken through those two links. Each link is a pair: an id property
 * that holds the key, and a ref-entity property registered against that id property. The
 * ref-entity getter therefore resolves the entity from the stored key. ProcessId, EquipAccountCode
 * and EquipAccountName have only getters because they are view properties read from the referenced
 * entities. The config maps the entity to TECH_STEP_ACCOUNT and enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using EquipAccount = CYVIVO.Equipments.EquipAccounts.EquipAccount;

namespace CYVIVO.Tech.Processs
{
    /// <summary>
    /// 工步设备：工步节点使用的设备台账
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工步设备")]
    public class StepAccount : DataEntity
    {
        /// <summary>
        /// 工步节点
        /// </summary>
        [Label("工步节点")]
        public static readonly IRefIdProperty ProcessStepDurationIdProperty = P<StepAccount>.RegisterRefId(e => e.ProcessStepDurationId, ReferenceType.Normal);
        public double ProcessStepDurationId
        {
            // The stored key is cast to double to match the property type. ReferenceType.Normal
            // registers it as a plain reference, not a parent link.
            get { return (double)GetRefId(ProcessStepDurationIdProperty); }
            set { SetRefId(ProcessStepDurationIdProperty, value); }
        }
        /// <summary>
        /// Registered against ProcessStepDurationIdProperty, so this getter loads the node whose id
        /// is stored in ProcessStepDurationId.
        /// </summary>
        public static readonly RefEntityProperty<ProcessStepDuration> ProcessStepDurationProperty = P<StepAccount>.RegisterRef(e => e.ProcessStepDuration, ProcessStepDurationIdProperty);
        public ProcessStepDuration ProcessStepDuration
        {
            get { return GetRefEntity(ProcessStepDurationProperty); }
            set { SetRefEntity(ProcessStepDurationProperty, value); }
        }

        /// <summary>
        /// 工序（取工步节点的工序）
        /// </summary>
        [Label("工序")]
        public static readonly Property<double> ProcessIdProperty = P<StepAccount>.RegisterView(e => e.ProcessId, p => p.ProcessStepDuration.ProcessId);
        /// <summary>
        /// Read through ProcessStepDuration.ProcessId and has no setter. To change it, change
        /// ProcessStepDurationId.
        /// </summary>
        public double ProcessId
        {
            get { return GetProperty(ProcessIdProperty); }
        }

        /// <summary>
        /// 设备台账
        /// </summary>
        [Label("设备台账")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<StepAccount>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);
        public double EquipAccountId
        {
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<StepAccount>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount
        {
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> EquipAccountCodeProperty = P<StepAccount>.RegisterView(e => e.EquipAccountCode, p => p.EquipAccount.Code);
        /// <summary>
        /// Code and name are read through EquipAccount, so they follow whichever account
        /// EquipAccountId points to.
        /// </summary>
        public string EquipAccountCode
        {
            get { return GetProperty(EquipAccountCodeProperty); }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> EquipAccountNameProperty = P<StepAccount>.RegisterView(e => e.EquipAccountName, p => p.EquipAccount.Name);
        public string EquipAccountName
        {
            get { return GetProperty(EquipAccountNameProperty); }
        }
    }

    internal class StepAccountConfig : EntityConfig<StepAccount>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TECH_STEP_ACCOUNT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
