using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas.DocumentQueryData
{
    /// <summary>
    /// 单据类型枚举
    /// </summary>
    public enum DocumentType
    {
        /// <summary>
        /// 采购订单
        /// </summary>
        [Label("采购订单")]Purchase=1,
        /// <summary>
        /// 销售订单
        /// </summary>
        [Label("销售订单")]SaleOrder=2,
        /// <summary>
        /// 入库申请单
        /// </summary>
        [Label("入库申请单")]ASN=3,
        /// <summary>
        /// 发运订单
        /// </summary>
        [Label("发运订单")]ShippingOrder=4,
        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]ProductionOrder=5,
        /// <summary>
        /// 库存调拨
        /// </summary>
        [Label("库存调拨")]InventoryAllocate=6
    }
}
