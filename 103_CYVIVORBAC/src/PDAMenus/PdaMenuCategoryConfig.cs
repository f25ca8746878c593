/*
 * Configures PdaMenuCategory metadata. It requires both state pictures to be non-empty, maps the
 * entity to PDA_MENU_CATEGORY without those two pictures, enables phantoms and disables inv-org
 * support.
 */
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Events;

namespace CYVIVO.Rbac.PDAMenus
{
    internal class PdaMenuCategoryConfig : EntityConfig<PdaMenuCategory>
    {


        #region 对象元数据配置

        /// <summary>
        /// 添加规则
        /// </summary>
        /// <param name="rules"></param>
        protected override void AddValidations(IValidationDeclarer rules)
         {
             // Both rules apply only to Add and Update scopes, so deletes are not checked. The
             // pictures must still be set before saving, even though only Pictures is stored.
             rules.AddRule(PdaMenuCategory.ActPictureProperty, new CategoryPictureRequiredRule(), new RuleMeta() { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
             rules.AddRule(PdaMenuCategory.InactPictureProperty, new CategoryPictureRequiredRule(), new RuleMeta() { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
         }



        protected override void ConfigMeta()
        {
            //映射表名
            this.Meta.MapTable("PDA_MENU_CATEGORY").MapAllPropertiesExcept(PdaMenuCategory.ActPictureProperty, PdaMenuCategory.InactPictureProperty);

            //根属性兼附属对象不打开3个基本属性
            this.Meta.EnablePhantoms();
            //不支持分组用户
            this.Meta.DisableInvOrg();
        }

        #endregion
    }
}
