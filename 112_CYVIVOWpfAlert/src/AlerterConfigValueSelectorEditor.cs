/*
 * A property editor for an alerter's Config text: a read-only text box with a search button beside
 * it. The button or a double-click opens a dialog built from the config object of the alerter's
 * alert plug. The dialog is filled from the current Config string and validated when closed with
 * OK. The config's ToString result is then written back to the alerter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CYVIVO.Alert;
using CYVIVO.Common.Alert;
using CYVIVO.MetaModel.View;
using CYVIVO.Services;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Windows;

namespace CYVIVO.Wpf.Alert
{
	//编辑器
	public class AlerterConfigValueSelectorEditor : PropertyEditor<EditorConfig>
	{
		/// <summary>
		/// Module registers this editor type under this name, and AlerterViewConfig requests it for
		/// the Config property.
		/// </summary>
		public const string EditorName = "SMESAlerterConfigValueSelectorEditor";

		protected override FrameworkElement CreateEditingElement()
		{
			var grid = new DockPanel();
			var buttonedit = new System.Windows.Controls.Button();
			buttonedit.SetResourceReference(FrameworkElement.StyleProperty, "ImageButtonBaseStyle");
			buttonedit.Padding = new Thickness(0);
			// Binding the width to the button's own ActualHeight keeps the button square at any
			// row height.
			buttonedit.SetBinding(FrameworkElement.WidthProperty, new Binding("ActualHeight") { RelativeSource = RelativeSource.Self });
			buttonedit.Content = IconManager.GetPackIcon("Search", 16, 16);
			buttonedit.SetValue(DockPanel.DockProperty, System.Windows.Controls.Dock.Right);
			buttonedit.Click += (s, e) =>
			{
				this.PopupSelection();
			};
			KeyboardNavigation.SetIsTabStop(buttonedit, false);

			grid.Children.Add(buttonedit);
			var textEditor = new System.Windows.Controls.TextBox
			{
				AcceptsReturn = false,
				TextWrapping = TextWrapping.Wrap,
				VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
				Name = Meta.Name,
				IsReadOnly = true
			};

			textEditor.MouseDoubleClick += (o, e) => { this.PopupSelection(); };

			ResetBinding(textEditor);
			grid.Children.Add(textEditor);
			SetAutomationElement(textEditor);
			RaisePropertyChangeEvents = true;
			return grid;
		}

		protected override DependencyProperty BindingProperty()
		{
			return TextBox.TextProperty;
		}

		protected void PopupSelection()
		{
			try
			{
				// CastTo expects the edited object to be an Alerter. With no alert plug chosen, a
				// message is shown and no dialog opens. Any exception here or below is reported
				// through ex.Alert in the catch.
				Alerter alerter = Context.CurrentObject.CastTo<Alerter>();
				if (alerter.AlertPlug == null)
				{
					ClientRuntime.MessageService.ShowMessage(@"请先选择预警模块".L10N());
					return;
				}
				IAlert alertPlug = AppRuntime.Service.Resolve<AlertController>().GetAlertPlugDll(alerter.AlertPlug);
				// The view is built for the plug config's runtime type. The config is then loaded
				// from the alerter's stored string before it becomes the view data, so the dialog
				// opens with the current settings.
				var view = AutoUI.ViewFactory.CreateDetailView(alertPlug.Context.Config.GetType(), "DetailsView");
				alertPlug.Context.Config.Initialize(alerter.Config);
				view.Data = alertPlug.Context.Config;
				var detailView = view.Control;
				detailView.VerticalAlignment = VerticalAlignment.Top;

				StackPanel stackPanel = new StackPanel();
				stackPanel.Children.Add(detailView);
				ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString("N"), stackPanel, w =>
				{
					w.Title = view.Meta.Label;
					w.MinHeight = 200;
					w.MinWidth = 400;
					w.Width = 400;
					// Validation runs only when closing with OK, so invalid data keeps the
					// dialog open then.
					w.Closing += (o, e) =>
					{
						if (w.Result != DialogResult.OK)
							return;
						var brokenRules = CYVIVO.Domain.Validation.Validator.Validate(view.Data);
						if (brokenRules.Count > 0)
						{
							ClientRuntime.MessageService.ShowMessage("属性错误：{0}".L10nFormat(brokenRules));
							e.Cancel = true;
						}
						else if (w.Result == DialogResult.OK)
						{
							// ToString serializes the edited config into Config.
							// NotifyAllPropertiesChanged refreshes the bindings so the text box
							// shows the new value.
							alerter.Config = view.Data.ToString();
							alerter.NotifyAllPropertiesChanged();
						}
					};
				});
			}
			catch (Exception ex)
			{
				ex.Alert();
			}
		}
	}
}
