/*
 * Declares the release audit task module config. FlowTaskConfig exposes a FlowTaskConfigValue
 * whose default is a fresh, empty instance. The value holds two optional employee references, the
 * quality auditor and the release auditor. Each reference is stored as a nullable id, with a
 * navigation property registered on that same id.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.DataTrace.Configs
{
    /// <summary>
    /// 放行审核任务配置：批量放行时记入的品质审核人、放行审核人
    /// </summary>
    [DisplayName("放行审核任务配置")]
    [Description("放行审核任务配置")]
    public class FlowTaskConfig : ModuleConfig<FlowTaskConfigValue>
    {
        /// <summary>
        /// 默认配置值
        /// </summary>
        public override FlowTaskConfigValue DefaultValue { get; } = new FlowTaskConfigValue();
    }

    /// <summary>
    /// 放行审核任务配置值
    /// </summary>
    [RootEntity]
    [Label("放行审核任务配置")]
    [Serializable]
    public class FlowTaskConfigValue : ConfigValue
    {
        /// <summary>
        /// 品质审核人Id
        /// </summary>
        [Label("品质审核人")]
        public static readonly IRefIdProperty QualityByIdProperty = P<FlowTaskConfigValue>.RegisterRefId(e => e.QualityById, ReferenceType.Normal);
        /// <summary>
        /// Nullable id, so null means no quality auditor is configured; the cast keeps that null
        /// rather than turning it into 0.
        /// </summary>
        public double? QualityById
        {
            get { return (double?)GetRefNullableId(QualityByIdProperty); }
            set { SetRefNullableId(QualityByIdProperty, value); }
        }

        /// <summary>
        /// 品质审核人
        /// </summary>
        public static readonly RefEntityProperty<Employee> QualityByProperty = P<FlowTaskConfigValue>.RegisterRef(e => e.QualityBy, QualityByIdProperty);
        /// <summary>
        /// Registered on QualityByIdProperty, so assigning the employee or the id updates one
        /// shared reference.
        /// </summary>
        public Employee QualityBy
        {
            get { return GetRefEntity(QualityByProperty); }
            set { SetRefEntity(QualityByProperty, value); }
        }

        /// <summary>
        /// 放行审核人Id
        /// </summary>
        [Label("放行审核人")]
        public static readonly IRefIdProperty PolicyByIdProperty = P<FlowTaskConfigValue>.RegisterRefId(e => e.PolicyById, ReferenceType.Normal);
        /// <summary>
        /// Follows the same nullable rule as QualityById, here for the release auditor.
        /// </summary>
        public double? PolicyById
        {
            get { return (double?)GetRefNullableId(PolicyByIdProperty); }
            set { SetRefNullableId(PolicyByIdProperty, value); }
        }

        /// <summary>
        /// 放行审核人
        /// </summary>
        public static readonly RefEntityProperty<Employee> PolicyByProperty = P<FlowTaskConfigValue>.RegisterRef(e => e.PolicyBy, PolicyByIdProperty);
        /// <summary>
        /// Registered on PolicyByIdProperty, so the employee and PolicyById always describe the
        /// same reference.
        /// </summary>
        public Employee PolicyBy
        {
            get { return GetRefEntity(PolicyByProperty); }
            set { SetRefEntity(PolicyByProperty, value); }
        }
    }
}
