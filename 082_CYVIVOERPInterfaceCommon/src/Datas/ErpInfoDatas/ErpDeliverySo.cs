using CYVIVO.EventMessages;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    /// <summary>
    /// Erp出货单数据
    /// </summary>
    public class ErpDeliverySo
    {
        /// <summary>
        /// Erp单据单号
        /// </summary>
        public string FId { get; set; }
        /// <summary>
        /// 出货方式字段对应明细行中文名
        /// </summary>
        public string FMrMode { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string No { get; set; }
    }
}
