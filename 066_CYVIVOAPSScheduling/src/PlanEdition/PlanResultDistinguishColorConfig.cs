/*
 * Defines a module setting that holds three colour strings, one each for new, changed and deleted
 * items when plan results are compared, plus the default used when nothing else is supplied. The
 * config class exposes DefaultValue. The value class carries the three colours as registered
 * properties, read and written through GetProperty and SetProperty.
 */
using System;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;

namespace CYVIVO.APS.Scheduling.PlanEdition
{
    /// <summary>
    /// 计划对比区分变更项的颜色
    /// </summary>
    [DisplayName("区分变更项目颜色")]
    [Description("区分变更项目颜色，包括计划新增，修改，删除的区别颜色")]
    public class PlanResultDistinguishColorConfig : ModuleConfig<PlanResultDistinguishColorConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override PlanResultDistinguishColorConfigValue DefaultValue
        {
            get
            {
                // Returns the single instance created by the initializer below, not a fresh copy,
                // so any change a caller makes to it alters the default that later reads on this
                // config object see.
                return this.defaultValue;
            }
        }

        /// <summary>
        /// The colours use the "#RRGGBB" hex form, and each of the three fields gets its own value
        /// so that new, updated and deleted rows can be told apart.
        /// </summary>
        private PlanResultDistinguishColorConfigValue defaultValue { get; set; } = new PlanResultDistinguishColorConfigValue
        {
            NewColor = "#008000",
            UpdateColor = "#800080",
            DeleteColor = "#FF0000"
        };
    }

    /// <summary>
    /// 计划预览中区分变更项的颜色的配置值实体
    /// </summary>
    [Serializable, RootEntity]
    [Label("区分变更项目颜色")]
    public class PlanResultDistinguishColorConfigValue : ConfigValue
    {
        /// <summary>
        /// 新增颜色
        /// </summary>
        [Label("变更项目新增颜色")]
        public static readonly Property<string> NewColorProperty = P<PlanResultDistinguishColorConfigValue>.Register(e => e.NewColor);
        /// <summary>
        /// 新增颜色
        /// </summary>
        public string NewColor
        {
            get { return GetProperty(NewColorProperty); }
            set { SetProperty(NewColorProperty, value); }
        }

        /// <summary>
        /// 更新颜色
        /// </summary>
        [Label("变更项目修改颜色")]
        public static readonly Property<string> UpdateColorProperty = P<PlanResultDistinguishColorConfigValue>.Register(e => e.UpdateColor);
        /// <summary>
        /// 更新颜色
        /// </summary>
        public string UpdateColor
        {
            get { return GetProperty(UpdateColorProperty); }
            set { SetProperty(UpdateColorProperty, value); }
        }

        /// <summary>
        /// 删除颜色
        /// </summary>
        [Label("变更项目删除颜色")]
        public static readonly Property<string> DeleteColorProperty = P<PlanResultDistinguishColorConfigValue>.Register(e => e.DeleteColor);
        /// <summary>
        /// 删除颜色
        /// </summary>
        public string DeleteColor
        {
            get { return GetProperty(DeleteColorProperty); }
            set { SetProperty(DeleteColorProperty, value); }
        }
    }
}
