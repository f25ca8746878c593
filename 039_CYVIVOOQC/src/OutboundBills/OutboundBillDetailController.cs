/*
 * Applies inspection actions to outbound inspection detail rows. OneClickQualified loads the
 * requested rows only to check their status, then writes every quality field in one bulk database
 * update. Inspection and ReInspection instead stamp the current identity and time on a given
 * detail and save it through the repository.
 */
using System;
using CYVIVO.Domain;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Core.Enums;
using CYVIVO.Core.Common;
using CYVIVO.QMS.Common;

namespace CYVIVO.OQC.OutboundBills
{
    ///<summary>出库检验明细控制器 </summary>
    public class OutboundBillDetailController : BillBaseController
    {
        public virtual void OneClickQualified(List<double> ids)
        {
            // Unknown ids are simply not returned. An empty result, including the result of an
            // empty ids list, raises a validation error.
            var details = this.Query<OutboundBillDetail>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            if (!(details.Count > 0))
                throw new Domain.Validation.ValidationException("没有查询到【出库检验】的【检验明细】！");
            // A single row in Remove or Enough status rejects the whole batch before anything is
            // written.
            if (details.Any(p => p.InspectionStatus == InspectionStatus.Remove))
                throw new Domain.Validation.ValidationException("出库检验】是【{0}】状态！不能更改数据".L10nFormat(InspectionStatus.Remove.ToLabel()));
            if (details.Any(p => p.InspectionStatus == InspectionStatus.Enough))
                throw new Domain.Validation.ValidationException("出库检验】是【{0}】状态！不能更改数据".L10nFormat(InspectionStatus.Enough.ToLabel()));

            // The update filters on the ids list again rather than using the loaded entities, so
            // the values are written to the database by id.
            DB.Update<OutboundBillDetail>()
                .Set(p => p.DifColor, DifColorLevel.Minor)
                .Set(p => p.LongGrass, QualityLevel.Good)
                .Set(p => p.LongShortLegs, QualityLevel.Good)
                .Set(p => p.Elbow, QualityLevel.Good)
                .Set(p => p.CircleGrass, QualityLevel.Good)
                .Set(p => p.Deformation, QualityLevel.Good)
                .Set(p => p.Drumming, QualityLevel.Good)
                .Set(p => p.CurvedEdges, InspResult.Missed)
                .Set(p => p.BlanketBack, InspResult.Missed)
                .Set(p => p.PatchLine, InspResult.Missed)
                .Set(p => p.Package, InspResult.Missed)
                .Set(p => p.Label, InspResult.Missed)
                .Set(p => p.CarpetAppearance, InspResult.Missed)
                .Set(p => p.InspectionResult, CYVIVO.Common.InspectionResult.Found)
                .Where(p => ids.Contains(p.Id))
                .Execute();
        }

        public virtual void Inspection(OutboundBillDetail detail)
        {
            // The work group comes from the current user's employee record. If there is no
            // employee or no work group, the null-conditional chain leaves WorkGroupId null.
            // Clearing ReInspectionId and ReDate drops any earlier re-inspection stamp.
            detail.WorkGroupId = RF.GetById<Resources.Employees.Employee>(AppRuntime.IdentityId)?.WorkGroup?.Id;
            detail.InspectorsId = AppRuntime.IdentityId;
            detail.InspectionDate = DateTime.Now;
            detail.ReInspectionId = null;
            detail.ReDate = null;

            //70631WMS调仓J9-做异常品数量
            if (detail.InspectionResult == CYVIVO.Common.InspectionResult.OutLine && detail.StandVolumeLong > 0)
            {
                // Set only for an OutLine result with a positive roll length. For example, width 4
                // and length 25 give 100. Otherwise the existing AbnormalQty is kept.
                detail.AbnormalQty = detail.StandWidth * detail.StandVolumeLong;/// 异常数量 = 规格宽度*检验卷长
            }

            RepositoryFactory.Save(detail);
        }

        public virtual void ReInspection(OutboundBillDetail detail)
        {
            // Records only who re-inspected and when. All other fields are saved exactly as the
            // caller left them.
            detail.ReInspectionId = AppRuntime.IdentityId;
            detail.ReDate = DateTime.Now;
            RepositoryFactory.Save(detail);
        }
    }
}
