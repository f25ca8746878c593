/*
 * Carries a header Repair and a child Repair together as one serializable payload.
 */
using CYVIVO.EMS.Repairs.Manages;
using System;

namespace CYVIVO.EMS.Repairs.Manages.ViewModels
{
    /// <summary>
    /// 维修新增的新数据。
    /// </summary>
    [Serializable]
    public class AddRepairInfo
    {
        public Repair HeaderRepair { get; set; }
        public Repair ChildRepair { get; set; }
    }
}
