/*
 * Deletes one PQC patrol inspection picture attachment by its id, then marks every patrol
 * defect-picture record whose PictureId equals that id as deleted and saves them.
 */
using RF = CYVIVO.Domain.RepositoryFactory;
namespace CYVIVO.PQC.PatrolInspBills
{
    using CYVIVO.Core.Inspections;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Items;
    using CYVIVO.ObjectModel;
    using CYVIVO.PQC.Common;
    using CYVIVO.QMS.ApiInterface;
    using CYVIVO.QMS.ApiModel;
    using CYVIVO.QMS.Common;
    using CYVIVO.QMS.InspectionGroups;
    using CYVIVO.QMS.WorkOrders;
    using CYVIVO.Tech.Processs;
    using System.Linq;
    using CYVIVO.Common;
    using CYVIVO.Resources.Employees;
    using CYVIVO.EventMessages;
    using CYVIVO.Resources.WipResources;

    public partial class PatrolInspBillController : BillController, IInspBillInterface
    {

        #region  删除PQC巡检图片
        private void DoDeleteDefectPic(double attachId)
        {
            // PQC巡检图片附件
            PatrolInspBillAttachment pqcInspBillAttachment = RF.GetById<PatrolInspBillAttachment>(attachId);
            // An unknown id raises a localized ValidationException asking the user to refresh, so
            // nothing is deleted in that case.
            if (pqcInspBillAttachment == null) throw new ValidationException("该图片并不存在。请刷新后再操作。".L10N());

            ((Entity)pqcInspBillAttachment).PersistenceStatus = PersistenceStatus.Deleted;
            RF.Save(pqcInspBillAttachment);

            // 巡检缺陷图片
            EntityList<PatrolInspDefectPic> defectPicList = Query<PatrolInspDefectPic>()
                                          .Where(p => p.PictureId == attachId)
                                          .ToList();
            // Null-conditional comparison: a null list gives null > 0, which is false, so both a
            // null and an empty result skip the second save.
            if (defectPicList?.Count > 0)
            {
                defectPicList.ForEach(defectPic => { ((Entity)defectPic).PersistenceStatus = PersistenceStatus.Deleted; });
                RF.Save(defectPicList);
            }
        }
        #endregion
    }
}
