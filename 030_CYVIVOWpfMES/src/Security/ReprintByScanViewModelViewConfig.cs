/*
 * Lays out the reprint-by-scan detail form on a four-column grid, where the scanned barcode takes
 * a whole row and the four label flags share the next row.
 */
using CYVIVO;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.MES.Security
{
    /// <summary>
    /// 补打印视图配置类
    /// </summary>
    public class ReprintByScanViewModelViewConfig : WPFViewConfig<ReprintByScanViewModel>
    {
        /// <summary>
        /// 明细视图配置
        /// </summary>
        protected override void ConfigDetailsView()
        {
            // Four columns let the four colSpan 1 fields fill exactly one row.
            this.View.HasDetailColumnsCount(4);
            this.View.Property(e => e.Label).Show().ShowInDetail(colSpan: 4);
            this.View.Property(e => e.BottomBarcode).Show().ShowInDetail(colSpan: 1);
            this.View.Property(e => e.OutPackageBarcode).Show().ShowInDetail(colSpan: 1);
            this.View.Property(e => e.ProductCertBarcode).Show().ShowInDetail(colSpan: 1);
            this.View.Property(e => e.WarrantyCard).Show().ShowInDetail(colSpan: 1);
        }
    }
}
