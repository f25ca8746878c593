/*
 * Wraps a Repair entity in data, with an error message in errMsg.
 */
using CYVIVO.EMS.Repairs.Manages;
using System;

namespace CYVIVO.EMS.Repairs.Manages.ViewModels
{
    [Serializable]
    public class RepairInfo
    {
        public CYVIVO.EMS.Repairs.Manages.Repair data { get; set; }
        public string errMsg { get; set; }
    }
}
