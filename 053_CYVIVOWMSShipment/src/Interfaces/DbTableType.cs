namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 样本破坏数回写时的单据状态（按出货单状态取值）
    /// </summary>
    public static class DbTableType
    {
        /// <summary>
        /// 发货单拣货（出货单状态：拣货中）
        /// </summary>
        public const int 发货单拣货 = (int)ShippingOrderState.Picking;
    }
}
