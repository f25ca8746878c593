/*
 * Provides the editor for a number-rule detail's Config text. The editor is a right-docked button
 * edit that cannot be typed into, and a click on its button or a double-click on it opens a
 * dialog. The dialog shows a details view of the config object that belongs to the barcode
 * algorithm resolved for the detail's segment, filled from the detail's current Config string. On
 * OK, the edited object's ToString() output becomes the new Config and property-change
 * notifications are raised for the detail. Any exception on that path is shown as an alert.
 */
using DevExpress.Xpf.Editors;
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Editors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CYVIVO.Wpf.Common.NumberRules
{
    public class BarcodeConfigEditor : PropertyEditor<BarcodeConfigEditorConfig>
    {
        public const string EditorName = "BarcodeConfigEditor";
        protected override FrameworkElement CreateEditingElement()
        {
            var panel = new DockPanel();

            var dropApps = new ButtonInfo();
            dropApps.GlyphKind = GlyphKind.NextPage;

            ButtonEdit popup = new ButtonEdit();
            popup.IsTextEditable = false;
            popup.AllowDefaultButton = false;
            popup.Padding = new Thickness(0);
            popup.SetValue(DockPanel.DockProperty, System.Windows.Controls.Dock.Right);
            popup.Buttons.Add(dropApps);

            dropApps.Click += (o, e) =>
            {
                PopupSelection();
            };

            // The button edit is left out of keyboard tab order, so the editor is reached only
            // with the mouse.
            KeyboardNavigation.SetIsTabStop(popup, false);

            panel.Children.Add(popup);

            popup.MouseDoubleClick += (o, e) =>
            {
                PopupSelection();
            };

            ResetBinding(popup);
            // Raising property-change events lets the grid pick up Config after the dialog writes
            // it straight to the detail.
            this.RaisePropertyChangeEvents = true;
            return panel;
        }
        protected override DependencyProperty BindingProperty()
        {
            return TextEdit.TextProperty;
        }

        protected void PopupSelection()
        {
            try
            {
                NumberRuleDetail detail = Context.CurrentObject.CastTo<NumberRuleDetail>();
                // Without a segment no barcode algorithm can be resolved, so the user gets an
                // instant message and no dialog opens.
                if (detail.Segment == null)
                {
                    ClientRuntime.MessageService.ShowInstantMessage("请先选择条码段".L10N(), "提示", 5);
                    return;
                }

                // The segment decides the algorithm, and so the config type and the fields the
                // dialog's details view shows.
                ICodeAlgorithm algorithm = AppRuntime.Service.Resolve<NumberRuleController>().GetBarcodeAlgorithm(detail.Segment);
                UITemplate template = new DetailsUITemplate(algorithm.Context.Config.GetType(), "DetailsView");
                var contral = template.CreateUI();
                // The config is filled from the stored string before it is handed to the view, so
                // the dialog opens with the saved values and not with defaults.
                algorithm.Context.Config.Initialize(detail.Config);
                contral.MainView.Data = algorithm.Context.Config;

                Action<IDialogContent> buildWindow = (IDialogContent w) =>
                {
                    w.Title = "配置";
                    w.MinHeight = 200;
                    w.MinWidth = 400;

                    w.Width = 400;
                    w.Height = 220;

                    w.Closing += (sender, e) =>
                    {
                    };
                };
                var result = ClientRuntime.Workbench.ShowDialog(contral, buildWindow);
                if (result == UIDialogResult.OK)
                {
                    // The stored format is whatever the config type's ToString() produces, and the
                    // next Initialize call must be able to read it back.
                    detail.Config = contral.MainView.Data.ToString();
                    detail.NotifyAllPropertiesChanged();
                }
            }
            catch (Exception ex)
            {
                // Failures from resolving, building or showing the dialog are reported to the user
                // and are not passed up to the grid.
                ex.Alert();
            }
        }
    }

    public class BarcodeConfigEditorConfig : BaseEditorConfig
    {

    }
}
