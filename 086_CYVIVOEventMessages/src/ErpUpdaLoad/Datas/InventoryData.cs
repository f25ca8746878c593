using System;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Datas
{
    /// <summary>
    /// ERP 即时库存行
    /// </summary>
    [Serializable]
    public class InventoryData
    {
        /// <summary>库存组织编码</summary>
        public string FStockOrgId { get; set; }
        /// <summary>物料编码</summary>
        public string ItemCode { get; set; }
        /// <summary>物料名称</summary>
        public string ItemName { get; set; }
        /// <summary>ERP仓库编码</summary>
        public string ErpWarehouseCode { get; set; }
        /// <summary>ERP仓库名称</summary>
        public string ErpWarehouseName { get; set; }
        /// <summary>批号</summary>
        public string Lot { get; set; }
        /// <summary>数量</summary>
        public decimal Qty { get; set; }
        /// <summary>单位</summary>
        public string UnitName { get; set; }
    }
}
