/*
 * Declares a configuration attached to the Item entity that holds three flags, one for each of the
 * ABC categories A, B and C, telling whether items of that category may be issued beyond the
 * required amount. The config class hands out a default value object. The value class stores each
 * flag as a registered managed property. ItemElectronicsController.IsAllowOut reads this
 * configuration through ConfigService and picks the flag that matches the item's category.
 */
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Elec.Core.Electronics.Configs
{
    /// <summary>
    /// ABC类配置是否允许超发
    /// </summary>
    [DisplayName("ABC分类配置是否允许超发")]
    [Description("ABC分类配置是否允许超发")]
    [ConfigForEntity(typeof(CYVIVO.Items.Item))]
    public class AbcCategoryConfig : ModuleConfig<AbcCategoryConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override AbcCategoryConfigValue DefaultValue
        {
            get
            {
                // Returns the same instance on every call for one config object. It is created
                // with the config and keeps the properties' registered defaults.
                return this.defaultValue;
            }
        }

        /// <summary>
        /// 默认值定义
        /// </summary>
        private AbcCategoryConfigValue defaultValue = new AbcCategoryConfigValue();
    }

    /// <summary>
    /// 配置文件值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("ABC类配置是否允许超发")]
    public class AbcCategoryConfigValue : ConfigValue
    {
        /// <summary>
        /// A类
        /// </summary>
        [Label("A类是否允许超发")]
        public static readonly Property<bool> IsAllowOutAProperty = P<AbcCategoryConfigValue>.Register(e => e.IsAllowOutA);

        /// <summary>
        /// A类
        /// </summary>
        public bool IsAllowOutA
        {
            get
            {
                // Reads through the registered IsAllowOutAProperty rather than a backing field, so
                // the managed property system holds the value.
                return this.GetProperty(IsAllowOutAProperty);
            }

            set
            {
                // Writes go through SetProperty so the value is tracked by the managed property
                // registered above.
                this.SetProperty(IsAllowOutAProperty, value);
            }
        }

        /// <summary>
        /// B类
        /// </summary>
        [Label("B类是否允许超发")]
        public static readonly Property<bool> IsAllowOutBProperty = P<AbcCategoryConfigValue>.Register(e => e.IsAllowOutB);

        /// <summary>
        /// B类
        /// </summary>
        public bool IsAllowOutB
        {
            get
            {
                // Same storage pattern as IsAllowOutA, keyed by IsAllowOutBProperty.
                return this.GetProperty(IsAllowOutBProperty);
            }

            set
            {
                this.SetProperty(IsAllowOutBProperty, value);
            }
        }

        /// <summary>
        /// C类
        /// </summary>
        [Label("C类是否允许超发")]
        public static readonly Property<bool> IsAllowOutCProperty = P<AbcCategoryConfigValue>.Register(e => e.IsAllowOutC);

        /// <summary>
        /// C类
        /// </summary>
        public bool IsAllowOutC
        {
            get
            {
                // Same storage pattern, keyed by IsAllowOutCProperty.
                return this.GetProperty(IsAllowOutCProperty);
            }

            set
            {
                this.SetProperty(IsAllowOutCProperty, value);
            }
        }

        /// <summary>
        /// 显示
        /// </summary>
        /// <returns>显示</returns>
        public override string Display()
        {
            // Joins the three flags with semicolons in A, B, C order, using bool's text form, for
            // example "True;False;True".
            return this.IsAllowOutA.ToString() + ";" + this.IsAllowOutB.ToString() + ";" + this.IsAllowOutC.ToString();
        }
    }
}
