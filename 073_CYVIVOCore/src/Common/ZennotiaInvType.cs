using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Common
{
    /// <summary>
    /// Values 0 to 2 are fixed explicitly, so reordering the members does not change them.
    /// </summary>
    public enum ZennotiaInvType
    {
        /// <summary>
        /// 申购
        /// </summary>
        [Label("申购")]
        Subscribe = 0,

        /// <summary>
        /// 备库
        /// </summary>
        [Label("备库")]
        StandbyDatabase = 1,

        /// <summary>
        /// 正常
        /// </summary>
        [Label("正常")]
        Normal = 2,

        /// <summary>
        /// 简写：N 同申购，M 同备库，G 同正常
        /// </summary>
        N = Subscribe, M = StandbyDatabase, G = Normal,

    }
}
