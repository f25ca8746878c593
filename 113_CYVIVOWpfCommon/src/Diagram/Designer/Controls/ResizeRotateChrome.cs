using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Common.Diagram.Designer.Controls
{
	/// <summary>
	/// The resize and rotate handles drawn over a designer item (its theme style holds the thumbs).
	/// </summary>
	public class ResizeRotateChrome : Control
	{
		static ResizeRotateChrome()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ResizeRotateChrome), new FrameworkPropertyMetadata(typeof(ResizeRotateChrome)));
		}
	}
}
