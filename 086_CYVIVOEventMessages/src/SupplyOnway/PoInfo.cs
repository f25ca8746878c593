using System;

namespace CYVIVO.EventMessages.SupplyOnway
{
    /// <summary>
    /// 采购订单在途信息（一条采购订单明细）
    /// </summary>
    [Serializable]
    public class PoInfo
    {
        /// <summary>采购订单号</summary>
        public string PoNo { get; set; }

        /// <summary>采购订单明细行号</summary>
        public string PoDtlLineNo { get; set; }

        /// <summary>收货仓库</summary>
        public double? WarehouseId { get; set; }

        /// <summary>采购订单来源键</summary>
        public string PoSourceKey { get; set; }

        /// <summary>供应商</summary>
        public double? SupplierId { get; set; }

        /// <summary>物料</summary>
        public double ItemId { get; set; }

        /// <summary>物料扩展属性</summary>
        public string ItemExtProp { get; set; }

        /// <summary>物料扩展属性名称</summary>
        public string ItemExtPropName { get; set; }

        /// <summary>交货日期</summary>
        public DateTime? DeliveryDate { get; set; }

        /// <summary>未交数量</summary>
        public decimal Qty { get; set; }

        /// <summary>采购订单明细来源键</summary>
        public string PoDtlSourceKey { get; set; }
    }
}
