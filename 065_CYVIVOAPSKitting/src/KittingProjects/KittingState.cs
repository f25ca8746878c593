using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.KittingProjects
{
    /// <summary>
    /// 齐套状态
    /// </summary>
    public enum KittingState
    {
        /// <summary>
        /// 不齐套
        /// </summary>
        [Label("不齐套")]
        NotReady = 0,

        /// <summary>
        /// 信息齐套
        /// </summary>
        [Label("信息齐套")]
        InfoPrepareed = 5,

        /// <summary>
        /// 齐套
        /// </summary>
        [Label("齐套")]
        Prepareed = 10,
        Default = 11,
        NoBegin = 12,
        None = 13,
        [Label("在库")]
        在库 = 14,
        NotKitting = NotReady,
        UnKitting = NotReady,
    }
}
