using System;

namespace CYVIVO.QMS.ApiModel
{
    /// <summary>
    /// 供应商Api模型
    /// </summary>
    [Serializable]
    public class SupplierInfo
    {
        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 供应商编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string Name { get; set; }
    }
}
