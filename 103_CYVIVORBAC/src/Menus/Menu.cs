/*
 * Defines the menu tree entity: label, icon, linked module key, URL, open target, platform and
 * help directory, stored in SYS_MENU with tree and sort support. MenuConfig checks a menu against
 * the other menus in its containing list (ParentList). No two menus in that list may share a label
 * under the same parent and platform, or a module key on the same platform. A menu cannot be
 * deleted while a child in the list points to it. A menu without a module key needs children, and
 * a menu with a module key must have none. One of these checks also asks MenuController about
 * children that are not in the list.
 */
using CYVIVO.Common;
using CYVIVO.Common.InvOrg;
using CYVIVO.Common.Platform;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.ObjectModel;
using System;
using System.Linq;

namespace CYVIVO.Rbac.Menus
{
    [RootEntity]
    [Label("菜单")]
    [DisplayMember("Label")]
    [Serializable]
    [ConditionQueryType(typeof(MenuCriteria))]
    public class Menu : DataEntity
    {
        /// <summary>
        /// 图标名称
        /// </summary>
        [Label("图标")]
        public static readonly Property<string> IconProperty = P<Menu>.Register(e => e.Icon);
        public string Icon
        {
            get { return GetProperty(IconProperty); }
            set { this.SetProperty(IconProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [MaxLength(30)]
        public static readonly Property<string> LabelProperty = P<Menu>.Register(e => e.Label);
        public string Label
        {
            get { return GetProperty(LabelProperty); }
            set { this.SetProperty(LabelProperty, value); }
        }

        /// <summary>
        /// 翻译名称
        /// </summary>
        [Label("翻译名称")]
        [MaxLength(100)]
        public static readonly Property<string> LabelTranslateProperty = P<Menu>.Register(e => e.LabelTranslate);
        public string LabelTranslate
        {
            get { return GetProperty(LabelTranslateProperty); }
            set { this.SetProperty(LabelTranslateProperty, value); }
        }

        /// <summary>
        /// 模块Key
        /// </summary>
        [Label("关联模块")]
        [MaxLength(200)]
        public static readonly Property<string> MoudleKeyProperty = P<Menu>.Register(e => e.ModuleKey);
        /// <summary>
        /// The registered field is named MoudleKeyProperty, while the accessor is ModuleKey. Code
        /// that passes the property object, such as the config below, must use the field name.
        /// </summary>
        public string ModuleKey
        {
            get { return GetProperty(MoudleKeyProperty); }
            set { this.SetProperty(MoudleKeyProperty, value); }
        }

        /// <summary>
        /// Url
        /// </summary>
        [Label("Url")]
        [MaxLength(200)]
        public static readonly Property<string> UrlProperty = P<Menu>.Register(e => e.Url);
        public string Url
        {
            get { return GetProperty(UrlProperty); }
            set { this.SetProperty(UrlProperty, value); }
        }

        /// <summary>
        /// 打开方式
        /// </summary>
        [Label("打开方式")]
        public static readonly Property<ViewTarget> TargetProperty = P<Menu>.Register(e => e.Target);
        public ViewTarget Target
        {
            get { return GetProperty(TargetProperty); }
            set { this.SetProperty(TargetProperty, value); }
        }
                
        /// <summary>
        /// 树索引
        /// </summary>
        [Label("树索引")]
        public static readonly Property<string> TreeIndexProperty = P<Menu>.Register(e => e.TreeIndex);
        public string TreeIndex
        {
            get { return GetProperty(TreeIndexProperty); }
            set { this.SetProperty(TreeIndexProperty, value); }
        }
        
        /// <summary>
        /// 平台
        /// </summary>
        [Label("平台")]
        public static readonly Property<Platform?> PlatformProperty = P<Menu>.Register(e => e.Platform);
        /// <summary>
        /// Platform is nullable, and the rules compare it with ==, so two menus that both have no
        /// platform count as the same platform.
        /// </summary>
        public Platform? Platform
        {
            get { return GetProperty(PlatformProperty); }
            set { this.SetProperty(PlatformProperty, value); }
        }

        /// <summary>
        /// 帮助文档目录
        /// </summary>
        [Label("帮助文档目录")]
        [MaxLength(200)]
        public static readonly Property<string> HelpDirectoryProperty = P<Menu>.Register(e => e.HelpDirectory);
        public string HelpDirectory
        {
            get { return GetProperty(HelpDirectoryProperty); }
            set { this.SetProperty(HelpDirectoryProperty, value); }
        }
    }

    internal class MenuConfig : EntityConfig<Menu>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            //名称不允许为空
            rules.Add(Menu.LabelProperty, new RequiredRule());

            //相同父节点下不允许重复
            rules.Add(new NotDuplicateRule()
            {
                Properties = { Entity.TreePIdProperty, Menu.LabelProperty, Menu.PlatformProperty },
                MessageBuilder = e =>
                {
                    // The duplicate rule this builder belongs to covers parent ID, label and
                    // platform together. The same label is therefore allowed under a different
                    // parent or on a different platform. The builder only formats the message with
                    // the label.
                    var en = e as Menu;
                    return "存在相同的菜单名称[{0}]".L10nFormat(en.Label);
                }
            }, new RuleMeta() { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });

            rules.Add((o, e) =>
            {
                // The scan covers every menu in the containing list and skips the menu itself by
                // Id. An empty module key never conflicts. Example: two siblings with module key
                // "a" and no platform break the rule; key "a" on two different platforms does not.
                var en = o as Menu;
                //相同模块不允许创建
                if (en.ParentList != null && en.ParentList.OfType<Menu>().Any(p => p.ModuleKey == en.ModuleKey && en.ModuleKey.IsNotEmpty() && p.Id != en.Id&&p.Platform==en.Platform))
                {
                    e.BrokenDescription = "存在相同的模块[{1}][{0}]".L10N().FormatArgs(en.ModuleKey, en.Label);
                }
            }, new RuleMeta() { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });

            rules.Add((o, e) =>
            {
                // Only menus in the same list are checked. Any entry whose TreePId equals this
                // menu's Id blocks the delete.
                var en = o as Menu;
                //删除的时候，该菜单下不能包含子菜单
                if (en.ParentList != null && en.ParentList.OfType<Menu>().Any(p => p.TreePId == en.Id))
                {
                    e.BrokenDescription = "菜单[{0}]下有功能模块的不允许删除".L10nFormat(en.Label);
                }
            }, new RuleMeta() { Scope = EntityStatusScopes.Delete });

            //需要验证下级菜单是否满足条件
            rules.Add((o, e) =>
                {
                    var en = o as Menu;
                    if (en.ParentList != null)
                    {
                        // The check covers every menu in the list, not only the one being
                        // validated. Each failure overwrites BrokenDescription, so the message
                        // names the last failing menu.
                        var childs = en.ParentList.OfType<Menu>();
                        foreach (var item in childs)
                        {
                            // MenuController is resolved and queried once per list item, so the
                            // number of calls grows with the list size. Its answer covers children
                            // the controller reports that are not in this list.
                            bool isHaveChirl = AppRuntime.Service.Resolve<MenuController>().IsHaveChirlMenu(item.Id);
                            // Example: a menu with an empty module key fails when no list entry
                            // has its Id as TreePId and the controller reports no child. A menu
                            // with a module key always passes this check.
                            if (item.ModuleKey.IsNullOrWhiteSpace() && !childs.Any(f => f.TreePId == item.Id) && !isHaveChirl)
                            {
                                e.BrokenDescription = "菜单[{0}]不存在下级菜单或者没指定模块".L10nFormat(item.Label);
                            }
                            
                        }
                    }

                }, new RuleMeta() { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });

            //没有子节点的并且不是功能的菜单，需要验证
            rules.Add((o, e) =>
            {
                // This rule is added without a RuleMeta, unlike the rules above, so no status
                // scope is set for it.
                var en = o as Menu;
                if (en.ParentList != null)
                {
                    var childs = en.ParentList.OfType<Menu>();
                    foreach (var item in childs)
                    {
                        // Example: menu 5 has a module key and menu 7 in the same list has TreePId
                        // 5, so the rule fails and a menu with a module key must stay a leaf. As
                        // in the previous rule, the last failing label ends up in the message.
                        if (item.ModuleKey.IsNotEmpty() && childs.Any(f => f.TreePId == item.Id))
                        {
                            e.BrokenDescription = "功能菜单{0},不允许存在下级菜单".L10nFormat(item.Label);
                        }
                    }
                }

            });

        }
        protected override void ConfigMeta()
        {
            Meta.MapTable("SYS_MENU").MapAllProperties();
            //最大长度
            Meta.Property(Menu.MoudleKeyProperty).MapColumn().HasLength(500);
            Meta.Property(Menu.UrlProperty).MapColumn().HasLength(500);
            // LabelTranslate has no column, so its value is not stored in or read from SYS_MENU.
            Meta.Property(Menu.LabelTranslateProperty).DontMapColumn();
            Meta.SupportTree();
            Meta.DisableInvOrg();
            // The tree parent ID is mapped to its own column with IgnoreFK applied.
            Meta.Property(Entity.TreePIdProperty).MapColumn().IgnoreFK();
            Meta.EnableSort();
            Meta.DisableInvOrg();
        }
    }
}
