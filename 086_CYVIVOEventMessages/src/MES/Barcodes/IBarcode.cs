using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.Barcodes
{
    /// <summary>
    /// MES 条码服务：按序列号取产品条码信息
    /// </summary>
    public interface IBarcode
    {
        /// <summary>
        /// 序列号对应的条码信息（系统中没有的序列号不返回）
        /// </summary>
        List<BarcodeInfo> GetBarcodeInfo(List<string> sns);
    }
}
