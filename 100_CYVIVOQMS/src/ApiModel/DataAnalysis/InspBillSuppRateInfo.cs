using System;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 供应合格率统计信息
    /// </summary>
    [Serializable]
    public class InspBillSuppRateInfo
    {
        /// <summary>
        /// 合格率
        /// </summary>
        public double Rate { get; set; }

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName { get; set; }

        /// <summary>
        /// 供应商简称
        /// </summary>
        public string SupplierShortName { get; set; }

        /// <summary>
        /// 供应商ID
        /// </summary>
        public double SupplierId { get; set; }
    }
}
