/*
 * Module config naming the employee shown as inspector on bills passed automatically for
 * inspection-free or recurring-inspection items, as its Description states. The config class only
 * supplies a default value object. The value type stores the inspector as a ref id plus an
 * Employee reference, and it displays as the employee code.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Resources.Employees;
using System.ComponentModel;

namespace CYVIVO.IQC.Configs
{
    /// <summary>
    /// 系统自动判定合格检验员
    /// </summary>
    [DisplayName("系统自动判定合格检验员")]
    [Description("针对免检、周期检自动合格的单据检验员默认显示值")]
    public class AutomaticPassInspectorConfig : ModuleConfig<AutomaticPassInspectorConfigValue>
    {

        /// <summary>
        /// The default is a value object built with no properties assigned.
        /// </summary>
        public override AutomaticPassInspectorConfigValue DefaultValue { get; } = new AutomaticPassInspectorConfigValue();
    }

    [Serializable]
    [RootEntity]
    [Label("系统自动合格检验员配置")]
    public class AutomaticPassInspectorConfigValue : ConfigValue
    {
        #region 检验员Id

        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<AutomaticPassInspectorConfigValue>.RegisterRefId(e => e.InspectorId, ReferenceType.Normal);

        public double InspectorId
        {
            get { return (double)GetRefId(InspectorIdProperty); }
            set { this.SetRefId(InspectorIdProperty, value); }
        }

        #endregion 检验员Id

        #region 检验员实体

        /// <summary>
        /// Bound to InspectorIdProperty, so the id and the Employee entity are two views of one
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<AutomaticPassInspectorConfigValue>.RegisterRef(e => e.Inspector, InspectorIdProperty);

        public Employee Inspector
        {
            get { return this.GetRefEntity(InspectorProperty); }
            set { this.SetRefEntity(InspectorProperty, value); }
        }

        #endregion 检验员实体

        public override string Display()
        {
            // Null-conditional access returns null when no employee is resolved instead of
            // throwing.
            return Inspector?.Code;
        }
    }
}
