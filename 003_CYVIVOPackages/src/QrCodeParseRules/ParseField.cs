/*
 * Lists the fields a QR code can be parsed into; each member has a fixed number from 0 to 7 and a
 * display label.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages.QrCodeParseRules
{
    /// <summary>
    /// 二维码解析字段
    /// </summary>
    public enum ParseField
    {
        [Label("采购单号")]
        PONO = 0,
        [Label("采购单行号")]
        POLineNo = 1,
        [Label("送货数量")]
        DeliveryQty = 2,
        [Label("生产日期")]
        ProdDate = 3,
        [Label("失效日期")]
        ExpirDate = 4,
        [Label("送货单号")]
        DeliveryNo = 5,
        [Label("批次")]
        Batch = 6,
        [Label("净重")]
        NW = 7,
    }
}
