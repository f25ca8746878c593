using System;
using System.ComponentModel;
using CYVIVO.Common.Prints;

namespace CYVIVO.Barcodes.Printables
{
    /// <summary>
    /// 产品条码标签打印
    /// </summary>
    [Serializable]
    [DisplayName("产品条码打印")]
    public class BarcodePrintable : LabelPrintable<Barcode>
    {
    }
}
