/*
 * Bundles the Repair being resubmitted with the OpType chosen for it, as one serializable
 * parameter.
 */
using CYVIVO.EMS.Repairs.Manages;
using CYVIVO.EMS.Repairs.Manages.Enums;
using System;

namespace CYVIVO.EMS.Repairs.Manages.ViewModels
{
    /// <summary>
    /// 重新提交时的参数实体。
    /// </summary>
    [Serializable]
    public class ReSubmitRepairInfo
    {
        public Repair Repair { get; set; }
        public OpType OpType { get; set; }
    }
}
