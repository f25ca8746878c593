/*
 * Implements IEquipRepairBill by turning a production-side repair request into a standard
 * equipment repair application, submitted through SubmitRepairApply.
 */
using System;
using CYVIVO.EMS.Repairs.ApiModels;
using CYVIVO.EventMessages.EMS.Repairs;

namespace CYVIVO.EMS.Repairs
{
    public partial class RepairController : IEquipRepairBill
    {
        /// <summary>
        /// 生产端报修：以当前员工为申请人提交设备维修申请（故障说明写入申请单）
        /// </summary>
        public virtual void CreateEquipRepairBill(double equipId, double fixtureId, double prodNoteId, string remark)
        {
            // The enums are cast to int for RepairApplyInfo. HappenTime is the local time as text
            // in yyyy-MM-dd HH:mm:ss form, and the remark becomes the fault report.
            SubmitRepairApply(equipId, new RepairApplyInfo
            {
                RepairType = (int)RepairType.Equipment,
                UrgencyLevel = (int)UrgencyLevel.Commonly,
                HappenTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                FaultReport = remark,
            });
        }
    }
}
