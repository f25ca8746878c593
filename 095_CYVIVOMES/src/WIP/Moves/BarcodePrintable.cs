using System;
using System.ComponentModel;
using CYVIVO.Barcodes;
using CYVIVO.Common.Prints;

namespace CYVIVO.MES.WIP.Moves
{
    /// <summary>
    /// 装箱单打印（过站装箱的产品条码）
    /// </summary>
    [Serializable]
    [DisplayName("装箱单打印")]
    public class BarcodePrintable : BillPrintable<Barcode>
    {
    }
}
