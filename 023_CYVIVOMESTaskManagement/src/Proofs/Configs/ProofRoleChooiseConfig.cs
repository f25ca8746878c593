/*
 * Declares the module configuration that picks roles for proof sampling, with a value entity
 * holding three optional role references: confirm, audit and evaluate. ProofRoleChooiseConfig
 * returns a fresh ProofRoleChooiseConfigValue as its default, so no role is set until one is
 * configured. Each role is kept as a nullable numeric id plus a Role entity property registered
 * over that id, so callers can use either the raw id or the Role.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Rbac.Roles;

namespace CYVIVO.MES.TaskManagement.Proofs.Configs
{
    /// <summary>
    /// 研发打样角色选择
    /// </summary>
    [DisplayName("研发打样角色选择")]
    [Description("用于研发打样选择确认、审批角色配置")]
    public class ProofRoleChooiseConfig : ModuleConfig<ProofRoleChooiseConfigValue>
    {
        public override ProofRoleChooiseConfigValue DefaultValue
        {
            // Each read builds a new instance, so changes made to one default never reach another
            // caller.
            get { return new ProofRoleChooiseConfigValue(); }
        }
    }

    [Serializable]
    [RootEntity]
    [Label("研发打样角色")]
    public class ProofRoleChooiseConfigValue : ConfigValue
    {
        #region 配置属性

        /// <summary>
        /// 确认角色
        /// </summary>
        [Label("确认角色")]
        public static readonly IRefIdProperty ConfirmRoleIdProperty = P<ProofRoleChooiseConfigValue>.RegisterRefId(e => e.ConfirmRoleId);
        /// <summary>
        /// Read and written through GetRefNullableId and SetRefNullableId, so null stands for no
        /// confirm role configured.
        /// </summary>
        public double? ConfirmRoleId
        {
            get { return (double?)GetRefNullableId(ConfirmRoleIdProperty); }
            set { SetRefNullableId(ConfirmRoleIdProperty, value); }
        }

        /// <summary>
        /// Registered over ConfirmRoleIdProperty, so this Role and ConfirmRoleId describe one
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<Role> ConfirmRoleProperty = P<ProofRoleChooiseConfigValue>.RegisterRef(e => e.ConfirmRole, ConfirmRoleIdProperty);
        public Role ConfirmRole
        {
            get { return GetRefEntity(ConfirmRoleProperty); }
            set { SetRefEntity(ConfirmRoleProperty, value); }
        }

        /// <summary>
        /// 审批角色
        /// </summary>
        [Label("审批角色")]
        public static readonly IRefIdProperty AuditRoleIdProperty = P<ProofRoleChooiseConfigValue>.RegisterRefId(e => e.AuditRoleId);
        /// <summary>
        /// Uses the same nullable pattern as ConfirmRoleId, where null means no audit role is
        /// chosen.
        /// </summary>
        public double? AuditRoleId
        {
            get { return (double?)GetRefNullableId(AuditRoleIdProperty); }
            set { SetRefNullableId(AuditRoleIdProperty, value); }
        }

        public static readonly RefEntityProperty<Role> AuditRoleProperty = P<ProofRoleChooiseConfigValue>.RegisterRef(e => e.AuditRole, AuditRoleIdProperty);
        public Role AuditRole
        {
            get { return GetRefEntity(AuditRoleProperty); }
            set { SetRefEntity(AuditRoleProperty, value); }
        }

        /// <summary>
        /// 评价角色
        /// </summary>
        [Label("评价角色")]
        public static readonly IRefIdProperty EvaluateRoleIdProperty = P<ProofRoleChooiseConfigValue>.RegisterRefId(e => e.EvaluateRoleId);
        /// <summary>
        /// Uses the same nullable pattern, where null leaves the evaluate role unset.
        /// </summary>
        public double? EvaluateRoleId
        {
            get { return (double?)GetRefNullableId(EvaluateRoleIdProperty); }
            set { SetRefNullableId(EvaluateRoleIdProperty, value); }
        }

        public static readonly RefEntityProperty<Role> EvaluateRoleProperty = P<ProofRoleChooiseConfigValue>.RegisterRef(e => e.EvaluateRole, EvaluateRoleIdProperty);
        public Role EvaluateRole
        {
            get { return GetRefEntity(EvaluateRoleProperty); }
            set { SetRefEntity(EvaluateRoleProperty, value); }
        }

        #endregion
    }
}
