using System;

namespace CYVIVO.WMS.Packing.Interfaces
{
    /// <summary>
    /// 成品装箱：扫描序列号返回的序列号状态数据
    /// </summary>
    [Serializable]
    public class PackingLabelSnModel
    {
        /// <summary>序列号Id</summary>
        public double Id { get; set; }
        /// <summary>标签号</summary>
        public string PackingLabelNo { get; set; }
        /// <summary>物料编码</summary>
        public string ItemCode { get; set; }
        /// <summary>物料名称</summary>
        public string ItemName { get; set; }
        /// <summary>规格型号</summary>
        public string ItemSpecificationModel { get; set; }
        /// <summary>物料负责人</summary>
        public string ItemManager { get; set; }
        /// <summary>数量</summary>
        public decimal Qty { get; set; }
        /// <summary>单位</summary>
        public string UnitName { get; set; }
        /// <summary>库位编码</summary>
        public string LocCode { get; set; }
    }
}
