/*
 * Validation rule run for new and existing standard recipes. It first asks the resolved
 * StandardRecipeController for a matching recipe through GetStandardRecipe. If one comes back, the
 * broken message names that recipe's code and the detail checks are skipped. Otherwise the recipe
 * must have at least one detail and at most one detail flagged IsFirst.
 */
namespace CYVIVO.MES.StandardRecipes.Commands
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using Services;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.MetaModel;

    /// <summary>
    /// 保存标准配方数据时“明细不能为空”
    /// </summary>
    [Description("保存标准配方数据时“明细不能为空”")]
    public class StandardRecipeRule : EntityRule<StandardRecipe>
    {
        public StandardRecipeRule()
        {
            this.Scope = EntityStatusScopes.New | EntityStatusScopes.Existing;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var recipe = entity as StandardRecipe;
            if (recipe == null) return;

            var finalRecipe = AppRuntime.Service.Resolve<StandardRecipeController>().GetStandardRecipe(recipe);

            if (finalRecipe != null)
            {
                e.BrokenDescription = StringExtension.L10nFormat("存在相同版本配方【{0}】，不允许保存！", finalRecipe.Code);
            }
            else
            {
                if (recipe.StandardRecipeDtl.Count == 0)
                {
                    e.BrokenDescription = "不允许保存，请添加配方明细！";
                }
                // With an empty detail list this count is 0, so at most one of the two detail
                // messages can be set.
                if (recipe.StandardRecipeDtl.Where(p => p.IsFirst).Count() > 1)
                {
                    e.BrokenDescription = "不允许保存，明细中只允许一个优先！";
                }
            }
        }
    }
}
