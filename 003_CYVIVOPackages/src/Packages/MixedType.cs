/*
 * Names the two ways review packing restricts mixing: Forbid (0) and ByOneLevel (1).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages.Packages
{
    /// <summary>
    /// 复核装箱混放方式
    /// </summary>
    public enum MixedType
    {
        [Label("不允许混放")]
        Forbid = 0,
        [Label("按品类层级不允许混放")]
        ByOneLevel = 1,
    }
}
