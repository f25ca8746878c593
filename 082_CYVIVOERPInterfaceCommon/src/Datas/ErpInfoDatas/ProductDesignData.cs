using System;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    /// <summary>
    /// Product design file reference tied to an OA process. TradeType uses 0 and 1 as documented.
    /// </summary>
    [Serializable]
    public class ProductDesignData : ErpInfoData
    {
        /// <summary>
        /// 文件地址
        /// </summary>
        public string FileUrl { get; set; }

        /// <summary>
        /// 文件类型
        /// </summary>
        public string FileType { get; set; }
        /// <summary>
        /// OA流程编号
        /// </summary>
        public string OANo { get; set; }

        /// <summary>
        /// 贸易类型 0国贸1外贸
        /// </summary>
        public int TradeType { get; set; }
    }
}
