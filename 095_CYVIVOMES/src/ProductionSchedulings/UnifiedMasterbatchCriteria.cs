/*
 * Query entity for UnifiedMasterbatch searches; Fetch resolves SchedulingController from the
 * service container on each call and passes this whole criteria object to GetUnifiedMasterbatchs.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 色母/母粒排产查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("色母/母粒排产查询")]
    public class UnifiedMasterbatchCriteria : SchedulingCriteria
    {
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<SchedulingController>().GetUnifiedMasterbatchs(this);
        }
    }
}
