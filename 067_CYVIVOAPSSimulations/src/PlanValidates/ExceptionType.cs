using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Simulations.PlanValidates
{
    /// <summary>
    /// 排程验证异常类型
    /// </summary>
    [Flags]
    public enum ExceptionType
    {
        /// <summary>
        /// 订单数量异常
        /// </summary>
        [Label("订单数量异常")]
        OrderQuantity = 1,

        /// <summary>
        /// 工艺定额异常
        /// </summary>
        [Label("工艺定额异常")]
        Sam = 2,

        /// <summary>
        /// 违反齐料日期约束
        /// </summary>
        [Label("违反齐料日期约束")]
        RawMaterialDate = 4,

        /// <summary>
        /// 违反违反工厂交期约束
        /// </summary>
        [Label("违反违反工厂交期约束")]
        PromiseDelivery = 8,

        /// <summary>
        /// 副资源异常
        /// </summary>
        [Label("副资源异常")]
        SubResource = 16,

        /// <summary>
        /// 违反生产关系约束
        /// </summary>
        [Label("违反生产关系约束")]
        ProductRelation = 32
    }
}
