/*
 * Adds the No property to the final inspection bill's selection view, on top of the base
 * configuration.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.FinInspBills;

namespace CYVIVO.Wpf.MES.WIP.Repairs
{
	[CompiledPropertyDeclarer]
	internal class FinInspBillViewConfig : WPFViewConfig<FinInspBill>
	{
		protected override void ConfigSelectionView()
		{
			base.ConfigSelectionView();
			View.Property(p => p.No);
		}
	}
}
