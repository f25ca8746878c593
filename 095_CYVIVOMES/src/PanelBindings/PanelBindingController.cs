/*
 * Keeps panel-to-barcode bindings and carries scrapping from a panel to the product barcodes bound
 * to it. Two event handlers feed into ScrapBoundBarcodes. One takes a panel scrap event and the
 * other a generic barcode scrap event, and each first resolves the matching PanelAndBarcode rows.
 * ScrapBoundBarcodes then marks the bound barcodes as scrapped through BarcodeController.
 * BindPanelBarcodes writes the rows that both scrap paths later read.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Barcodes;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.Barcodes;
using CYVIVO.EventMessages.MES.Panels;

namespace CYVIVO.MES.PanelBindings
{
    /// <summary>
    /// 拼板绑定控制器：拼板（拼板码）报废时，报废其上绑定的产品条码
    /// </summary>
    public class PanelBindingController : DomainController
    {
        /// <summary>
        /// 拼板报废：报废拼板上绑定的产品条码（指定工单时只取该工单的绑定）
        /// </summary>
        public virtual void PanelScrap(PanelScrapEvent e)
        {
            // A missing event or blank panel code does nothing and does not throw.
            if (e == null || string.IsNullOrWhiteSpace(e.PanelCode)) return;
            var query = Query<PanelAndBarcode>().Where(p => p.PanelCode == e.PanelCode);
            // Zero or a negative id leaves the filter off, so bindings from every work order on
            // that panel are scrapped.
            if (e.WorkOrderId > 0) query.Where(p => p.WorkOrderId == e.WorkOrderId);
            ScrapBoundBarcodes(query.ToList());
        }

        /// <summary>
        /// 条码报废：报废的条码中是拼板码的，报废其上绑定的产品条码
        /// </summary>
        public virtual void ScrapPanelBarcodes(BarcodeScrapEvent e)
        {
            if (e == null || e.Barcodes == null) return;
            // Blank entries are dropped and repeats collapsed, so a list of only blanks ends the
            // call before any query.
            var codes = e.Barcodes.Where(p => !string.IsNullOrWhiteSpace(p)).Distinct().ToList();
            if (codes.Count == 0) return;
            // Any scrapped code is tried as a panel code, and plain product barcodes simply match
            // no binding row. SplitContains hands the lambda the codes as lists, and each list is
            // looked up by PanelCode.
            var bindings = codes.SplitContains((List<string> batch) => Query<PanelAndBarcode>().Where(p => batch.Contains(p.PanelCode)).ToList());
            ScrapBoundBarcodes(bindings);
        }

        /// <summary>
        /// 拼板绑定：把扫描的产品条码绑定到拼板码（拼板码已绑定、条码已绑定到拼板时不保存）
        /// </summary>
        public virtual EntityList<PanelAndBarcode> BindPanelBarcodes(string panelCode, double workOrderId, List<string> sns)
        {
            if (string.IsNullOrWhiteSpace(panelCode)) throw new ValidationException("拼板码不能为空".L10N());
            // A null list is treated as empty, which then fails the no-barcode check below with a
            // validation error.
            var codes = (sns ?? new List<string>()).Where(p => !string.IsNullOrWhiteSpace(p)).Distinct().ToList();
            if (codes.Count == 0) throw new ValidationException("拼板[{0}]没有扫描条码".L10nFormat(panelCode));
            // Any existing row for this panel blocks the call, so barcodes cannot be added to a
            // panel that is already bound.
            if (Query<PanelAndBarcode>().Where(p => p.PanelCode == panelCode).Count() > 0)
                throw new ValidationException("拼板[{0}]已绑定".L10nFormat(panelCode));
            // Only the first conflicting binding found is reported, even when several scanned
            // barcodes are already bound.
            var bound = codes.SplitContains((List<string> batch) => Query<PanelAndBarcode>().Where(p => batch.Contains(p.SN)).ToList()).FirstOrDefault();
            if (bound != null) throw new ValidationException("条码[{0}]已绑定拼板[{1}]".L10nFormat(bound.SN, bound.PanelCode));
            var bindings = new EntityList<PanelAndBarcode>();
            foreach (var sn in codes)
                bindings.Add(new PanelAndBarcode { PanelCode = panelCode, SN = sn, WorkOrderId = workOrderId, Qty = 1 });
            // All rows go to the repository in one Save call, and the same list is returned.
            RepositoryFactory.Save(bindings);
            return bindings;
        }

        /// <summary>
        /// 报废绑定记录中的产品条码（已报废的不再保存）
        /// </summary>
        protected virtual void ScrapBoundBarcodes(IEnumerable<PanelAndBarcode> bindings)
        {
            // Bindings with a blank SN are ignored, and a barcode bound twice is scrapped once.
            var sns = bindings.Select(p => p.SN).Where(p => !string.IsNullOrWhiteSpace(p)).Distinct().ToList();
            if (sns.Count == 0) return;
            var barcodes = new EntityList<Barcode>();
            foreach (var barcode in Resolve<BarcodeController>().GetBarcodesBySns(sns))
            {
                // Barcodes already scrapped are skipped so they are not saved again. With three
                // bound barcodes of which one is already scrapped, two are saved.
                if (barcode.IsScraped) continue;
                barcode.IsScraped = true;
                barcodes.Add(barcode);
            }
            // Nothing is saved when every bound barcode was already scrapped.
            if (barcodes.Count > 0) RepositoryFactory.Save(barcodes);
        }
    }
}
