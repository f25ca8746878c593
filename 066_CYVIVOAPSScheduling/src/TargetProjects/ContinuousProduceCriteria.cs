/*
 * Query object for the continuous-production list. It carries one process-tech filter string and
 * hands itself to TargetProjectController, which builds the result list.
 */
using CYVIVO.APS.Scheduling.TargetProjects;
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.APS.Scheduling.TargetProjects
{
    /// <summary>
    /// 连续生产参数表-查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("连续生产参数表-查询实体")]
    public class ContinuousProduceCriteria : Criteria
    {
        #region 查询条件定义
        [Label("制程类型")]
        public static readonly Property<string> ProcessTechProperty =
            P<ContinuousProduceCriteria>.Register(e => e.ProcessTech);

        /// <summary>
        /// A plain string filter, not a ProcessTech reference or id like the entity's own property.
        /// </summary>
        public string ProcessTech
        {
            get { return GetProperty(ProcessTechProperty); }
            set { SetProperty(ProcessTechProperty, value); }
        }

        #endregion

        #region 查询方法实现

        /// <summary>
        /// Passes the whole criteria object, so the controller reads the filter values from it.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<TargetProjectController>().QueryContinuousProduces(this);
        }
        #endregion
    }
}
