using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 盘点序列号视图模型
    /// </summary>
    public class InventorySnViewModel
    {
        /// <summary>
        /// 明细所在行
        /// </summary>
        public string LineNo
        {
            // LineNo names the detail line that the serial Sn is entered against.
            get; set;
        }
        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn
        {
            get;set;
        }
        /// <summary>
        /// 序列号数量
        /// </summary>
        public string Qty
        {
            // Qty is a string here, so it has to be parsed before it can be copied into the
            // decimal InventoryAdjustSn.Qty.
            get; set;
        }
    }
}
