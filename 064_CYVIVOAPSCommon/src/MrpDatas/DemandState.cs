/*
 * Labelled demand states step by 10 from UnHandle 0 to Complete 40. Extra states fill 41 to 47,
 * and Finish aliases Complete, so it equals 40.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.MrpDatas
{
    /// <summary>
    /// 需求状态
    /// </summary>
    public enum DemandState
    {
        [Label("未处理")]
        UnHandle = 0,

        [Label("已处理")]
        Handle = 10,

        [Label("已上传")]
        UpLoad = 20,

        [Label("计划中")]
        Planning = 30,

        [Label("完成")]
        Complete = 40,
        Analyed = 41,
        Default = 42,
        Normal = 43,
        PartialPlanning = 44,
        ProductOrdered = 45,
        Warehoused = 46,
        [Label("物料分配完成")]
        物料分配完成 = 47,
        Finish = Complete,
    }
}
