/*
 * Builds display info for a batch/LPN onhand row. It holds the warehouse name plus a list of
 * identifying labels; the only label added is the LPN, typed as a batch barcode.
 */
using System.Collections.Generic;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 批次LPN库存的展示信息：仓库名称与识别库存的标签（批次条码即 LPN）
    /// </summary>
    public partial class LotLpnOnhand
    {
        public OnhandViewInfo ViewInfo
        {
            get
            {
                // When Warehouse is null, the null-conditional leaves WarehouseName null instead
                // of throwing.
                var info = new OnhandViewInfo { WarehouseName = this.Warehouse?.Name };
                // An empty or null Lpn adds no label, so FingerprintLabels stays an empty list
                // rather than holding a blank value.
                if (!string.IsNullOrEmpty(this.Lpn)) info.FingerprintLabels.Add(new FingerprintLabel { TypeName = "BatchBarcde", Value = this.Lpn });
                return info;
            }
        }
    }

    /// <summary>
    /// 库存展示信息
    /// </summary>
    public class OnhandViewInfo
    {
        public string WarehouseName { get; set; }

        public List<FingerprintLabel> FingerprintLabels { get; set; } = new List<FingerprintLabel>();
    }

    /// <summary>
    /// 识别库存的标签：类型名与值
    /// </summary>
    public class FingerprintLabel
    {
        public string TypeName { get; set; }

        public string Value { get; set; }
    }
}
