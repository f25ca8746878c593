using System;

namespace CYVIVO.WMS.Receipt.Interfaces.ApiModels
{
    /// <summary>
    /// 按名称查询的物料信息
    /// </summary>
    [Serializable]
    public class ItemModel
    {
        /// <summary>物料Id</summary>
        public double ItemId { get; set; }
        /// <summary>物料编码</summary>
        public string ItemCode { get; set; }
        /// <summary>物料名称</summary>
        public string ItemName { get; set; }
        /// <summary>物料负责人</summary>
        public string ItemManager { get; set; }
        /// <summary>规格型号</summary>
        public string ItemSpecificationModel { get; set; }
        /// <summary>单位</summary>
        public string ItemUnitName { get; set; }
    }
}
