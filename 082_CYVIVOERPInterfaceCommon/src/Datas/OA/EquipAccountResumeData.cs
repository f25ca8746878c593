using System;

namespace CYVIVO.ERPInterface.Common.Datas.OA
{
    /// <summary>
    /// Equipment modification history entry. No is the document number that ties this entry to its
    /// approval flow.
    /// </summary>
    [Serializable]
    public class EquipAccountResumeData
    {
        /// <summary>
        /// 设备编码
        /// </summary>
        public string EquipAccountCode { get; set; }

        /// <summary>
        /// 申请时间
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 单号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 改造内容
        /// </summary>
        public string Changed { get; set; }

        /// <summary>
        /// 改造原因
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateBy { get; set; }
    }
}
