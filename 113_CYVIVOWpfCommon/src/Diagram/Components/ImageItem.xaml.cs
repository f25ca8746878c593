/*
 * Diagram image component: the constructor loads its XAML, then calls UseProperty with
 * ImageProperty.
 */
using System.Windows.Controls;
using CYVIVO.Wpf.Common.Diagram.Designer;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
	[DesignerIgnore]
	public partial class ImageItem : ComponentItem
	{
		public ImageItem()
		{
			InitializeComponent();
			UseProperty<ImageProperty>();
		}


	}
}
