/*
 * Configures the method metadata list view: name, method, return type, modifier and declaring type
 * columns, in order from 1, each with a fixed width.
 */
using CYVIVO.Mda.Metadatas.Controllers;

namespace CYVIVO.Wpf.Mda.Controllers
{
	class MethodMetadataViewConfig : CYVIVO.WPFViewConfig<MethodMetadata>
	{
		protected override void ConfigListView()
		{
			using (this.View.OrderProperties(1))
			{
				this.View.Property(p => p.Name).ShowInList(200);
				this.View.Property(p => p.Method).ShowInList(150);
				this.View.Property(p => p.ReturnType).ShowInList(150);
				this.View.Property(p => p.Modifier).ShowInList(80);
				this.View.Property(p => p.DeclareType).ShowInList(250);
			}
		}
	}
}
