using CYVIVO.Common.Alert;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WorkBenchCommon.WorkBench;
using System;


namespace CYVIVO.QMS.Senders
{
    /// <summary>
    /// Reminder entry for overdue notices; it adds nothing to the base type.
    /// </summary>
    [Serializable]
    public class OrderListAlertResult : AlertResultListBase
    {
    }
}
