using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionVolumes.Enums
{
    /// <summary>
    /// 生产卷号状态
    /// </summary>
    public enum ProductionVolumeState
    {
        /// <summary>
        /// 无
        /// </summary>
        [Label("无")]
        None = 0,

        /// <summary>
        /// 已创建
        /// </summary>
        [Label("已创建")]
        Created = 1,
    }
}
