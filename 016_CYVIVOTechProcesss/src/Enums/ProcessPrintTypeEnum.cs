using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Processs.Enums
{
    /// <summary>
    /// 工序打印模板类型
    /// </summary>
    public enum ProcessPrintTypeEnum
    {
        /// <summary>
        /// 生产入库
        /// </summary>
        [Label("生产入库")]
        ProductIn,

        /// <summary>
        /// 小标签
        /// </summary>
        [Label("小标签")]
        SmallLabel,

        /// <summary>
        /// 退料标签
        /// </summary>
        [Label("退料标签")]
        ReturnLabel,

        /// <summary>
        /// 副产品入库
        /// </summary>
        [Label("副产品入库")]
        ByProductIn,

        /// <summary>
        /// 成本中心入库
        /// </summary>
        [Label("成本中心入库")]
        CostCenterIn,

        /// <summary>
        /// 流转卡
        /// </summary>
        [Label("流转卡")]
        CircCard,

        /// <summary>
        /// 称重标签
        /// </summary>
        [Label("称重标签")]
        WeighLabel
    }
}
