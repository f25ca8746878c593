/*
 * Holds the run settings of an assignment: the plan date, the left and right date window,
 * ApSetting, the current project, and the append and resource-group choices. LoadSetting sets all
 * of these together and then sets IsLoadSetting, which AssignHelper.Initialize requires. IsAppend
 * and IsChooseResourceGroup can be set only there, while IsDragPlan and AssignDistributionType are
 * set separately.
 */
using System;
using CYVIVO.APS.AdvancePlan.AssignProjects;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.AdvancePlans.Enums;

namespace CYVIVO.APS.AdvancePlan.Simulations.AssignHelpers
{
    public class AssignProperty
    {
        public bool IsLoadSetting { get; protected set; }
        public DateTime LeftDateTime { get; set; }
        public DateTime RightDateTime { get; set; }

        public ApSetting ApSetting { get; set; }

        public AssignProjectModel CurrentProject { get; set; }
        public DateTime PlanDateTime { get; set; }
        public bool IsAppend { get; protected set; }
        public bool IsChooseResourceGroup { get; protected set; }
        public bool IsDragPlan { get; set; }
        public DistributionType AssignDistributionType { get; set; }
        public void LoadSetting(bool isAppend, DateTime planDateTime,DateTime startDate, DateTime endDate, ApSetting settings, AssignProjectModel currentProject, bool isChooseResourceGroup)
        {
            IsAppend = isAppend;
            PlanDateTime = planDateTime;
            CurrentProject = currentProject;
            LeftDateTime = startDate;
            RightDateTime = endDate;
            ApSetting = settings;
            IsChooseResourceGroup = isChooseResourceGroup;
            IsLoadSetting = true;
        }
    }
}
