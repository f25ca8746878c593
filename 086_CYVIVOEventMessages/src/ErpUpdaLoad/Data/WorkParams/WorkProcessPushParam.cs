using System.Collections.Generic;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data.WorkParams
{
    /// <summary>
    /// 工序计划下推（工序报工）参数：任务单报工上传ERP的报文，也作为"任务单报工"上传日志的请求内容
    /// </summary>
    public class WorkProcessPushParam
    {
        /// <summary>
        /// 报工的工序计划
        /// </summary>
        public List<WorkProcessPushData> Datas { get; set; } = new List<WorkProcessPushData>();
    }

    /// <summary>
    /// 一个工序计划的报工：工序计划单号、工序号与报工明细
    /// </summary>
    public class WorkProcessPushData
    {
        /// <summary>
        /// 工序计划单号（生产工单号）
        /// </summary>
        public string OptPlanNo { get; set; }

        /// <summary>
        /// 工序号
        /// </summary>
        public int OperNo { get; set; }

        /// <summary>
        /// 报工明细
        /// </summary>
        public List<WorkProcessPushDetail> DetailIds { get; set; } = new List<WorkProcessPushDetail>();
    }

    /// <summary>
    /// 报工明细
    /// </summary>
    public class WorkProcessPushDetail
    {
        /// <summary>
        /// 合格数
        /// </summary>
        public decimal QuaQty { get; set; }
    }
}
