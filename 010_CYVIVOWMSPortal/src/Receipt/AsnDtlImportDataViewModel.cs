/*
 * Holds one row of an imported receipt-detail sheet, with every cell kept as a string so no
 * conversion happens here, and the source DataRow kept alongside.
 */
using System.Data;

namespace CYVIVO.WMS.Portal.Receipt
{
    /// <summary>
    /// 收货明细导入的一行数据；单元格按读取的文本保存
    /// </summary>
    public class AsnDtlImportDataViewModel
    {
        public string ItemCode { get; set; }

        public string ExpectQty { get; set; }

        public string OrderNo { get; set; }

        public string PODetailLineNo { get; set; }

        /// <summary>
        /// Dates are strings as well; nothing in this class parses or checks them.
        /// </summary>
        public string ProductDate { get; set; }

        public string InvalidDate { get; set; }

        public string LotAtt04 { get; set; }

        public string LotAtt05 { get; set; }

        public string LotAtt06 { get; set; }

        public string LotAtt07 { get; set; }

        public string LotAtt08 { get; set; }

        public string LotAtt09 { get; set; }

        public string LotAtt10 { get; set; }

        public string LotAtt11 { get; set; }

        public string LotAtt12 { get; set; }

        /// <summary>
        /// 原始行
        /// </summary>
        public DataRow DetailInfo { get; set; }
    }
}
