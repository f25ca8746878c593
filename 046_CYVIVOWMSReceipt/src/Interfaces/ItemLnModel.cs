using System;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 物料代码转换的标签信息
    /// </summary>
    public class ItemLnModel
    {
        /// <summary>
        /// 标签号
        /// </summary>
        public string LabelNo { get; set; }

        /// <summary>
        /// 库存Id
        /// </summary>
        public double OnhandId { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// 物料负责人
        /// </summary>
        public string ItemManager { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode { get; set; }

        /// <summary>
        /// 库位Id
        /// </summary>
        public double LocationId { get; set; }

        /// <summary>
        /// 库位
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// ERP仓库Id
        /// </summary>
        public double? ErpWarehouseId { get; set; }

        /// <summary>
        /// ERP仓库编码
        /// </summary>
        public string ErpWarehouseCode { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string ItemLot { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProductionDate { get; set; }

        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductionBatch { get; set; }

        /// <summary>
        /// 货主编码
        /// </summary>
        public string ShipperCode { get; set; }

        /// <summary>
        /// 转换记录：本标签的物料与数量由出库单出库，转换后的物料由入库单入库
        /// </summary>
        public ItemChangeHistory ToItemChangeHistory(CYVIVO.WMS.Shipment.ShippingOrder shippingOrder, Asn asn, double inItemId)
        {
            return new ItemChangeHistory
            {
                ShippingOrderId = shippingOrder.Id,
                OutItemId = this.ItemId,
                OutQty = this.Qty,
                AsnId = asn.Id,
                InItemId = inItemId,
                InQty = this.Qty,
            };
        }
    }
}
