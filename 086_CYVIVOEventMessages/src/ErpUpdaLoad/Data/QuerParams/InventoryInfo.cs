using System;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data.QuerParams
{
    /// <summary>
    /// ERP 即时库存（STK_Inventory）查询结果行：属性名即查询的字段名
    /// </summary>
    [Serializable]
    public class InventoryInfo
    {
        /// <summary>库存组织编码</summary>
        public string FStockOrgId__FNumber { get; set; }
        /// <summary>物料编码</summary>
        public string FMaterialId__FNumber { get; set; }
        /// <summary>物料名称</summary>
        public string FMaterialId__FName { get; set; }
        /// <summary>仓库编码</summary>
        public string FStockId__FNumber { get; set; }
        /// <summary>仓库名称</summary>
        public string FStockId__FName { get; set; }
        /// <summary>批号</summary>
        public string FLot__FNumber { get; set; }
        /// <summary>库存量（基本单位）</summary>
        public string FBaseQty { get; set; }
        /// <summary>库存单位编码</summary>
        public string FStockUnitId__FNumber { get; set; }
    }
}
