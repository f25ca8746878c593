using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Barcodes
{
    /// <summary>
    /// 条码类型（采集、打印时按条码类型区分工位与采集步骤）
    /// </summary>
    [Label("条码类型")]
    public enum BarcodeType
    {
        /// <summary>
        /// 产品序列号
        /// </summary>
        [Label("产品SN")]
        Sn = 0,

        /// <summary>
        /// 产品条码
        /// </summary>
        [Label("产品条码")]
        Product = 1,

        /// <summary>
        /// PCBA条码
        /// </summary>
        [Label("PCBA")]
        PCBA = 2,

        /// <summary>
        /// 部件条码
        /// </summary>
        [Label("部件条码")]
        SubAssemblyProduct = 3,

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        Wo = 4,

        /// <summary>
        /// 关键件
        /// </summary>
        [Label("关键件")]
        KeyOne = 5,

        /// <summary>
        /// 同 Sn
        /// </summary>
        ProductSN = Sn,

        /// <summary>
        /// 同 Sn（030 的防伪信息采集的写法）
        /// </summary>
        Type35 = Sn,
    }
}
