/*
 * Holds the ids of the SAP report records to write off, as doubles, together with the write-off
 * date.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.MES.TaskManagement.WorkOrders
{
    //冲销POCO类
    [Serializable]
    public class WriteOffInfo
    {
        public List<double> ReportingSapIdList { get; set; }

        public DateTime WriteOffDate { get; set; }
    }
}
