using CYVIVO.ObjectModel;

namespace CYVIVO.EventMessages.MES.Andons
{
    /// <summary>
    /// 维修更新类型
    /// </summary>
    public enum RepairUpdateType
    {
        /// <summary>
        /// 接单
        /// </summary>
        [Label("接单")]
        TakeOrder = 1,
        /// <summary>
        /// 维修完
        /// </summary>
        [Label("维修完")]
        Finish = 2,
        /// <summary>
        /// 交机确认OK
        /// </summary>
        [Label("交机确认-OK")]
        HandoverConfirmOK = 3,
        /// <summary>
        /// 交机确认NG
        /// </summary>
        [Label("交机确认-NG")]
        HandoverConfirmNG = 4,
    }
}
