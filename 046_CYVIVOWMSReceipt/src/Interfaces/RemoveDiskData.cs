using System;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 拆盘：垛上解除的明细
    /// </summary>
    [Serializable]
    public class RemoveDiskData
    {
        /// <summary>垛号（LPN）</summary>
        public string Lpn { get; set; }
        /// <summary>物料编码</summary>
        public string ItemCode { get; set; }
        /// <summary>物料名称</summary>
        public string ItemName { get; set; }
        /// <summary>单位</summary>
        public string ItemUnitName { get; set; }
        /// <summary>数量</summary>
        public decimal Qty { get; set; }
        /// <summary>序列号</summary>
        public string No { get; set; }
    }
}
