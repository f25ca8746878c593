using System;

namespace CYVIVO.EventMessages.APS.ProductOrders.Datas
{
    /// <summary>
    /// The upper-case names match the SAP field names, so renaming them changes the data sent.
    /// </summary>
    [Serializable]
    public class WorkOrderReportData
    {
        /// <summary>
        /// 工单编码
        /// </summary>
        public String WORKORDERNO { get; set; }

        /// <summary>
        /// 工序编码
        /// </summary>
        public String PROCESSSEGMENT { get; set; }
        /// <summary>
        /// 良品数量
        /// </summary>
        public decimal GOODQUANTITY { get; set; }
        /// <summary>
        /// 机台号
        /// </summary>
        public String MACHINENO { get; set; }
        /// <summary>
        /// 人工工时
        /// </summary>
        public decimal MANHOUR { get; set; }
        /// <summary>
        /// 机器工时
        /// </summary>
        public decimal EQUIPMENTHOUR { get; set; }
        /// <summary>
        /// 电量
        /// </summary>
        public decimal ELECTRICQUANTITY { get; set; }
        /// <summary>
        /// 报废量
        /// </summary>
        public decimal SCRAPQUANTITY { get; set; }
        /// <summary>
        /// 休息时间
        /// </summary>
        public decimal RESTTIME { get; set; }
        /// <summary>
        /// 班次
        /// </summary>

        public String WORKSHIFT { get; set; }
        /// <summary>
        /// 批次
        /// </summary>
        public String CHARG { get; set; }
        /// <summary>
        /// 报工时间
        /// </summary>
        public String POSTDATE { get; set; }
        /// <summary>
        /// 来源Id
        /// </summary>
        public int SOURCEID { get; set; }
    }

    /// <summary>
    /// RMZHL is a string holding the reversal quantity, which is reported as a negative value.
    /// </summary>
    [Serializable]
    public class WriteOffData
    {
        /// <summary>
        /// 权限内序号
        /// </summary>
        public String RUECK { get; set; }
        /// <summary>
        /// 报工量 取消负报
        /// </summary>
        public String RMZHL { get; set; }
        /// <summary>
        /// 来源id
        /// </summary>
        public int SOURCEID { get; set; }

        /// <summary>
        /// 过账日期
        /// </summary>
        public  string BUDAT { get; set; }
    }
}
