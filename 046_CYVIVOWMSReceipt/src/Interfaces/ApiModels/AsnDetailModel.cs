using System;

namespace CYVIVO.WMS.Receipt.Interfaces.ApiModels
{
    /// <summary>
    /// ASN入库通知单明细
    /// </summary>
    [Serializable]
    public class AsnDetailModel
    {
        /// <summary>
        /// 明细Id
        /// </summary>
        public double Id { get; set; }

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
        /// 预期数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// 物料负责人
        /// </summary>
        public string ItemManager { get; set; }

        /// <summary>
        /// 上架库位
        /// </summary>
        public string GroudingStorageLocation { get; set; }

        /// <summary>
        /// ERP仓库编码
        /// </summary>
        public string ErpWarehouseCode { get; set; }

        /// <summary>
        /// 建议库位
        /// </summary>
        public string SuggestLocationCode { get; set; }
    }
}
