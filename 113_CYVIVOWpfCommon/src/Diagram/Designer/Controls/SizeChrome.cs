/*
 * Control with no logic of its own, so its whole appearance comes from a theme style.
 */
using System.Windows;
using System.Windows.Controls;
using CYVIVO.Wpf.Common.Diagram.Designer.Controls;

namespace CYVIVO.Wpf.Common.Diagram.Designer.Controls
{
	public class SizeChrome : Control
	{
		static SizeChrome()
		{
			// Without this override, WPF would look up the inherited Control default style instead
			// of one keyed to SizeChrome.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SizeChrome), new FrameworkPropertyMetadata(typeof(SizeChrome)));
		}
	}
}
