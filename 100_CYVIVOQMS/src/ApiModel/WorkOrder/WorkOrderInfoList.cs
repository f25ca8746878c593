/*
 * Plain wrapper for a list of work orders, without a total count.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.WorkOrder
{
    [Serializable]
    public class WorkOrderInfoList
    {
        public List<WorkOrderInfo> WorkOrderList { get; set; }
    }
}
