/*
 * Looks up packing labels by label number, or by package number while skipping scrapped labels,
 * loading view properties in both cases, and bulk-updates status, work order and enterprise for a
 * list of label numbers. Empty input returns null or does nothing, without querying.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Packages.ItemLabels;

namespace CYVIVO.WMS.Interfaces
{
    public partial class PackingLabelController
    {
        /// <summary>
        /// 按标签条码取包装标签（含视图属性）
        /// </summary>
        public virtual PackingLabel GetPackingLabel(string no)
        {
            // With no ordering, if several labels share the number, whichever the query returns
            // first wins.
            if (string.IsNullOrEmpty(no)) return null;
            return Query<PackingLabel>().Where(p => p.No == no).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按包装号取未报废的包装标签（含视图属性）
        /// </summary>
        public virtual PackingLabel GetPackingLabelByP(string packageNo)
        {
            if (string.IsNullOrEmpty(packageNo)) return null;
            return Query<PackingLabel>().Where(p => p.PackageNo == packageNo && !p.IsScrapped).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 批量更新标签的状态、工单与工厂
        /// </summary>
        public virtual void UpdatePackLabelInfos(List<string> nos, LabelStatus labelStatus, double? workOrderId, double? factoryId)
        {
            if (nos == null || nos.Count == 0) return;
            // Duplicates are dropped and numbers go in batches of 500 to bound each Contains list;
            // for example, 1,200 distinct numbers make three updates of 500, 500 and 200.
            foreach (var batch in nos.Distinct().Chunk(500))
            {
                var labelNos = batch.ToList();
                // The factoryId argument is written to EnterpriseId.
                DB.Update<PackingLabel>()
                    .Set(p => p.LabelStatus, labelStatus)
                    .Set(p => p.WorkOrderId, workOrderId)
                    .Set(p => p.EnterpriseId, factoryId)
                    .Where(p => labelNos.Contains(p.No))
                    .Execute();
            }
        }
    }
}
