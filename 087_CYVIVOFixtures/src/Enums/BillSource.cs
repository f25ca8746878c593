using CYVIVO.ObjectModel;
namespace CYVIVO.Fixtures.Enums
{
    /// <summary>
    /// 工治具需求来源单据
    /// </summary>
    public enum BillSource
    {
        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        生产通知单 = 5,
        /// <summary>
        /// 工单自动生成
        /// </summary>
        [Label("工单自动生成")]
        工单自动生成 = 10,
        /// <summary>
        /// MES机台生产下单
        /// </summary>
        [Label("MES机台生产下单")]
        MESMachineBuildOrder = 15,
    }
}
