/*
 * Rescales roll labels after a roll is cut short. Each serial's quantity is multiplied by the
 * ratio of new area to old area. Its packing label and the item label carrying the same serial
 * number both get the new quantity, length and width. The single variant applies one size to every
 * serial, while the batch variant looks up a size per serial and leaves unmatched serials
 * unchanged. Both go through DealShortRollLabel one serial at a time.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Inventory;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController
    {
        /// <summary>
        /// 短卷处理（单个）：主标签下每个卷标签按同一新卷长/幅宽改尺寸，数量按面积比例折算
        /// </summary>
        public virtual void DealShortRollSplitPackingLabel(EntityList<PackingLabelSn> packingLabelSns, LabelInfo labelInfo, string parentLabel)
        {
            // Every serial gets the same LabelInfo, so all end with identical dimensions, while
            // each quantity stays proportional to its own starting quantity.
            foreach (var sn in packingLabelSns)
            {
                DealShortRollLabel(sn, labelInfo, parentLabel);
            }
        }

        /// <summary>
        /// 短卷处理（批量）：每个卷标签按其标签号对应的新卷长/幅宽改尺寸，未给出尺寸的标签不变
        /// </summary>
        public virtual void DealMoreShortRollSplitPackingLabel(EntityList<PackingLabelSn> packingLabelSns, List<LabelInfo> labelInfos, string parentLabel)
        {
            foreach (var sn in packingLabelSns)
            {
                // The first entry whose LabelNo matches wins; a serial with no entry is skipped,
                // not zeroed.
                var info = labelInfos.FirstOrDefault(p => p.LabelNo == sn.Sn);
                if (info != null) DealShortRollLabel(sn, info, parentLabel);
            }
        }

        /// <summary>
        /// 新数量 = 原数量 × (新卷长×新幅宽) / (原卷长×原幅宽)，同步包装标签与物料标签
        /// </summary>
        private void DealShortRollLabel(PackingLabelSn sn, LabelInfo info, string parentLabel)
        {
            // A zero or negative old area is rejected here instead of reaching the division below.
            decimal oldArea = info.OldLength * info.OldWidth;
            if (oldArea <= 0m)
                throw new ValidationException("标签[{0}]原卷长或原幅宽为0，不能处理短卷".L10nFormat(sn.Sn));
            // The packing label's quantity is used when that label is loaded; otherwise the
            // serial's own Qty is used.
            decimal oldQty = sn.PackingLabel != null ? sn.PackingLabel.Qty : sn.Qty;
            // Multiplying before dividing keeps decimal precision. Example: old 100×2 (area 200),
            // new 50×2 and quantity 400 give 400×50×2/200 = 200.
            decimal newQty = oldQty * info.VolumeLength * info.VolumeWidth / oldArea;
            AppRuntime.Service.Resolve<PackingLabelExService>().UpdatePackingLabels(new List<double> { sn.PackingLabelId }, p =>
            {
                p.Set(s => s.Qty, newQty);
                p.Set(s => s.ActualVolumeLong, (decimal?)info.VolumeLength);
                p.Set(s => s.ActualWidth, (decimal?)info.VolumeWidth);
            }, OperateType.SplitChanged, "[短卷处理]主标签[{0}]改尺寸".L10nFormat(parentLabel));
            // RemainQty is reset to the full new quantity rather than scaled down from its
            // previous value.
            DB.Update<ItemLabel>().Where(p => p.Label == sn.Sn)
                .Set(p => p.Qty, newQty).Set(p => p.RemainQty, newQty)
                .Set(p => p.VolumeLong, (decimal?)info.VolumeLength).Set(p => p.VolumeWidth, (decimal?)info.VolumeWidth)
                .Execute();
        }
    }
}
