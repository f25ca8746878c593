/*
 * IQC inspection category with explicit values; Cycle, CyclicInspection, Recur and RecurInspDetail
 * alias RecurInsp (1) and compare equal to it.
 */
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// IQC检验类别
    /// </summary>
    [Label("IQC检验类别")]
    [Serializable]
    public enum InspectionCategory
    {
        /// <summary>
        /// 常规检验
        /// </summary>
        [Label("常规检")]
        NormalInsp = 0,
        [Label("周期检")]
        RecurInsp = 1,
        Cycle = RecurInsp, CyclicInspection = RecurInsp, Recur = RecurInsp, RecurInspDetail = RecurInsp

    }
}
