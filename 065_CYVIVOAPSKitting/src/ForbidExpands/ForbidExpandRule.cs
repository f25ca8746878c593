using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.APS.Kitting.ForbidExpands.Services;

namespace CYVIVO.APS.Kitting.ForbidExpands
{
    /// <summary>
    /// Rule run on add and update that requires a forbid-expand row to name a finished product, an
    /// item, or both.
    /// </summary>
    [DisplayName("禁止展开的验证规则")]
    [Description("禁止展开的验证规则")]
    public class ForbidExpandRule : EntityRule<ForbidExpand>
    {
        /// <summary>
        /// 初始化注解
        /// </summary>
        public ForbidExpandRule()
        {
            Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }

        /// <summary>
        /// 校验成品或物料至少填写一项
        /// </summary>
        /// <param name="entity">要操作的实体对象</param>
        /// <param name="e">方法的参数</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ForbidExpand;
            // Both ids absent breaks the rule; a factory or customer on its own is not enough.
            if (!item.ProductId.HasValue && !item.ItemId.HasValue)
            {
                e.BrokenDescription = "成品或物料必须选填一项".L10N();
            }
        }
    }
}
