/*
 * Defines the plan-management import-mode module configuration, whose default value selects
 * ImportFull. The value class stores the mode through a registered managed property and displays
 * it as the mode's localized label.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using CYVIVO.APS.Simulations.PlanManageViewModels.Enums;
using CYVIVO.Common.Configs;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain;

namespace CYVIVO.APS.Simulations.PlanManageViewModels.Configs
{
    /// <summary>
    /// 【计划管理】的导入模式配置类
    /// </summary>
    [DisplayName("计划管理导入模式")]
    [Description("用于配置【计划管理】模块的导入模式")]
    public class ImportModeConfig : ModuleConfig<ImportModeConfigValue>
    {
        #region 属性
        /// <summary>
        /// Created once per config instance; DefaultValue returns this same object on every call.
        /// </summary>
        private readonly ImportModeConfigValue defaultValue = new ImportModeConfigValue
        {
            ImportMode = ImportMode.ImportFull
        };

        /// <summary>
        /// 默认的导入模式
        /// </summary>
        public override ImportModeConfigValue DefaultValue => this.defaultValue;
        #endregion
    }

    [Serializable]
    [RootEntity]
    [Label("计划管理导入模式")]
    public class ImportModeConfigValue : ConfigValue
    {

        /// <summary>
        /// The registered property that the ImportMode getter and setter read and write.
        /// </summary>
        [Label("导入模式")]
        public static readonly Property<ImportMode> ImportModeProperty = P<ImportModeConfigValue>.Register(e => e.ImportMode);

        /// <summary>
        /// 模式
        /// </summary>
        public ImportMode ImportMode
        {
            get => this.GetProperty(ImportModeProperty);
            set => this.SetProperty(ImportModeProperty, value);
        }

        /// <summary>
        /// 显示信息
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            // Turns the enum value into its label and then localizes that text.
            return $"{this.ImportMode.ToLabel()}".L10N();
        }
    }

}
