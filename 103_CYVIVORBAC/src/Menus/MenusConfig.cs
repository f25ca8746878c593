/*
 * Global configuration for menu display style; its value object carries a single managed property,
 * Style, of type MenusStatus.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;

using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Common.Platform;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.Menus
{
    /// <summary>
    /// 菜单栏配置
    /// </summary>
    [DisplayName("菜单样式配置")]
    [Description("设置菜单显示样式")]
    public class MenusConfig : GlobalConfig<MenusConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override MenusConfigValue DefaultValue
        {
            // Returns the same instance on every read, created once per MenusConfig object, so any
            // change made to it is seen by later reads.
            get { return _defaultValue; }
        }

        /// <summary>
        /// 默认值
        /// </summary>
        private MenusConfigValue _defaultValue = new MenusConfigValue();
    }

    /// <summary>
    /// 菜单配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    public class MenusConfigValue : ConfigValue
    {
        /// <summary>
        /// 菜单候选模式
        /// </summary>
        [Label("样式")]
        public static readonly Property<MenusStatus> StyleProperty
            = P<MenusConfigValue>.Register(e => e.Style);

        /// <summary>
        /// 菜单候选模式
        /// </summary>
        public MenusStatus Style
        {
            // Until it is set, Style holds MenusStatus's default value, and that is what
            // DefaultValue exposes.
            get { return GetProperty(StyleProperty); }
            set { SetProperty(StyleProperty, value); }
        }
    }
}
