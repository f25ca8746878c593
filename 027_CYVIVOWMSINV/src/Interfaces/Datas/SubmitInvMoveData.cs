using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 库存搬移提交
    /// </summary>
    public class SubmitInvMoveData: SubmitInvMoveDataBase
    {
        /// <summary>
        /// 扫描条码(包含非SN的条码)
        /// </summary>
        public List<string> ScanNoList { get; set; } = new List<string>();
    }
}
