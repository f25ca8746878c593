/*
 * A rule that runs on single and batch saves of a Supplier. When IsOutSource is set and PullMode
 * is null, it fails the save by setting the rule's broken description to a localized message
 * saying the pull mode is required.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Domain;

namespace CYVIVO.CSM.Suppliers
{
    /// <summary>
    /// 供应商保存验证规则
    /// </summary>
    [DisplayName("供应商保存验证规则")]
    [Description("供应商启用委外仓管理，倒冲模式不能为空")]
    public class SupplierPullModeRules: EntityRule<Supplier>
    {
        public SupplierPullModeRules()
        {
            Scope = EntityStatusScopes.Save | EntityStatusScopes.SaveBatch;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            Supplier model = entity as Supplier;
            if (model.IsOutSource && model.PullMode == null)
                e.BrokenDescription = "供应商启用委外仓管理，倒冲模式不能为空".L10N();
        }
    }
}
