using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Kitting.KittingProjects
{
    /// <summary>
    /// 齐套方案类型
    /// </summary>
    [FlagsAttribute]
    public enum KittingProjectType
    {
        /// <summary>
        /// 短周期齐套
        /// </summary>
        [Label("短周期齐套")]
        ShortKiiting = 0b_1,

        /// <summary>
        /// 长周期齐套
        /// </summary>
        [Label("长周期齐套")]
        LongKitting = 0b_1_0000,
    }
}
