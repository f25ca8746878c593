using CYVIVO.ObjectModel;
namespace CYVIVO.Fixtures.FixtureDemands
{
    /// <summary>
    /// 工治具需求状态
    /// </summary>
    public enum DemandState
    {
        /// <summary>
        /// 新增
        /// </summary>
        [Label("新增")]
        New = 5,
        /// <summary>
        /// 新增（同 New）
        /// </summary>
        新增 = New,
        /// <summary>
        /// 待下发
        /// </summary>
        [Label("待下发")]
        ToBeSend = 10,
    }

    /// <summary>
    /// 工治具领用状态
    /// </summary>
    public enum ReceiveState
    {
        /// <summary>
        /// 新增
        /// </summary>
        [Label("新增")]
        新增 = 5,
        /// <summary>
        /// 待处理
        /// </summary>
        [Label("待处理")]
        ToBeHandle = 10,
        /// <summary>
        /// 不可领用
        /// </summary>
        [Label("不可领用")]
        CanNotReceive = 15,
    }
}
