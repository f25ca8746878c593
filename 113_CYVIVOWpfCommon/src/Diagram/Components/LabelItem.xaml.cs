/*
 * Diagram label component; its constructor loads XAML, then calls UseProperty with
 * LabelItemProperty.
 */
using CYVIVO.Wpf.Common.Diagram.Designer;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
	[DesignerIgnore]
	public partial class LabelItem : ComponentItem
	{
		public LabelItem()
		{
			InitializeComponent();
			UseProperty<LabelItemProperty>();
		}
	}
}
