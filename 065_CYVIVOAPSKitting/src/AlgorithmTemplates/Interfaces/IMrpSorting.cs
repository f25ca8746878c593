/*
 * Generic contract that orders a list of T by a list of MrpSort keys and returns the ordered list.
 */
using CYVIVO.APS.Kitting.MrpAssignProjects;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces
{
    /// <summary>
    /// 排序接口-T1：需求详情 T2：供应详情
    /// </summary>
    public interface IMrpSorting<T>
    {
        List<T> GetSortedData(List<T> sourceData, List<MrpSort> sortList);
    }
}
