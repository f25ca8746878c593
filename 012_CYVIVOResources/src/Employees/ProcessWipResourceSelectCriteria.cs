/*
 * Provides query criteria for choosing production lines. Fetching resolves WipResourceController
 * from the runtime service container, passes this criteria object to GetWipResourceList, and
 * returns that list unchanged.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using System;
namespace CYVIVO.Resources.Employees
{
    /// <summary>
    /// 工序资源选择查询实体
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("产线选择查询实体")]
    public class ProcessWipResourceSelectCriteria : EmployeeEnterpriseSelectCriteria
    {
        protected override EntityList Fetch()
        {
            //查询工序资源
            var result=((IServiceResolver)AppRuntime.Service).Resolve<WipResourceController>().GetWipResourceList(this);
            return result;
        }
    }
}
