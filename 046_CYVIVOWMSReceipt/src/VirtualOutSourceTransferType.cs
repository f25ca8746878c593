
namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 虚仓委外调拨的单据类型
    /// </summary>
    public static class VirtualOutSourceTransferType
    {
        /// <summary>
        /// 委外
        /// </summary>
        public const CYVIVO.Core.Enums.OrderType OutSource = CYVIVO.Core.Enums.OrderType.OutSourcing;
    }
}
