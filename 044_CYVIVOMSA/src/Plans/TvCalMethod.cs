/*
 * Ways to derive TV. Both bias studies accept StandardLimit and ProcessVariation, and only the
 * grouped study also accepts ControlLimit.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// 计算TV的方法
    /// </summary>
    public enum TvCalMethod
    {
        [Label("通过规格限计算")]
        StandardLimit = 0,
        [Label("通过控制限计算")]
        ControlLimit = 1,
        [Label("通过零件间变差计算")]
        PartVariation = 2,
        [Label("通过已知过程变差计算")]
        ProcessVariation = 3,
        [Label("通过样本标准差估算")]
        StandardDeviation = 4
    }
}
