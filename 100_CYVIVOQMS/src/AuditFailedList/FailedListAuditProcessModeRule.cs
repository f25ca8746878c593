/*
 * Validation rule that breaks when a failed-list audit is in the audited state but has no process
 * mode. It watches the process mode property and reports the broken rule by writing its message
 * into the rule arguments.
 */
namespace CYVIVO.QMS.AuditFailedList
{
    using System.ComponentModel;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.QMS.Common;

    /// <summary>
    /// 不合格审核的处理方式验证。
    /// </summary>
    /// <remarks>不合格审核的处理方式为必填</remarks>
    [DisplayName("不合格审核的处理方式验证")]
    [Description("不合格审核的处理方式为必填")]
    public class FailedListAuditProcessModeRule : PropertyRule<FailedListAudit>
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        public FailedListAuditProcessModeRule()
        {
            // The rule is limited to the update scope, so adding a new audit does not trigger this
            // check.
            Scope = CYVIVO.MetaModel.EntityStatusScopes.Update;
            MessageBuilder = e => "不合格审核的处理方式未填写。".L10N();
        }
        
        /// <summary>
        /// 验证属性（保存时属性变化校验）。
        /// </summary>
        protected override CYVIVO.ManagedProperty.IManagedProperty Property
        {
            get { return FailedListAudit.ProcessModeProperty; }
        }

        /// <summary>
        /// 验证过程。
        /// </summary>
        /// <param name="entity">实体对象。</param>
        /// <param name="e">规则参数。</param>
        protected override void Validate(IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            var audit = (FailedListAudit)entity;

            // A missing process mode is allowed in every other auditing state; only the audited
            // state requires one, and then the message builder supplies the description.
            if (audit.AudittingState == AudittingState.Auditted && !audit.ProcessMode.HasValue)
                e.BrokenDescription = MessageBuilder(audit);
        }
    }
}
