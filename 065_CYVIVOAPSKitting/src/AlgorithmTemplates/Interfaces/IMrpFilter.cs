/*
 * Generic contract that narrows a list of T using a list of MrpWhere conditions and returns the
 * items that are kept.
 */
using CYVIVO.APS.Kitting.MrpAssignProjects;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces
{
    /// <summary>
    /// 筛选接口-T1：需求详情 T2：供应详情
    /// </summary>
    public interface IMrpFilter<T>
    {
        List<T> GetFilteredData(List<T> sourceList, List<MrpWhere> whereList);
    }
}
