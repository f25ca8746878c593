/*
 * Maps AppMenu to the APP_MENU table and registers its validation rules, including a handler that
 * rejects a new menu whose label already exists.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.Rbac.APPMenus
{
    internal class AppMenuConfig : EntityConfig<AppMenu>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("APP_MENU").MapAllProperties();
            this.Meta.DisableInvOrg();
        }
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The base rules are added first, and the rules below are added on top of them.
            base.AddValidations(rules);
            rules.Add(AppMenu.CodeProperty, new NotDuplicateRule());
            rules.Add(AppMenu.CodeProperty, new RequiredRule());
            rules.Add(AppMenu.LabelProperty, new RequiredRule());//菜单名为必填项
            rules.AddRule(new HandlerRule()
            {
                Handler = (o, e) =>
              {
                  var entity = o.CastTo<AppMenu>();
                  // Only new entities are checked, so renaming an existing menu to a label already
                  // in use does not trigger this rule; the controller is resolved from
                  // AppRuntime.Service each time the handler runs.
                  if (entity.IsNew && AppRuntime.Service.Resolve<AppsMenuController>().ExistAppMenuName(entity.Label))
                  {
                      e.BrokenDescription = "菜单名称重复".L10N();
                  }
              }
            });
        }
    }
}
