using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionVolumes.Enums
{
    /// <summary>
    /// 分切拼接方式
    /// </summary>
    public enum SubJointType
    {
        /// <summary>
        /// 普通
        /// </summary>
        [Label("普通")]
        Common = 0,

        /// <summary>
        /// 头尾拼接
        /// </summary>
        [Label("头尾拼接")]
        HeadAndTail = 1,

        /// <summary>
        /// 宽幅拼接
        /// </summary>
        [Label("宽幅拼接")]
        Width = 2,
    }
}
