/*
 * Maps serial numbers to barcode info. It loads the Barcode records for the distinct non-empty
 * SNs, then the package rule details of their work orders that are in-stock labels and not the
 * master unit, and pairs each barcode with the first such detail for its work order.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Barcodes;
using CYVIVO.Domain;
using CYVIVO.EventMessages.MES.Barcodes;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.Barcodes
{
    /// <summary>
    /// MES 条码信息：条码所属工单的入库标签包装规则明细（非主单位的入库标签明细）
    /// </summary>
    public class BarcodeInfoController : DomainController, IBarcode
    {
        public virtual List<BarcodeInfo> GetBarcodeInfo(List<string> sns)
        {
            // Null input, blank entries and duplicates are dropped first, so an empty or all-blank
            // list returns an empty result without querying.
            var keys = (sns ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            if (keys.Count == 0) return new List<BarcodeInfo>();
            var barcodes = keys.SplitContains<Barcode, string>(part => Query<Barcode>().Where(p => part.Contains(p.Sn)).ToList());
            var woIds = barcodes.Where(p => p.WorkOrderId.HasValue).Select(p => p.WorkOrderId.Value).Distinct().ToList();
            var ruleDetails = woIds.SplitContains<WorkOrderPackageRuleDetail, double>(part => Query<WorkOrderPackageRuleDetail>()
                .Where(p => part.Contains(p.WorkOrderId) && p.IsInStockLabel && !p.IsMasterUnit)
                .ToList(new EagerLoadOptions().LoadWithViewProperty()));
            // The result has one entry per barcode found, so SNs with no barcode are missing from
            // it. A barcode with no work order or no matching detail gets a null
            // LPNPackageRuleDetailId.
            return barcodes.Select(p => new BarcodeInfo
            {
                SN = p.Sn,
                BarcodeNo = p.Sn,
                LPNPackageRuleDetailId = p.WorkOrderId.HasValue ? ruleDetails.FirstOrDefault(d => d.WorkOrderId == p.WorkOrderId.Value)?.DetailId : null
            }).ToList();
        }
    }
}
