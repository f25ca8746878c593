/*
 * Separates variable (measured) studies from attribute (counted) studies, as the labels state.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// 计量型OR计数型
    /// </summary>
    public enum MsaType
    {
        [Label("计量型")]
        Metrological=0,
        [Label("计数型")]
        Counting=1
    }
}
