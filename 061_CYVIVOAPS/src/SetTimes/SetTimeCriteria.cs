/*
 * Holds the search fields for SetTime lists and runs the search. Fetch resolves SetTimeController
 * from AppRuntime.Service and passes this criteria to GetDatas, which reads every field below.
 * String fields filter only when non-empty, and the two enum fields only when they hold a value. A
 * fresh criteria therefore returns all rows, shaped only by its ordering and paging info.
 */
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using System;
using System.Linq.Expressions;
using CYVIVO.APS.SetTimes.Enums;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.SetTimes
{
    /// <summary>设置时间规则表查询条件</summary>
    [Serializable]
    [QueryEntity]
    [Label("设置时间规则表查询实体")]
    public class SetTimeCriteria : Criteria 
    {
        #region Property

        /// <summary>工厂编码</summary>
        [Label("工厂编码")]
        public static readonly Property<string> FactoryCodeProperty = P<SetTimeCriteria>.Register(e => e.FactoryCode);
        /// <summary>
        /// Matched as a substring of Enterprise.Code through a left join on FactoryId. Setting this
        /// or FactoryName adds the join.
        /// </summary>
        public string FactoryCode
        {
            get { return GetProperty(FactoryCodeProperty); }
            set { SetProperty(FactoryCodeProperty, value); }
        }

        /// <summary>工厂名称</summary>
        [Label("工厂名称")]
        public static readonly Property<string> FactoryNameProperty = P<SetTimeCriteria>.Register(e => e.FactoryName);
        public string FactoryName
        {
            get { return GetProperty(FactoryNameProperty); }
            set { SetProperty(FactoryNameProperty, value); }
        }

        /// <summary>资源类型</summary>
        [Label("资源类型")]
        public static readonly Property<string> ResourceTypeProperty = P<SetTimeCriteria>.Register(e => e.ResourceType);
        /// <summary>
        /// Compared with SetTime.ResourceType by exact equality, so partial text finds no row.
        /// </summary>
        public string ResourceType
        {
            get { return GetProperty(ResourceTypeProperty); }
            set { SetProperty(ResourceTypeProperty, value); }
        }

        /// <summary>资源编码</summary>
        [Label("资源编码")]
        public static readonly Property<string> WipResourceCodeProperty = P<SetTimeCriteria>.Register(e => e.WipResourceCode);
        /// <summary>
        /// Substring match on WipResource.Code after a left join on WipResourceId, which is added
        /// when this or WipResourceName is set.
        /// </summary>
        public string WipResourceCode
        {
            get { return GetProperty(WipResourceCodeProperty); }
            set { SetProperty(WipResourceCodeProperty, value); }
        }

        /// <summary>资源名称</summary>
        [Label("资源名称")]
        public static readonly Property<string> WipResourceNameProperty = P<SetTimeCriteria>.Register(e => e.WipResourceName);
        public string WipResourceName
        {
            get { return GetProperty(WipResourceNameProperty); }
            set { SetProperty(WipResourceNameProperty, value); }
        }

        /// <summary>设置类别</summary> 
        [Label("设置类别")]
        public static readonly Property<SetTimeType?> SetTypeProperty = P<SetTimeCriteria>.Register(e => e.SetType);
        /// <summary>
        /// Nullable so that leaving it unset skips the SetTimeType filter, even though the entity
        /// property itself is not nullable.
        /// </summary>
        public SetTimeType? SetType
        {
            get { return GetProperty(SetTypeProperty); }
            set { SetProperty(SetTypeProperty, value); }
        }

        /// <summary>适应环境</summary> 
        [Label("适应环境")]
        public static readonly Property<SetTimeEnvironment?> SetTimeEnvironmentProperty = P<SetTimeCriteria>.Register(e => e.SetTimeEnvironment);
        /// <summary>
        /// Follows the same nullable pattern for SetTime.SetEnvironment, although its name differs
        /// from the entity property it filters.
        /// </summary>
        public SetTimeEnvironment? SetTimeEnvironment
        {
            get { return GetProperty(SetTimeEnvironmentProperty); }
            set { SetProperty(SetTimeEnvironmentProperty, value); }
        }
        
        #endregion

        #region Override
        /// <summary>
        /// 调用Controller的Get方法初始化查询条件
        /// </summary>
        protected override EntityList Fetch()
        {
            // All query logic stays in the controller, so a new field here takes effect only if
            // GetDatas also reads it.
            return AppRuntime.Service.Resolve<SetTimeController>().GetDatas(this);
        }
        #endregion
    }
}
