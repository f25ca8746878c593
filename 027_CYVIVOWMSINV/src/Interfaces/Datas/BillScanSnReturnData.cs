using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 根据SN返回对象
    /// </summary>
    public class BillScanSnReturnData
    {
        /// <summary>
        /// SN返回对象
        /// </summary>
        public PackinglabelSnData SnData { get; set; }

        /// <summary>
        ///  包装ID集合
        /// </summary>
        public List<double> DtlIds { get; set; } = new List<double>();
    }
}
