/*
 * Displays a saved diagram read from XML. It moves each component out of its designer wrapper onto
 * the diagram canvas and keeps the component's designed size and position in two attached
 * properties. Open empties both lists, reads the design width, height and stretch mode, and
 * rebuilds the canvas children. It then queues a background pass that runs every loaded component.
 * On each resize the stored design values are mapped to the current size according to the stretch
 * mode, so rescaling starts from the saved layout rather than from the previous resize.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;
using Newtonsoft.Json;
using CYVIVO;
using static CYVIVO.AppRuntime;
using CYVIVO.Reflection;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Common.Diagram;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;

namespace CYVIVO.Wpf.Common.Diagram
{
	/// <summary>
	/// DiagramViewer.xaml 的交互逻辑
	/// </summary>
	public partial class DiagramViewer : UserControl
	{
		/// <summary>
		/// Holds a component's position as read from the saved layout, in design units. The resize
		/// handler reads it to recompute the on-screen position.
		/// </summary>
		public static readonly DependencyProperty ComponentLocationProperty =
			DependencyProperty.RegisterAttached("ComponentLocation", typeof(Point), typeof(DiagramViewer), new FrameworkPropertyMetadata());

		/// <summary>
		/// Holds a component's size as read from the saved layout, in design units. The resize
		/// handler reads it to recompute width and height.
		/// </summary>
		public static readonly DependencyProperty ComponentSizeProperty =
			DependencyProperty.RegisterAttached("ComponentSize", typeof(Size), typeof(DiagramViewer), new FrameworkPropertyMetadata());

		/// <summary>
		/// Open fills this with one entry per loaded component, in the same order as
		/// ComponentItems.
		/// </summary>
		public List<ComponentProperty> Propertys { get; private set; }


		public List<ComponentItem> ComponentItems { get; private set; }

		public void Refresh()
		{
			// Queued at Background priority, so the refresh runs after pending higher-priority
			// dispatcher work. Null entries are skipped.
			Dispatcher.BeginInvoke(new Action(() =>
			{
				foreach (var item in ComponentItems) {
					item?.Refresh();
				}
			}), DispatcherPriority.Background);
		}

		public Designer.DiagramCanvas DiagramCanvas
		{
			get
			{
				return Diagram;
			}
		}

		public DiagramViewer()
		{
			this.InitializeComponent();

			this.Propertys = new List<ComponentProperty>();

			this.ComponentItems = new List<ComponentItem>();

			// Rescaling is driven by this control's size changes. With stretch mode None the
			// handler changes nothing.
			this.SizeChanged += this.DiagramControl_SizeChanged;
		}

		private void DiagramControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (this.Diagram.Stretch == Designer.StretchMode.Fill) {
				foreach (var componentItem in this.ComponentItems) {
					var designerSize = GetComponentSize(componentItem);
					var designerLocation = GetComponentLocation(componentItem);

					// Fill stretches each axis on its own. With a design width of 500 and an
					// actual width of 1000, an item 100 wide becomes 200 and one at X 50 moves to
					// 100.
					componentItem.Width = designerSize.Width / this.Diagram.DesignWidth * this.Diagram.ActualWidth;
					componentItem.Height = designerSize.Height / this.Diagram.DesignHeight * this.Diagram.ActualHeight;

					Canvas.SetLeft(componentItem, designerLocation.X / this.Diagram.DesignWidth * this.Diagram.ActualWidth);
					Canvas.SetTop(componentItem, designerLocation.Y / this.Diagram.DesignHeight * this.Diagram.ActualHeight);
				}
			}
			else if (this.Diagram.Stretch == Designer.StretchMode.Scale) {
				var ws = this.ActualWidth / this.Diagram.DesignWidth;
				var hs = this.ActualHeight / this.Diagram.DesignHeight;
				var scale = this.Diagram.RenderTransform as ScaleTransform;
				// An existing ScaleTransform is reused. Any other kind of transform is replaced by
				// a new one.
				if (scale == null)
					this.Diagram.RenderTransform = scale = new ScaleTransform();

				// Scale applies one uniform factor, the larger ratio, and shrinks the other axis
				// in local units so the layout still fits. Example: a 500×500 design in a 1000×600
				// control gives ws 2 and hs 1.2, so the scale is 2 and widths stay as designed. A
				// 100-high item gets 100/500×600/2 = 60 local units, which render as 120, matching
				// 600/500.
				if (ws > hs) {
					scale.ScaleX = ws;
					scale.ScaleY = ws;

					foreach (var componentItem in this.ComponentItems) {
						var designerSize = GetComponentSize(componentItem);
						var designerLocation = GetComponentLocation(componentItem);

						componentItem.Width = designerSize.Width;
						componentItem.Height = designerSize.Height / this.Diagram.DesignHeight * this.ActualHeight / ws;

						Canvas.SetLeft(componentItem, designerLocation.X);
						Canvas.SetTop(componentItem, designerLocation.Y / this.Diagram.DesignHeight * this.ActualHeight / ws);
					}
				}
				else {
					// Mirror case: the height ratio wins, heights and Y stay as designed, and
					// widths and X are compressed.
					scale.ScaleX = hs;
					scale.ScaleY = hs;

					foreach (var componentItem in this.ComponentItems) {
						var designerSize = GetComponentSize(componentItem);
						var designerLocation = GetComponentLocation(componentItem);

						componentItem.Width = designerSize.Width / this.Diagram.DesignWidth * this.ActualWidth / hs;
						componentItem.Height = designerSize.Height;

						// This line divides this control's ActualWidth, as the width above
						// does.
						Canvas.SetLeft(componentItem, designerLocation.X / this.Diagram.DesignWidth * this.ActualWidth / hs);
						Canvas.SetTop(componentItem, designerLocation.Y);
					}
				}
			}
		}

		public static void SetComponentLocation(DependencyObject obj, Point value)
		{
			obj.SetValue(ComponentLocationProperty, value);
		}
		public static Point GetComponentLocation(DependencyObject obj)
		{
			return (Point)obj.GetValue(ComponentLocationProperty);
		}

		public static void SetComponentSize(DependencyObject obj, Size value)
		{
			obj.SetValue(ComponentSizeProperty, (object)value);
		}
		public static Size GetComponentSize(DependencyObject obj)
		{
			return (Size)obj.GetValue(ComponentSizeProperty);
		}

		/// <summary>
		/// Replaces the current content with the diagram in xml. Both lists are emptied first, so
		/// calling it again does not pile up components. A missing Width or Height attribute gives
		/// 500, and a missing Stretch attribute gives None.
		/// </summary>
		public void Open(string xml)
		{
			Propertys.Clear();

			ComponentItems.Clear();

			if (XElement.Parse(xml) is XElement xe) {
				Diagram.DesignWidth = xe.Attribute("Width")?.Value.ConvertTo<double>(500, true) ?? 500;

				Diagram.DesignHeight = xe.Attribute("Height")?.Value.ConvertTo<double>(500, true) ?? 500;

				Diagram.Stretch = xe.Attribute("Stretch")?.Value.ConvertTo<Designer.StretchMode>(Designer.StretchMode.None, true) ?? Designer.StretchMode.None;

				Diagram.Children.Clear();

				foreach (XElement xml1 in xe.Elements("DesignerItems").Elements("DesignerItem")) {
					try {
						// A missing or malformed ID throws here. The catch alerts, logs and moves
						// on, so one bad entry does not stop the rest of the load.
						var id = new Guid(xml1.Element("ID").Value);

						var childItem = Diagram.DeserializeDesignerItem(xml1, id, 0, 0);

						// Designer items whose content is not a ComponentItem are not added to the
						// canvas.
						if (childItem.Content is ComponentItem component) {
							Propertys.Add(((IComponentItem)component).ComponentProperty);
							ComponentItems.Add(component);

							Canvas.SetLeft(component, Canvas.GetLeft(childItem));
							Canvas.SetTop(component, Canvas.GetTop(childItem));
							Canvas.SetZIndex(component, Canvas.GetZIndex(childItem));

							component.Width = childItem.Width;
							component.Height = childItem.Height;
							component.RenderTransform = childItem.RenderTransform;

							// Records the unscaled design size and position, which the resize
							// handler later scales from.
							SetComponentSize(component, new Size(childItem.Width, childItem.Height));
							SetComponentLocation(component, new Point(Canvas.GetLeft(childItem), Canvas.GetTop(childItem)));

							// Fill only adjusts the size here, using the diagram's Width and
							// Height; the position keeps its design values.
							if (Diagram.Stretch == Designer.StretchMode.Fill) {
								component.Width = childItem.Width / Diagram.DesignWidth * Diagram.Width;
								component.Height = childItem.Height / Diagram.DesignHeight * Diagram.Height;
							}

							// A WPF element can have only one logical parent, so the component is
							// detached from its designer item before it is added to the canvas.
							childItem.Content = null;

							Diagram.Children.Add(component);
						}
					}
					catch (Exception ex) {
						ex.Alert();

						Logger.Error(ex);
					}
				}

				Diagram.InvalidateVisual();

				// Deferred at Background priority so the pass comes after higher-priority
				// dispatcher work, such as layout and rendering of the new children.
				Dispatcher.BeginInvoke(new Action(() =>
				{

					var arguments = new ComponentArguments();
					foreach (var componentItem in this.ComponentItems) {
						if (componentItem is ComponentItem Item) {
							if (Item.Parameter != null)
								arguments.Add(Item.Parameter);
							if (((IComponentItem)Item).Output != null)
								arguments.Add(((IComponentItem)Item).Output);
						}
					}

					// Each loaded component is run once, in load order.
					foreach (ComponentItem componentItem in this.ComponentItems) {
						if (componentItem is ComponentItem Item) {
							Item.Run();
						}
					}
				}), DispatcherPriority.Background);
			}
		}
	}
}
