/*
 * Relations between process tech orders. ES 0 and SS 1 are labelled; FS, FinishToStart and Serial
 * alias ES, while StartToStart and Parallel alias SS. Value 4 is not assigned.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 制程工艺单关系
    /// </summary>
    public enum ProductRelation
    {
        [Label("ES")]
        ES = 0,

        [Label("SS")]
        SS = 1,

        FS = ES,
        Child = 2,
        EndEndRel = 3,
        FinishToFinish = EndEndRel,
        Pass = 5,
        PostProcess = 6,
        SameProdTec = 7,
        SameTech = 8,
        Start = 9,
        EndStartRel = ES,
        FinishToStart = ES,
        Parallel = SS,
        Serial = ES,
        StartToStart = SS,
        可以快筹 = SS,
        筹不足不转 = ES,
    }
}
