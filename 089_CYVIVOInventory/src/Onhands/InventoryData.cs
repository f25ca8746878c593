using System;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 库存作业的接口数据基类（一行批次LPN库存）
    /// </summary>
    [Serializable]
    public class InventoryData
    {
        /// <summary>批次LPN库存Id</summary>
        public double LotLpnOnhandId { get; set; }

        /// <summary>物料编码</summary>
        public string ItemCode { get; set; }

        /// <summary>物料名称</summary>
        public string ItemName { get; set; }

        /// <summary>规格型号</summary>
        public string ItemSpecificationModel { get; set; }

        /// <summary>单位</summary>
        public string ItemUnitName { get; set; }

        /// <summary>物料扩展属性</summary>
        public string ItemExtProp { get; set; }

        /// <summary>物料扩展属性名称</summary>
        public string ItemExtPropName { get; set; }

        /// <summary>库位Id</summary>
        public double LocationId { get; set; }

        /// <summary>库位编码</summary>
        public string LocationCode { get; set; }

        /// <summary>批次号</summary>
        public string LotCode { get; set; }

        /// <summary>容器号</summary>
        public string Lpn { get; set; }

        /// <summary>货主编码</summary>
        public string StorerCode { get; set; }

        /// <summary>项目号</summary>
        public string ProjectNo { get; set; }

        /// <summary>任务号</summary>
        public string TaskNo { get; set; }

        /// <summary>可用数量</summary>
        public decimal AvailableQty { get; set; }

        /// <summary>分配数量</summary>
        public decimal AllottedQty { get; set; }
    }
}
