using System;

namespace CYVIVO.EMS.Repairs.ApiModels
{
    /// <summary>
    /// One linked document in app data.
    /// </summary>
    [Serializable]
    public class LinkBillInfo
    {
        /// <summary>
        /// 类型
        /// </summary>
        public int BillType { get; set; }

        /// <summary>
        /// 类型名称
        /// </summary>
        public string StrBillType { get; set; }

        /// <summary>
        /// 单据
        /// </summary>
        public string TableNo { get; set; }
    }
}
