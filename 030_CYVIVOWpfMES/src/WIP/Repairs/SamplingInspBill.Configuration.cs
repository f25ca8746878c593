/*
 * Configures the sampling inspection bill selection view, keeping the base setup and adding the No
 * property.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.PQC;
using CYVIVO.PQC.SamplingInspBills;

namespace CYVIVO.Wpf.MES.WIP.Repairs
{
    [CompiledPropertyDeclarer]
    class SamplingInspBillViewConfig : WPFViewConfig<SamplingInspBill>
    {
        protected override void ConfigSelectionView()
        {
            base.ConfigSelectionView();
            View.Property(p => p.No);
        }
    }
}
