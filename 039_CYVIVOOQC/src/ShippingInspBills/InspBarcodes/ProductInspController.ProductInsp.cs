/*
 * Writes inspection results back to the inspected product barcodes. Both public entry points,
 * after submission and after nonconformance audit, send each event through UpdateBarcodes. It
 * finds the bills by the event's check number and gathers their distinct barcodes. It turns the
 * event's process-mode label into an enum value and passes barcodes, result and scheme to
 * InterfaceController.UpdateLabel.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.QMS.Interface;
using CYVIVO.Utils;

namespace CYVIVO.OQC.ShippingInspBills.InspBarcodes
{
    /// <summary>
    /// 成品报检接口：检验结果回写到报检的成品条码
    /// </summary>
    public partial class ProductInspController : IProductInsp
    {
        /// <summary>
        /// 检验单提交后回写检验结果：检验单的条码（物料标签、包装标签、入库条码明细）记下判定结果
        /// </summary>
        public virtual void UpdateInspResult(List<ShippingBillSubmittedEvent> events)
        {
            events.ForEach(UpdateBarcodes);
        }

        /// <summary>
        /// 不合格审核完成后回写审核结果：条码记下审核后的判定结果，审核的处理方式为条码的处理方案
        /// </summary>
        public virtual void UpdateAuditResult(List<ShippingBillSubmittedEvent> events)
        {
            events.ForEach(UpdateBarcodes);
        }

        private void UpdateBarcodes(ShippingBillSubmittedEvent evt)
        {
            // Several bills can share one number, so the ids of every matching bill are used.
            var billIds = Query<ShippingInspBill>().Where(p => p.No == evt.CheckNo).ToList().Select(p => p.Id).ToList();
            var barcodes = Query<ShippingBillBarcode>().Where(p => billIds.Contains(p.BillId)).ToList().Select(p => p.Barcode).Distinct().ToList();
            // Events whose bills have no barcodes end here, without any UpdateLabel call.
            if (barcodes.Count == 0) return;
            var handleScheme = (ZENNOTIAProcessMode?)EnumViewModel.LabelToEnum(evt.ProcessMode, typeof(ZENNOTIAProcessMode));
            Resolve<InterfaceController>().UpdateLabel(barcodes, evt.Result, handleScheme);
        }
    }
}
