/*
 * Removes one inspection picture with its defect links, and writes back process mode and
 * responsible people to bills by number.
 */
using CYVIVO.Domain;
using CYVIVO.EventMessages;

namespace CYVIVO.PQC.PatrolInspBills
{
    public partial class PatrolInspBillController
    {
        /// <summary>
        /// 删除一张巡检图片及其与不良的关联
        /// </summary>
        private void DeletePatrolInspAttachmentItem(double attachId)
        {
            // Defect-picture links go first so no link row is left pointing at a removed picture.
            DB.Delete<PatrolInspDefectPic>().Where(p => p.PictureId == attachId).Execute();
            DB.Delete<PatrolInspBillAttachment>().Where(p => p.Id == attachId).Execute();
        }

        /// <summary>
        /// 品质异常单提交后回写巡检单的处理方式与责任人。
        /// 巡检单没有生产使用计划字段，productionUsagePlanId 不回写。
        /// </summary>
        public virtual void UpdateProcessMode(string sourceNo, ZENNOTIAProcessMode? processMode, string responsible, string joinResponsible, double? productionUsagePlanId)
        {
            // Matching is on bill No, so every bill with that number changes and none is touched
            // if nothing matches.
            DB.Update<PatrolInspBill>()
                .Set(p => p.ProcessMode, processMode)
                .Set(p => p.Responsible, responsible)
                .Set(p => p.JoinResponsible, joinResponsible)
                .Where(p => p.No == sourceNo)
                .Execute();
        }
    }
}
