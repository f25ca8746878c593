/*
 * Two property editors for JobConfig fields, each of which opens a dialog instead of relying on
 * typing. CronEditor shows the cron text with a settings button, and MethodParameterEditor shows
 * the parameter string in a read-only DevExpress ButtonEdit. In both, clicking the button or
 * double-clicking the field calls PopupSelection. PopupSelection reads the current JobConfig from
 * Context and builds a dialog seeded with the stored value. It writes the result back to that
 * JobConfig only when the workbench dialog returns 0. Any exception raised while the dialog is
 * prepared or handled is shown through Alert instead of escaping the event handler.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Wpf.Editors;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace CYVIVO.Wpf.Schedule.Editor
{
    public class CronEditor : PropertyEditor<BaseEditorConfig>
    {
        public const string EditorName = "ScheduleCronEditor";

        /// <summary>
        /// TextBox.Text is the Text property of the TextBox that CreateEditingElement builds.
        /// </summary>
        protected override DependencyProperty BindingProperty()
        {
            return TextBox.TextProperty;
        }

        protected override FrameworkElement CreateEditingElement()
        {
            DockPanel dockPanel = new DockPanel();

            Button btn = new Button();
            btn.SetResourceReference(FrameworkElement.StyleProperty, "ImageButtonBaseStyle");
            btn.Padding = new Thickness(0);
            // Binding Width to the button's own ActualHeight keeps it square at whatever height
            // the row gives it.
            btn.SetBinding(FrameworkElement.WidthProperty, new Binding("ActualHeight") { RelativeSource = RelativeSource.Self });
            btn.Content = new Image() { Width = 16, Source = new BitmapImage(new Uri("/CYVIVO.WPF;component/images/setting.png", UriKind.RelativeOrAbsolute)) };

            // The button is added before the TextBox, so with the DockPanel's default
            // LastChildFill the TextBox takes all the width left of the button.
            btn.SetValue(DockPanel.DockProperty, System.Windows.Controls.Dock.Right);
            btn.Click += (s, e) => { this.PopupSelection(); };
            // Tab moves focus past the button straight into the text.
            KeyboardNavigation.SetIsTabStop(btn, false);


            dockPanel.Children.Add(btn);

            TextBox textBox = new TextBox()
            {
                AcceptsReturn = false,
                TextWrapping = TextWrapping.Wrap,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Name = Meta.Name
            };

            // Double-click is a second way into the same dialog as the button.
            textBox.MouseDoubleClick +=(o,e)=>{ this.PopupSelection();  };

            ResetBinding(textBox);

            dockPanel.Children.Add(textBox);
            SetAutomationElement(textBox);
            this.RaisePropertyChangeEvents = true;

            return dockPanel;
        }

        private void PopupSelection()
        {
            try
            {
                // The editor assumes the edited object is a JobConfig; an exception thrown here is
                // caught below and alerted.
                var vm = Context.CurrentObject.CastTo<JobConfig>();

                var uc = new UC_QuartzCron();
                // UC_QuartzCron is a Windows Forms control, so it needs a WindowsFormsHost to sit
                // inside the WPF panel.
                var host = new System.Windows.Forms.Integration.WindowsFormsHost();
                host.Child = uc;
                // The picker is seeded only when an expression already exists; an empty value
                // leaves the control at its own defaults.
                if (vm.CronExpression.IsNotEmpty())
                {
                    uc.SetCron(vm.CronExpression);
                }

                StackPanel panel = new StackPanel()
                {
                    Children = { host  }
                };

                // A new GUID gives each dialog a unique key. Only a result of 0 writes the
                // expression back; any other result leaves CronExpression unchanged.
                if(ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), panel, (w) =>
                {
                    w.Title = "生成表达式";
                    w.MinHeight = 200;
                    w.MinWidth = 400;
                    w.Width = 900;
                    w.Height = 700;
                }) == 0)
                {
                    // The value is set on the JobConfig itself, not on the TextBox, and the Text
                    // binding then shows it.
                    vm.CronExpression = uc.CronExpress;
                }
            }
            catch (Exception ex)
            {
                ex.Alert();
            }
        }
    }

    public class MethodParameterEditor : PropertyEditor<MethodParameterEditorConfig>
    {
        public const string EditorName = "ScheduleMethodParameterEditor";

        protected override DependencyProperty BindingProperty()
        {
            // ButtonEdit derives from DevExpress TextEditBase, so this binds the edit's displayed
            // text.
            return DevExpress.Xpf.Editors.TextEditBase.TextProperty;
        }

        protected override FrameworkElement CreateEditingElement()
        {
            DockPanel dockPanel = new DockPanel();

            var btn = new DevExpress.Xpf.Editors.ButtonInfo();
            btn.GlyphKind = DevExpress.Xpf.Editors.GlyphKind.Ellipsis;


            // IsTextEditable false means the value changes only through the dialog.
            // AllowDefaultButton false leaves the ellipsis button as the only button.
            DevExpress.Xpf.Editors.ButtonEdit edit = new DevExpress.Xpf.Editors.ButtonEdit() {
                IsTextEditable = false, AllowDefaultButton = false, Padding = new Thickness(0) };
           
            // As the panel's only, and so last, child, the edit fills the panel whatever this dock
            // value is.
            edit.SetValue(DockPanel.DockProperty, System.Windows.Controls.Dock.Right);
            edit.Buttons.Add(btn);
            btn.Click += (o, e) => { this.PopupSelection(); };
            KeyboardNavigation.SetIsTabStop(edit, false);

            dockPanel.Children.Add(edit);

            edit.MouseDoubleClick += (o, e) => { this.PopupSelection(); };

            ResetBinding(edit);
            this.RaisePropertyChangeEvents = true;

            return dockPanel;
        }

        protected  void PopupSelection()
        {
            try
            {
                var vm = Context.CurrentObject.CastTo<JobConfig>();
                // The parameter type comes from the job class, so without a JobClass there is
                // nothing to build; the user gets a 5-second message instead.
                if(vm.JobClass.IsNullOrEmpty())
                {
                    ClientRuntime.MessageService.ShowInstantMessage("请先选择任务类库".L10N(), "提示", 5);
                    return;
                }

                // JobClass is resolved by name to a type. Its JobAttribute.ParameterType decides
                // both the detail view and the parameter object created below.
                JobAttribute jobAttribute= System.Type.GetType(vm.JobClass).GetCustomAttribute<JobAttribute>();
                var detailView = AutoUI.ViewFactory.CreateDetailView(jobAttribute.ParameterType, "DetailsView");
                var control = detailView.Control;
                control.VerticalAlignment = VerticalAlignment.Top;

                StackPanel panel = new StackPanel()
                {
                    Children = { control }
                };

                // The `as` cast yields null when the parameter type is not a JobParameter, which
                // skips Initialize.
                var pVm= System.Activator.CreateInstance(jobAttribute.ParameterType) as JobParameter;
                // Existing parameter text is loaded into the new object so the dialog opens on the
                // current values; an empty Parameter leaves the object's defaults.
                if(pVm !=null && vm.Parameter.IsNotEmpty())
                {
                    pVm.Initialize(vm.Parameter);
                }

                detailView.Data = pVm;


                if (ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), panel, (w) =>
                {
                    w.Title = "参数设置";
                    w.MinHeight = 200;
                    w.MinWidth = 400;
                    w.Width = 400;
                    // The height is derived from the detail view's metadata, so longer parameter
                    // forms get taller dialogs.
                    w.Height = Wpf.Common.DialogHelper.GetHeight(detailView.Meta) ;
                }) == 0)
                {
                    // The edited object is stored back as a string through its ToString, the same
                    // text Initialize reads when the dialog next opens.
                    vm.Parameter = detailView.Data.ToString();
                }
            }
            catch (Exception ex)
            {
                ex.Alert();
            }
        }
    }

    /// <summary>
    /// Adds no settings of its own; it exists as the config type parameter for
    /// MethodParameterEditor.
    /// </summary>
    public class MethodParameterEditorConfig : BaseEditorConfig
    {
        public MethodParameterEditorConfig()
            : base()
        {

        }
    }
}
