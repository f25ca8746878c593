using CYVIVO.ObjectModel;
using CYVIVO.Items.Items.Enums;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    /// <summary>
    /// 上报的草卷卷向（值即对应的草类类型）
    /// </summary>
    public enum GrassVolumeWrapType
    {
        /// <summary>
        /// 弯卷
        /// </summary>
        [Label("弯卷")]
        Curved = GrassVolumeType.Roll,
        /// <summary>
        /// 左卷
        /// </summary>
        [Label("左卷")]
        Left = GrassVolumeType.LeftWound,
        /// <summary>
        /// 右卷
        /// </summary>
        [Label("右卷")]
        Right = GrassVolumeType.RightWound,
    }
}
