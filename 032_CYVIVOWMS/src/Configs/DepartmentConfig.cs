/*
 * Supplies the default for the department-type module setting: a value with no enterprise type
 * chosen.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Enterprises;
using System.ComponentModel;

namespace CYVIVO.WMS.Configs
{
    /// <summary>
    /// 生产部门类型公共配置设置
    /// </summary>
    [DisplayName("生产部门类型配置")]
    [Description("用于配置生产部门显示的类型")]
    public class DepartmentConfig : ModuleConfig<DepartmentConfigValue>
    {
        private readonly DepartmentConfigValue defaultValue = new DepartmentConfigValue()
        {
            EnterpriseType = null
        };

        /// <summary>
        /// Every read returns the same instance, so a change one caller makes to it shows up for
        /// all later readers.
        /// </summary>
        public override DepartmentConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
}
