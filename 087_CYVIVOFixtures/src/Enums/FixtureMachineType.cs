using CYVIVO.ObjectModel;
namespace CYVIVO.Fixtures.Enums
{
    /// <summary>
    /// 机台类型
    /// </summary>
    public enum FixtureMachineType
    {
        /// <summary>
        /// 拉丝机
        /// </summary>
        [Label("拉丝机")]
        WireDrawing = 10,
        /// <summary>
        /// 曲丝机
        /// </summary>
        [Label("曲丝机")]
        Winding = 20,
    }
}
