/*
 * Turns deducted feed labels into a single return label inside one WMS transaction scope. The
 * first LabelInfo is split off its source label into the return label number. Each further
 * LabelInfo is deducted from its own label, which is scrapped when it reaches zero. The deducted
 * amounts are then summed onto the return label. Any validation failure throws before ts.Complete
 * is reached.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Data;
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
        /// 退料生成包装标签：从扣减的投料标签中拆出退料数量，生成退料物料标签号的包装标签。
        /// 第一条扣减从其标签拆分出退料标签（复制批次、库位等信息）；其余各条扣减各自标签的数量
        /// （扣完即报废），并把扣减数量加到退料标签上。
        /// </summary>
        public virtual void TuftingReturnCreatePackingLabel(ItemLabel itemLabel, List<LabelInfo> labelInfos)
        {
            if (itemLabel == null || itemLabel.Label.IsNullOrEmpty()) throw new ValidationException("退料标签不能为空".L10N());
            if (labelInfos == null || labelInfos.Count == 0) throw new ValidationException("没有可扣减的投料标签".L10N());

            var packingLabelService = AppRuntime.Service.Resolve<PackingLabelExService>();
            // Ids are deduplicated and loaded once, and scrapped labels are excluded, so an entry
            // pointing at a scrapped label reports "not found or scrapped" below.
            var ids = labelInfos.Select(p => p.PackingLabelId).Distinct().ToList();
            var sourceLabels = Query<PackingLabelEx>().Where(p => ids.Contains(p.Id) && !p.IsScrapped).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            using (var ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // Order matters: only the first entry creates the return label through
                // CreatLabelSplitData, and its quantity also seeds returnQty.
                var first = labelInfos[0];
                var firstLabel = sourceLabels.FirstOrDefault(p => p.Id == first.PackingLabelId);
                if (firstLabel == null) throw new ValidationException("标签条码:{0}不存在或已作废".L10nFormat(first.LabelNo));
                if (firstLabel.Qty < first.SubtractionQty)
                    throw new ValidationException("标签条码:{0}数量{1}少于扣减数量{2}".L10nFormat(firstLabel.No, firstLabel.Qty, first.SubtractionQty));
                // Labels already carrying the return number are looked up and passed to the split.
                var existLabels = Query<PackingLabelEx>().Where(p => p.No == itemLabel.Label).ToList();
                CreatLabelSplitData(firstLabel, new Dictionary<string, decimal> { { itemLabel.Label, first.SubtractionQty } }, existLabels);

                decimal returnQty = first.SubtractionQty;
                foreach (var info in labelInfos.Skip(1))
                {
                    var label = sourceLabels.FirstOrDefault(p => p.Id == info.PackingLabelId);
                    if (label == null) throw new ValidationException("标签条码:{0}不存在或已作废".L10nFormat(info.LabelNo));
                    if (label.Qty < info.SubtractionQty)
                        throw new ValidationException("标签条码:{0}数量{1}少于扣减数量{2}".L10nFormat(label.No, label.Qty, info.SubtractionQty));
                    // The in-memory Qty is decremented, so a later entry for the same label is
                    // checked against what remains.
                    label.Qty -= info.SubtractionQty;
                    var changeDesc = "[退料]扣减至标签[{0}]".L10nFormat(itemLabel.Label);
                    // A label drained to exactly zero is scrapped, with Qty and RootId set to 0,
                    // rather than kept as an empty label.
                    if (label.Qty == decimal.Zero)
                    {
                        label.IsScrapped = true;
                        packingLabelService.UpdatePackingLabels(new List<double> { label.Id }, e =>
                        {
                            e.Set(p => p.IsScrapped, true);
                            e.Set(p => p.Qty, 0);
                            e.Set(p => p.RootId, 0);
                        }, OperateType.Scrapped, changeDesc);
                    }
                    else
                    {
                        // Copied to a local so the update lambda captures the value as it is at
                        // this point.
                        var qty = label.Qty;
                        packingLabelService.UpdatePackingLabels(new List<double> { label.Id }, e => e.Set(p => p.Qty, qty), OperateType.SplitChanged, changeDesc);
                    }
                    returnQty += info.SubtractionQty;
                }

                // With a single entry the split already carries the full amount. Example: entries
                // of 30, 20 and 10 give a returnQty of 60, which is written onto the return label.
                if (labelInfos.Count > 1)
                {
                    packingLabelService.UpdatePackingLabels(new List<string> { itemLabel.Label }, e => e.Set(p => p.Qty, returnQty), OperateType.SplitChanged, "[退料]合并扣减数量".L10N());
                }
                ts.Complete();
            }
        }
    }
}
