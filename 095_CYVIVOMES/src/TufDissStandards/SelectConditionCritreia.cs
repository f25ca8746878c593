/*
 * Query criteria for the selection-condition view: it holds an optional process filter and, when
 * fetched, asks TufDissStandardController to build the matching SelectConditionViewModel list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
namespace CYVIVO.MES.TufDissStandards
{
    /// <summary>
    /// 选择条件查询视图
    /// </summary>
    [QueryEntity]
    [Label("查询视图")]
    [Serializable]
    public class SelectConditionCritreia : Criteria
    {
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public readonly static Property<SchedulingProcess?> ProcessProperty = P<SelectConditionCritreia>.Register(e => e.Process);
        /// <summary>
        /// 工序
        /// </summary>
        public SchedulingProcess? Process
        {
            get { return GetProperty(ProcessProperty); }
            set { SetProperty(ProcessProperty, value); }
        }

        /// <summary>
        /// Passes the criteria object itself, so the controller reads Process from it; a null
        /// Process means no process was chosen.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<TufDissStandardController>().GetSelectConditionViewModels(this);
        }

    }
}
