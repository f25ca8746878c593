/*
 * Configures the sub-controller metadata list view to show name, type and assembly columns in
 * order, with widths 150, 250 and 150.
 */
using System;

namespace CYVIVO.Wpf.Mda.Controllers
{
	class SubControllerMetadataViewConfig : CYVIVO.WPFViewConfig<CYVIVO.Mda.Metadatas.Controllers.SubControllerMetadata>
	{
		protected override void ConfigListView()
		{
			using (this.View.OrderProperties(1))
			{
				this.View.Property(p => p.Name).ShowInList(150);
				this.View.Property(p => p.Type).ShowInList(250);
				this.View.Property(p => p.Assembly).ShowInList(150);
			}
		}
	}
}
