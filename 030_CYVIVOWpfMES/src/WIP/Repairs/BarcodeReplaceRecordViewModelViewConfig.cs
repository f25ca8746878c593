/*
 * Shows barcode replacement records as a read-only grid with no commands: new barcode, old
 * barcode, replacement time and operator, in that order.
 */
using CYVIVO.Domain;

namespace CYVIVO.Wpf.MES.WIP.Repairs
{
	internal class BarcodeReplaceRecordViewModelViewConfig : WPFViewConfig<BarcodeReplaceRecordViewModel>
	{
		protected override void ConfigView()
		{
			base.ConfigView();
		}
		protected override void ConfigListView()
		{
			View.ClearCommands(true);
			using (View.OrderProperties())
			{
				View.Property(p => p.NewBarcode).Readonly().Show(ShowInWhere.All);
				View.Property(p => p.OldBarcode).Readonly().Show(ShowInWhere.All);
				View.Property(p => p.ReplaceTime).Readonly().Show(ShowInWhere.All);
				View.Property(p => p.Operator).Readonly().Show(ShowInWhere.All);
			}
		}
	}
}
