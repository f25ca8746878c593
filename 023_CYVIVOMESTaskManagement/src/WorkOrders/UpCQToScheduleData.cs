/*
 * Carries the completed quantity for one order number (AUFNR), with the user and last date-time as
 * strings, for upload to scheduling.
 */
using System;

namespace CYVIVO.MES.TaskManagement.WorkOrders
{
    //上传完工数量到排产POCO
    [Serializable]
    public class UpCQToScheduleData
    {
        public string AUFNR { get; set; }
        public decimal CompleteQty { get; set; }
        public string User { get; set; }
        public string LastDateTime { get; set; }
    }
}
