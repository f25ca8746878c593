/*
 * Derives a packing label's volume sequence number from its volume number and saves that single
 * column for the label's Id.
 */
using CYVIVO.Domain;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Services;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController
    {
        /// <summary>
        /// 按卷号补全包装标签的卷序号（卷号前缀+卷号中第一段数字），并写回数据库
        /// </summary>
        /// <param name="entity">包装标签</param>
        public virtual void UpdatePackingLabelEx(PackingLabelEx entity)
        {
            var itemLabelController = AppRuntime.Service.Resolve<ItemLabelController>();
            entity.VolumeSeqNo = itemLabelController.GetPrefix(entity.VolumeNoSortie) + itemLabelController.GetVolumeSeqNo(entity.VolumeNoSortie);
            // Only VolumeSeqNo is written, matched by Id; any other changes on entity stay
            // unsaved.
            DB.Update<PackingLabelEx>().Set(s => s.VolumeSeqNo, entity.VolumeSeqNo)
                .Where(w => w.Id == entity.Id).Execute();
        }
    }
}
