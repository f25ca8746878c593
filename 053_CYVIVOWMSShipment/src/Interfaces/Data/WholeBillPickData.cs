using CYVIVO.Inventory.Task;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// 发货查询对象
    /// </summary>
    public class WholeBillPickData
    {
        /// <summary>
        /// 客户代码:客户编码(业务单号)
        /// </summary>
        public string CusInfo { get; set; }
        /// <summary>
        /// 是否按包装条码推荐
        /// </summary>
        public bool IsPickByPackage { get; set; }
        /// <summary>
        /// 发运订单号
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 拣选任务
        /// </summary>
        public List<TaskData> TaskDatas { get; set; } = new List<TaskData>();
        /// <summary>
        /// 包装在手数据
        /// </summary>
        public List<PackOnhandData> PackOnhandDatas { get; set; } = new List<PackOnhandData>();
    }
}
