/*
 * Holds one QR-code receipt submission: a purchase order detail, its quantity, the target
 * warehouse and the barcode's dates.
 */
using System;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// Both dates are nullable, so a barcode that lacks them can still be submitted.
    /// </summary>
    public class QrCodeSubmmitData
    {
        //采购单明细Id
        public double PoDtlId { get; set; }
        //送货数量
        public decimal Qty { get; set; }
        //条码信息-出厂日期
        public DateTime? ProductDate { get; set; }
        //条码信息-入库日期
        public DateTime? InvDate { get; set; }
        //仓库Id
        public double WarehouseId { get; set; }

        /// <summary>
        /// 是否需要反写
        /// </summary>
        public bool IsDelivery { get; set; }
    }
}
