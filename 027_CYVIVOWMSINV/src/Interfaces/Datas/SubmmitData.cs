using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 提交的SN
    /// </summary>
    public class SubmmitData
    {
        /// <summary>
        /// 仓库id
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        /// 单据编码
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 任务组Id
        /// </summary>
        public double TaskGroupId { get; set; }
        /// <summary>
        /// sn条码
        /// </summary>
        public List<ScanSnData> Sns { get; set; }
    }
}
