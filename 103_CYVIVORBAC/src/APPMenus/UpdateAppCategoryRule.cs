/*
 * Validation rule that stops an APP category from being deleted while the menu controller still
 * returns menus for its id.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Rbac.APPMenus;
using CYVIVO.Services;
using System.ComponentModel;

namespace CYVIVO.Rbac.APPMenus
{
    [DisplayName("APP分类删除验证")]
    [Description("APP分类是否被引用验证")]
    public class UpdateAppCategoryRule : EntityRule<CYVIVO.Rbac.APPMenus.AppCategory>
    {
        public UpdateAppCategoryRule()
            : base()
        {
            // Scope limits the rule to the Deleting status, so inserts and updates never trigger
            // it.
            this.Scope = EntityStatusScopes.Deleting;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var category = entity as AppCategory;
            var menulist = AppRuntime.Service.Resolve<AppsMenuController>().GetAppMenubyCategoryid(category.Id);
            // Only a null result lets the delete go ahead; any other result sets the broken
            // description, formatted with the category name.
            if (menulist != null)
            {
                e.BrokenDescription = "APP分类{0}已引用，不允许删除".L10nFormat(category.Name);
            }
        }
    }
}
