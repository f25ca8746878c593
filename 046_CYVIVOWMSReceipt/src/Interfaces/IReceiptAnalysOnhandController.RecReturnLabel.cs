/*
 * Finds the purchase receipt line that a label came from, for returning goods against the original
 * notice. GetAllLabelAsnDetail follows the label's newest purchase-receipt log to its notice line.
 * GetRecReturnLabelData needs an in-stock, qualified label in this warehouse and that line, then
 * adds purchase order, delivery detail and supplier to the shared ToStockReturnLabelData result.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class IReceiptAnalysOnhandController
    {
        /// <summary>
        /// 标签的收货明细：该标签最近一条采购收货日志（ASN单号、行号）对应的 ASN 明细；没有收货记录时为 null
        /// </summary>
        public virtual AsnDetail GetAllLabelAsnDetail(string no)
        {
            // The highest log Id counts as the newest, so a label received twice resolves to its
            // latest receipt.
            var log = Query<PackingLabelLog>()
                .Where(p => p.No == no && p.OperateType == CYVIVO.WMS.Common.OperateType.采购收货)
                .OrderByDescending(p => p.Id)
                .FirstOrDefault();
            if (log == null) return null;

            var asnNo = log.AsnNo;
            var lineNo = log.LineNo;
            return Query<AsnDetail>()
                .Join<Asn>((d, a) => d.AsnId == a.Id && a.No == asnNo)
                .Where(d => d.LineNo == lineNo)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按原单退的标签数据：标签须在本仓库、在库且合格，并能找到其采购收货的 ASN 明细；
        /// 采购订单、送货明细与供应商取自该 ASN 明细
        /// </summary>
        public virtual StockReturnLabelData GetRecReturnLabelData(double warehouseId, string no)
        {
            var label = this.Query<PackingLabelSn>()
                .Where(p => p.PackingLabel.No == no && p.WarehouseId == warehouseId && p.SNState == CYVIVO.WMS.Common.SNState.InStorage
                    && p.OnhandState == CYVIVO.Inventory.Onhands.OnhandState.合格 && !p.PackingLabel.IsScrapped)
                .FirstOrDefault<PackingLabelSn>(null, new EagerLoadOptions().LoadWithViewProperty());
            // A missing label or receipt line stops the call with a validation error, since both
            // are read below without null checks.
            if (label == null)
                throw new ValidationException("标签【{0}】不存在 或 非入库状态 或不合格 或 不属于当前仓库".L10nFormat(no));
            var asnDtl = GetAllLabelAsnDetail(no);
            if (asnDtl == null)
                throw new ValidationException("启用按原单退，当前标签【{0}】无匹配ASN".L10nFormat(no));
            // This package rule line may be missing, and its Id in the result is then null.
            var packageRule = this.Query<ItemPackageRuleDetail>().Where(p => p.ItemPackageRuleId == label.ItemPackageRuleId && p.PackageUnitId == label.PackingTypeId).FirstOrDefault<ItemPackageRuleDetail>();
            var asnId = asnDtl.AsnId;
            var poDtlId = asnDtl.PurchaseOrderDetailId;
            // The delivery detail is looked up only when the line has a purchase order line, and
            // among several matches the lowest Id is taken.
            var delivery = poDtlId.HasValue
                ? this.Query<AsnDeliveryDetail>().Where(p => p.AsnId == asnId && p.PurchaseOrderDetailId == poDtlId).OrderBy(p => p.Id).FirstOrDefault()
                : null;
            var suppliersInfo = new List<AsnSupplier>();
            // Only the line's own supplier is offered, with no fallback to transactions.
            if (asnDtl.AsnSupplierId != null)
                suppliersInfo.Add(new AsnSupplier { Id = asnDtl.AsnSupplierId, Code = asnDtl.AsnSupplierCode, Name = asnDtl.AsnSupplierName });

            var data = ToStockReturnLabelData(no, label, packageRule, asnDtl, suppliersInfo);
            // The shared mapping leaves these three fields unset, so they are filled here.
            data.AsnDeliveryDetailId = delivery?.Id;
            data.PoId = asnDtl.PurchaseOrderId;
            data.PoDtlId = poDtlId;
            return data;
        }
    }
}
