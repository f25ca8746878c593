using System;

namespace CYVIVO.EMS.Fittings.ApiModels
{
    /// <summary>
    /// 配件维修查询
    /// </summary>
    [Serializable]
    public class RepairReceiveQuery
    {
        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 条码类型
        /// </summary>
        public int BarcodeType { get; set; }

        /// <summary>
        /// 1代表自维修 2代表委外
        /// </summary>
        public int Type { get; set; }
    }
}
