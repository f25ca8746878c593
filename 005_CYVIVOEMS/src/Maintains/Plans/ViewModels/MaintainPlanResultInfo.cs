/*
 * Returns a list of plan view-model rows together with an error message string to the caller.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.EMS.Maintains.Plans.ViewModels
{
    /// <summary>
    /// 保养计划查询结果
    /// </summary>
    [Serializable]
    public class MaintainPlanResultInfo
    {
        public EntityList<MaintainPlanViewModel> Data { get; set; }

        public string ErrMsg { get; set; }
    }
}
