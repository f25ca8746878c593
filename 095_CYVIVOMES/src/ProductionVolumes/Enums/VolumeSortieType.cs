using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionVolumes.Enums
{
    /// <summary>
    /// 卷号出卷类型
    /// </summary>
    public enum VolumeSortieType
    {
        /// <summary>
        /// 卷
        /// </summary>
        [Label("卷")]
        Roll = 0,

        /// <summary>
        /// 块
        /// </summary>
        [Label("块")]
        Tile = 1,
    }
}
