/*
 * Builds the replacement packing labels for converted inbound lines, records an old label's trace
 * state and onhand row, and publishes the new label numbers. In ConfirmItems, old labels are
 * marked untraced before the outbound order is built. A new label is then saved for each inbound
 * line, and the push runs after commit with the collected numbers.
 */
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 物料代码转换（ConfirmItems）：新标签、旧标签的追踪标记与转换的推送
    /// </summary>
    public partial class ReceiptController
    {
        /// <summary>
        /// 为转换入库的明细生成新标签：标签号为被替换的旧标签号加“-1”，数量、物料、批次属性取入库明细，
        /// 来源为该 ASN 明细；加入 newLabels 并保存
        /// </summary>
        private void SavePackingLabelHistory(AsnDetail detail, string asnNo, Dictionary<double, string> oldLabelNos, ItemPackageRuleDetail ruleDetail, EntityList<PackingLabelEx> newLabels)
        {
            // The indexer throws if detail.Id is missing from oldLabelNos; ConfirmItems fills it
            // for every inbound line, so old label "A100" yields "A100-1".
            var label = new PackingLabelEx
            {
                No = oldLabelNos[detail.Id] + "-1",
                ItemId = detail.ItemId,
                Qty = detail.ExpectQty,
                Lot = detail.Lot,
                AsnNo = asnNo,
                SourceId = detail.Id,
                SourceData = detail.LineNo,
                ItemPackageRuleId = ruleDetail.ItemPackageRuleId,
                PackingTypeId = ruleDetail.PackageUnitId,
                ProductionDate = detail.LotAtt01,
                InvalidDate = detail.LotAtt02,
                ProductBatch = detail.LotAtt04,
            };
            RepositoryFactory.Save(label);
            // The caller looks each new label up by number in this list when building the inbound
            // serial rows.
            newLabels.Add(label);
        }

        /// <summary>
        /// 给包装标签记下追踪状态与所在的批次LPN库存
        /// </summary>
        private void MarkLabelTraceIdAndOnhandId(string packNo, double onhandId, PacingLabelTS state)
        {
            // One update hits every label row whose No equals packNo; if none match, nothing
            // changes.
            DB.Update<PackingLabelEx>()
                .Set(p => p.TraceState, state)
                .Set(p => p.LotLpnOnhandId, onhandId)
                .Where(p => p.No == packNo)
                .Execute();
        }

        /// <summary>
        /// 推送物料代码转换生成的新标签（经消息队列通知订阅的仓库系统）
        /// </summary>
        public virtual void PushWarehouseItemCodeChange(List<string> labelNos)
        {
            if (labelNos == null || labelNos.Count == 0) return;
            // The returned task is discarded, so this method returns before publishing finishes.
            AppRuntime.MQueueEventBus.PublishAsync(new WarehouseItemCodeChangeMessage { InvOrg = AppRuntime.InvOrg, LabelNos = labelNos });
        }
    }

    /// <summary>
    /// 物料代码转换的推送消息：转换后的新标签号
    /// </summary>
    public class WarehouseItemCodeChangeMessage
    {
        /// <summary>库存组织</summary>
        public int? InvOrg { get; set; }
        /// <summary>新标签号</summary>
        public List<string> LabelNos { get; set; }
    }
}
