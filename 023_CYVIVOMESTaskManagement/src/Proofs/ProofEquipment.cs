/*
 * Defines one equipment row of a proof task: a child entity that links one EquipAccount to its
 * parent ProofTask. The equipment's code and name, and the code and name of its model, are not
 * stored here. They are read-only views that walk EquipAccount and EquipAccount.EquipModel. The
 * config maps the row to MES_PROOF_TASK_EQUIP and forbids listing the same equipment twice on one
 * task, with the same rule shape as ProofEmployee.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
namespace CYVIVO.MES.TaskManagement.Proofs
{
    /// <summary>
    /// 打样设备
    /// </summary>
    [Serializable] 
    [ChildEntity]
    [Label("打样设备")]
    public class ProofEquipment : DataEntity
    {
        /// <summary>
        /// 维护打样任务
        /// </summary>
        [Label("打样任务")]
        public static readonly IRefIdProperty ProofTaskIdProperty = P<ProofEquipment>.RegisterRefId(e => e.ProofTaskId, ReferenceType.Parent);

        /// <summary>
        /// 打样任务
        /// </summary>
        public double ProofTaskId
        {
            // Parent link to the owning ProofTask (ReferenceType.Parent); the getter casts the
            // stored id to double.
            get { return (double)GetRefId(ProofTaskIdProperty); }
            set { this.SetRefId(ProofTaskIdProperty, value); }
        }

        /// <summary>
        /// 打样任务
        /// </summary>
        public static readonly RefEntityProperty<ProofTask> ProofTaskProperty = P<ProofEquipment>.RegisterRef(e => e.ProofTask, ProofTaskIdProperty);

        /// <summary>
        /// Object side of the parent link, registered against ProofTaskIdProperty so that both
        /// members describe the same reference.
        /// </summary>
        public ProofTask ProofTask
        {
            get { return GetRefEntity(ProofTaskProperty); }
            set { this.SetRefEntity(ProofTaskProperty, value); }
        }

        /// <summary>
        /// 设备
        /// </summary>
        [Label("打样设备")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<ProofEquipment>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Default);

        /// <summary>
        /// 设备
        /// </summary>
        public double EquipAccountId
        {
            // Id of the equipment account used for the proof. It is a Default reference, so it
            // points at the equipment without being this row's parent.
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { this.SetRefId(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// 设备
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<ProofEquipment>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);

        /// <summary>
        /// EquipAccount entity behind EquipAccountId; all four view properties below derive their
        /// values from it.
        /// </summary>
        public EquipAccount EquipAccount
        {
            get { return GetRefEntity(EquipAccountProperty); }
            set { this.SetRefEntity(EquipAccountProperty, value); }
        }

        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> EquipCodeProperty = P<ProofEquipment>.RegisterView(e => e.EquipCode, p => p.EquipAccount.Code);

        /// <summary>
        /// 设备编码
        /// </summary>
        public string EquipCode
        {
            // EquipCode reads EquipAccount.Code and has no setter, so it follows whatever
            // EquipAccountId points at.
            get { return GetProperty(EquipCodeProperty); }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> EquipNameProperty = P<ProofEquipment>.RegisterView(e => e.EquipName, p => p.EquipAccount.Name);

        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipName
        {
            // Name of the referenced equipment account, derived the same way as EquipCode.
            get { return GetProperty(EquipNameProperty); }
        }

        /// <summary>
        /// 设备型号编码
        /// </summary>

        [Label("设备型号编码")]
        public static readonly Property<string> ModelCodeProperty = P<ProofEquipment>.RegisterView(e => e.ModelCode, p => p.EquipAccount.EquipModel.Code);

        /// <summary>
        /// 设备型号编码
        /// </summary>
        public string ModelCode
        {
            // The model views go one hop further, through EquipAccount.EquipModel, so their values
            // come from the equipment's model rather than from the equipment itself.
            get { return GetProperty(ModelCodeProperty); }
        }

        /// <summary>
        /// 设备型号名称
        /// </summary>
        [Label("设备型号名称")]
        public static readonly Property<string> ModelNameProperty = P<ProofEquipment>.RegisterView(e => e.ModelName, p => p.EquipAccount.EquipModel.Name);

        /// <summary>
        /// 设备型号名称
        /// </summary>
        public string ModelName
        {
            // Model name through the same EquipAccount.EquipModel path as ModelCode; read-only.
            get { return GetProperty(ModelNameProperty); }
        }
    }
    
    #region EntityConfig

    /// <summary>
    /// Entity configuration for ProofEquipment, declaring its uniqueness rule and table mapping.
    /// </summary>
    internal class ProofEquipmentEntityConfig : EntityConfig<ProofEquipment>
    {
        
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Keeps the base configuration's rules before this one is added.
            base.AddValidations(rules);

            // Requires the pair (ProofTaskId, EquipAccountId) to be unique on both add and edit.
            // For example, attaching equipment 12 to task 3 when task 3 already lists it fails
            // with the localized duplicate-equipment message. The same equipment on task 4 passes,
            // because only the pair is checked.
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { ProofEquipment.ProofTaskIdProperty, ProofEquipment.EquipAccountIdProperty },
                MessageBuilder = o => "已经存在相同的打样设备".L10N()
            }, new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.Edit });
        }

        protected override void ConfigMeta()
        {
            // Persists the registered properties to the MES_PROOF_TASK_EQUIP table.
            Meta.MapTable("MES_PROOF_TASK_EQUIP")
                .MapAllProperties();

            #region 定义Phantom属性
            // Enables phantom support after the mapping, matching the other proof child configs.
            Meta.EnablePhantoms();
            #endregion
        }
    }
    #endregion
}
