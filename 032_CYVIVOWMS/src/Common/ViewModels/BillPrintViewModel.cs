/*
 * Base view model holding the print count and printer name as managed properties shared by derived
 * bill-print models.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common.ViewModels
{
    /// <summary>
    /// 单据打印的公共设置：打印份数与打印机，各单据的打印模型由它派生
    /// </summary>
    [Serializable]
    public class BillPrintViewModel : ViewModel
    {
        /// <summary>
        /// 打印份数
        /// </summary>
        [Label("打印份数")]
        public static readonly Property<int> PrintCountProperty = P<BillPrintViewModel>.Register(e => e.PrintCount);
        /// <summary>
        /// No range is enforced here, so zero or negative counts are accepted by this class.
        /// </summary>
        public int PrintCount
        {
            get { return GetProperty(PrintCountProperty); }
            set { SetProperty(PrintCountProperty, value); }
        }

        /// <summary>
        /// 打印机
        /// </summary>
        [Label("打印机")]
        public static readonly Property<string> PrinterProperty = P<BillPrintViewModel>.Register(e => e.Printer);
        /// <summary>
        /// A printer name as free text, not a reference to a printer entity.
        /// </summary>
        public string Printer
        {
            get { return GetProperty(PrinterProperty); }
            set { SetProperty(PrinterProperty, value); }
        }
    }
}
