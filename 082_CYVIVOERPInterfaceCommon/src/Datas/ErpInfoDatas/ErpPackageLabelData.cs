using System;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    /// <summary>
    /// Both dates are nullable, so a label may lack a production or expiry date; Qty is decimal, so
    /// fractional quantities keep exact digits. Unlike most siblings, this class is not
    /// Serializable.
    /// </summary>
    public class ErpPackageLabelData
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public Decimal Qty { get; set; }


        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 来源单号
        /// </summary>
        public string SourceKey { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? FProduceDate { get; set; }

        /// <summary>
        /// 有效日期
        /// </summary>
        public DateTime? InvalidDate { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public string LotAtt07 { get; set; }

        /// <summary>
        /// 箱号
        /// </summary>
        public string FSerialNote { get; set; }
    }
}
