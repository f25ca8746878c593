using CYVIVO.MES.TaskManagement.Dispatchs;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.MES.TaskManagement.Reports
{
    /// <summary>
    /// 报工用的任务单信息（工单、ERP KEY）
    /// </summary>
    public class ReportDispatchTask
    {
        /// <summary>
        /// 任务单Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 任务单号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder { get; set; }

        /// <summary>
        /// ERPKEY
        /// </summary>
        public string ErpKey { get; set; }

        /// <summary>
        /// ERP单号
        /// </summary>
        public string FBillNo { get; set; }

        /// <summary>
        /// 报工数
        /// </summary>
        public decimal ReportQty { get; set; }

        /// <summary>
        /// 由任务单构造
        /// </summary>
        public static ReportDispatchTask From(DispatchTask task)
        {
            return new ReportDispatchTask
            {
                Id = task.Id,
                No = task.No,
                WorkOrder = task.WorkOrder,
                ErpKey = task.ErpKey,
                FBillNo = task.FBillNo,
                ReportQty = task.ReportQty,
            };
        }
    }
}
