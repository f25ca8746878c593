using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 送货单状态
    /// </summary>
    public enum GoodsPrepareState
    {
        /// <summary>
        /// 保存
        /// </summary>
        [Label("保存")]
        Save = 10,

        /// <summary>
        /// 审核
        /// </summary>
        [Label("审核")]
        Audit = 20,
        /// <summary>
        /// 预约中
        /// </summary>
        [Label("预约中")]
        Preparing = 30,
        /// <summary>
        /// 已预约
        /// </summary>
        [Label("已预约")]
        Prepared = 40,

        /// <summary>
        /// 已发货
        /// </summary>
        [Label("已发货")]
        Delivery = 50,

        /// <summary>
        /// 已送达
        /// </summary>
        [Label("已送达")]
        Delivered = 60,

        [Label("理货完成")]
        理货完成 = 70,

        [Label("备货完成")]
        ReadyGoods = 80,
        成功 = Delivered,
    }
}
