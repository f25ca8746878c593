using System;

namespace CYVIVO.EventMessages.OQC.Data
{
    /// <summary>
    /// 创建出货检验单的参数
    /// </summary>
    [Serializable]
    public class CreateOobParam
    {
        /// <summary>
        /// 发货单号
        /// </summary>
        public string ShippingNo { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 客户Id
        /// </summary>
        public double? CustomerId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal? Qty { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double? WarehouseId { get; set; }

        /// <summary>
        /// 发货OQC检验记录Id
        /// </summary>
        public double? ShippingOqcId { get; set; }
    }
}
