/*
 * Fills a lookup editor with the output properties of the other components on the same canvas
 * whose type fits one input property, and binds the editor two-way to that input property. The
 * work is done once, on the first Loaded event. The property name comes from the
 * PropertyEditorBinder attached value, and the data context is expected to be a
 * ComponentParameter.
 */
using DevExpress.Xpf.Grid.LookUp;
using CYVIVO.Wpf.Common.Diagram.Designer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Grid;
using CYVIVO;
using CYVIVO.Reflection;
using CYVIVO.Wpf;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Markup;

namespace CYVIVO.Wpf.Common.Diagram
{
	/// <summary>
	/// InputPropertyEditor.xaml 的交互逻辑
	/// </summary>
	public partial class InputPropertyEditor : UserControl
	{
		/// <summary>
		/// Loaded can fire again when the control is re-added to the visual tree. This flag keeps
		/// the binding and the list from being built twice.
		/// </summary>
		private bool isLoad;

		public InputPropertyEditor()
		{
			InitializeComponent();
			Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (!isLoad) {
				isLoad = true;
				var parameter = DataContext as ComponentParameter;
				string propertyName = PropertyEditorBinder.GetPropertyName(this);

				// The binding path is relative to the DataContext, so edits write straight to the
				// named property of the parameter.
				lookUpEdit.SetBinding(
					DevExpress.Xpf.Editors.BaseEdit.EditValueProperty,
								new Binding(propertyName) { Mode = BindingMode.TwoWay });

				// Used both to find the hosting canvas and to leave the item's own outputs out of
				// the list.
				var componentItem = parameter.Input.Item;

				var canvas = componentItem.GetLogicalParent<System.Windows.Controls.Canvas>();

				var models = new List<ComponentOutputModel>();

				var propertyType = parameter.Input.GetType().GetProperty(propertyName).PropertyType;

				canvas.Children.OfType<DesignerItem>().ForEach((p) => {
					// Reference comparison excludes the component that owns this input.
					if (p.Content is IComponentItem component && component != componentItem) {

						IComponentOutput componentOutput = ((IComponentItem)p.Content).Output;

						if (componentOutput != null) {
							var soruceItemType = p.Content.GetType().GetTypeWithoutDynamicProxy();

							var typeName = soruceItemType.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? soruceItemType.Name;

							TypeDescriptor.GetProperties(componentOutput.GetType()).OfType<PropertyDescriptor>().ForEach((pd) => {
								// Only outputs assignable to the input property's type are
								// offered. An input of type object accepts every output property.
								if (pd.PropertyType.IsSubclassOf(propertyType) || propertyType.IsAssignableFrom(pd.PropertyType)) {
									models.Add(new ComponentOutputModel() {
										Key = pd.Name + ":" + soruceItemType.GetQualifiedName(),
										SourceItem = typeName,
										Name = pd.DisplayName ?? pd.Name
									});
								}
							});
						}
					}
				});

				lookUpEdit.ItemsSource = models;
			}
		}
	}



	public class ComponentOutputModel : IEquatable<ComponentOutputModel>
	{
		public string Key
		{
			get; set;
		}

		public string SourceItem
		{
			get; set;
		}

		public string Name
		{
			get; set;
		}

		/// <summary>
		/// Compares the three strings by value. A null argument is never equal.
		/// </summary>
		public bool Equals(ComponentOutputModel other)
		{
			if (other is null)
				return false;
			return object.ReferenceEquals(this, other) || (Key == other.Key && SourceItem == other.SourceItem && Name == other.Name);
		}
	}
}
