using System;

namespace CYVIVO.ERPInterface.Common.Datas.OA
{
    /// <summary>
    /// 固定资产履历
    /// </summary>

    [Serializable]
    public class FixedAssetsAccountResumeData
    {
        /// <summary>
        /// 固定资产编码
        /// </summary>
        public string AccountCode { get; set; }

        /// <summary>
        /// 履历类型0报废 1调拨 2计提
        /// </summary>
        public int ResumeType { get; set; }

        /// <summary>
        /// OA流程编号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 原因
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate { get; set; }
    }
}
