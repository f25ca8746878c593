using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Enums
{
    /// <summary>
    /// 出库检验单检验类型
    /// </summary>
    public enum OutboundBillInspectionType
    {
        /// <summary>
        /// 出货检验
        /// </summary>
        [Label("出货检验")]
        Shipping = 0,
        /// <summary>
        /// 滞库检验
        /// </summary>
        [Label("滞库检验")]
        Detention = 1,
        /// <summary>
        /// 客退检验
        /// </summary>
        [Label("客退检验")]
        Customer = 2,
        // 调用方使用的值
        InvInsp = 3,
        OutInsp = 4,
        SaleReturnAsn = 5,
    }
}
