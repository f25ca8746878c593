/*
 * Configures PdaMenu. Picture must be non-empty on add and update, and every property maps to
 * PDA_MENU. The Url column length is set to 300, phantoms are enabled and inv-org support is
 * disabled.
 */
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Events;

namespace CYVIVO.Rbac.PDAMenus
{
    internal class PdaMenuConfig : EntityConfig<PdaMenu>
    {


        #region 对象元数据配置

        /// <summary>
        /// 添加规则
        /// </summary>
        /// <param name="rules"></param>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            //图片必须有Required规则
            rules.AddRule(PdaMenu.PictureProperty, new PictureRequiredRule(), new RuleMeta() { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
        }



        /// <summary>
        /// MapAllProperties includes Picture, so a menu's image is stored directly, unlike category
        /// images, which are combined into one column.
        /// </summary>
        protected override void ConfigMeta()
        {
            //映射表名
            this.Meta.MapTable("PDA_MENU").MapAllProperties();
            //长度
            this.Meta.Property(PdaMenu.UrlProperty).MapColumn().HasLength(300);
            //根属性兼附属对象不打开3个基本属性
            this.Meta.EnablePhantoms();
            //不支持分组用户
            this.Meta.DisableInvOrg();
        }

        #endregion
    }
}
