using System;

namespace CYVIVO.Core.Erp
{
    /// <summary>
    /// ERP 单据操作（如报工）返回的单据：内码与单据编号
    /// </summary>
    [Serializable]
    public class OptPlanOptResult
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string FBillNo { get; set; }
    }
}
