/*
 * Converts between the one status shown to users and the separate inspection and re-inspection
 * statuses kept on bills. Each conversion casts by underlying numeric value, so the enums must
 * keep matching numbers for the members handled here.
 */
using System.Collections.Generic;

namespace CYVIVO.QMS.Common
{
    public static class InspectionStatusExtensions
    {
        /// <summary>
        /// 显示状态转换为检验状态
        /// </summary>
        /// <param name="showStatus"></param>
        /// <returns></returns>
        public static InspectionStatus ToInspectionStatus(this ShowInspectionStatus showStatus)
        {
            if (showStatus == ShowInspectionStatus.WaitInspection
                || showStatus == ShowInspectionStatus.Inspecting
                || showStatus == ShowInspectionStatus.Cancel)
            {
                return (InspectionStatus) showStatus;
            }

            // Any other shown status, including the three re-inspection states, becomes
            // Inspectioned.
            return InspectionStatus.Inspectioned;
        }

        /// <summary>
        /// 显示状态转换为复检状态
        /// </summary>
        /// <param name="showStatus"></param>
        /// <returns></returns>
        public static IList<ReInspectionStatus?> ToReInspectionStatus(this ShowInspectionStatus showStatus)
        {
            var list = new List<ReInspectionStatus?>();
            if (showStatus == ShowInspectionStatus.WaitReInspect
                || showStatus == ShowInspectionStatus.ReInspecting
                || showStatus == ShowInspectionStatus.ReInspected)
            {
                list.Add((ReInspectionStatus) showStatus);
            }

            // The list is empty unless the shown status is one of the three re-inspection states.
            return list;
        }

        public static ShowInspectionStatus ToShowInspectionStatus(this InspectionStatus inspectionStatus,
            ReInspectionStatus? reInspectionStatus)
        {
            if (reInspectionStatus == null || reInspectionStatus == ReInspectionStatus.No)
                return (ShowInspectionStatus) inspectionStatus;

            // Cancel takes priority over any re-inspection state, so a cancelled bill shows as
            // cancelled even when a re-inspection status is set.
            if (inspectionStatus == InspectionStatus.Cancel)
            {
                return (ShowInspectionStatus) inspectionStatus;
            }

            return (ShowInspectionStatus) reInspectionStatus.Value;
        }
    }
}
