using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单生成的生产通知单类型
    /// </summary>
    public enum WorkOrderNoteType
    {
        /// <summary>
        /// 草丝
        /// </summary>
        [Label("草丝")]
        Silk = 0,
        /// <summary>
        /// 草坪
        /// </summary>
        [Label("草坪")]
        Lawn = 1,
    }
}
