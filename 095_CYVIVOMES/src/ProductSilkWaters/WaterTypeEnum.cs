using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductSilkWaters
{
    /// <summary>
    /// 草丝库存类型
    /// </summary>
    [Flags]
    public enum WaterTypeEnum
    {
        /// <summary>
        /// 半成品
        /// </summary>
        [Label("半成品")]
        Semi = 0,

        /// <summary>
        /// 成品
        /// </summary>
        [Label("成品")]
        Product = 1,

        /// <summary>
        /// 废丝
        /// </summary>
        [Label("废丝")]
        Fail = 2,
    }
}
