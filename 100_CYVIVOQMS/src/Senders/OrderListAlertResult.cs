using CYVIVO.Common.Alert;
using CYVIVO.Domain;
using CYVIVO.Services;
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
