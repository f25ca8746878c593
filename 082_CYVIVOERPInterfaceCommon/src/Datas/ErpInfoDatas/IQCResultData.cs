using System;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    /// <summary>
    /// IQC judgement result returned from OA, keyed by NoticeNo and OAID.
    /// </summary>
    [Serializable]
    public class IQCResultData
    {
        /// <summary>
        /// Inventory organisation as an integer code.
        /// </summary>
        public int InvOrg { get; set; }

        /// <summary>
        /// 通知单编号
        /// </summary>
        public string NoticeNo { get; set; }

        /// <summary>
        /// 判定结果
        /// </summary>
        public string Determine { get; set; }

        /// <summary>
        /// 判定意见
        /// </summary>
        public string Opinions { get; set; }

        /// <summary>
        /// 判定人
        /// </summary>
        public string Approver { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// OA流程单号
        /// </summary>
        public string OAID { get; set; }
    }
}
