/*
 * Declares the dispatch module setting and its value entity. DispatchConfig supplies the default
 * through DefaultValue. DispatchConfigValue stores two boolean switches as managed properties, one
 * for employee skills and one for personnel qualifications.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Configs
{
    /// <summary>
    /// 派工配置：派工时是否校验员工技能、人员资质
    /// </summary>
    [DisplayName("派工配置")]
    [Description("派工时是否校验员工技能以及人员资质（工序指派、资源）")]
    public class DispatchConfig : ModuleConfig<DispatchConfigValue>
    {
        /// <summary>
        /// 默认不校验；每次返回新的实例
        /// </summary>
        public override DispatchConfigValue DefaultValue
        {
            // A fresh DispatchConfigValue leaves both bool properties at false, so with no saved
            // setting neither check is switched on.
            get { return new DispatchConfigValue(); }
        }
    }

    /// <summary>
    /// The value is a serializable root entity deriving from ConfigValue, so its switches are
    /// stored as registered managed properties.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("派工配置值")]
    public class DispatchConfigValue : ConfigValue
    {
        /// <summary>
        /// Managed bool property read and written through GetProperty and SetProperty, defaulting
        /// to false.
        /// </summary>
        [Label("校验员工技能")]
        public static readonly Property<bool> IsCheckEmployeeSkillProperty = P<DispatchConfigValue>.Register(e => e.IsCheckEmployeeSkill);
        public bool IsCheckEmployeeSkill
        {
            get { return GetProperty(IsCheckEmployeeSkillProperty); }
            set { SetProperty(IsCheckEmployeeSkillProperty, value); }
        }

        [Label("校验人员资质")]
        public static readonly Property<bool> IsCheckPersonnelPermissionProperty = P<DispatchConfigValue>.Register(e => e.IsCheckPersonnelPermission);
        public bool IsCheckPersonnelPermission
        {
            get { return GetProperty(IsCheckPersonnelPermissionProperty); }
            set { SetProperty(IsCheckPersonnelPermissionProperty, value); }
        }
    }
}
