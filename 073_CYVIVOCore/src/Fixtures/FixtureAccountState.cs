using CYVIVO.ObjectModel;

namespace CYVIVO.Fixtures
{
    /// <summary>
    /// 工装治具台账状态
    /// </summary>
    public enum FixtureAccountState
    {
        /// <summary>
        /// 未入库
        /// </summary>
        [Label("未入库")]
        NotInstock = 0,
        /// <summary>
        /// 使用中
        /// </summary>
        [Label("使用中")]
        Using = 1,
    }
}
