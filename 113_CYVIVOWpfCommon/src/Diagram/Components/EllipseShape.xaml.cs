/*
 * Diagram ellipse component: the constructor loads its XAML, then calls UseProperty with
 * EllipseShapeProperty.
 */
using System.Windows.Controls;
using CYVIVO.Wpf.Common.Diagram.Designer;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
	[DesignerIgnore]
	public partial class EllipseShape : ComponentItem
	{

		public EllipseShape()
		{
			InitializeComponent();
			UseProperty<EllipseShapeProperty>();
		}
	}
}
