/*
 * Shows a modal password-retrieval dialog and sends a recovered password through the retrieval
 * method the user picks. The main detail view edits a RetrievePwdViewModel. Whenever its PushPlug
 * changes, the panel swaps in an extra detail view built from the view model that
 * IRetrievePasswordProvider returns for that method. Pressing OK validates the account, method and
 * extra data with the provider and shows the provider's SendPwd result.
 * RetrievePwdViewModelViewConfig supplies the combo box listing the available methods.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Rbac.Security;
using CYVIVO.AutoUI;
using CYVIVO.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using DevExpress.Xpf.Core;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Wpf.Controls;
using CYVIVO.Wpf.Editors;
using System.Windows.Controls.Primitives;

namespace CYVIVO.Wpf.Rbac.Security
{
    public class RetrievePwd
    {
        public static void Execute()
        {
            IRetrievePasswordProvider pwdProvider = AppRuntime.Service.Resolve<IRetrievePasswordProvider>();
            StackPanel panel = new StackPanel() {Orientation = Orientation.Vertical };
            DetailLogicalView baseView = ViewFactory.CreateDetailView(typeof(RetrievePwdViewModel), "DetailsView", null);
            RetrievePwdViewModel mainVm = new RetrievePwdViewModel();
            baseView.Data = mainVm;
            UIElement addition = null;
            ViewModel additionVm = null;
            // The handler shares addition and additionVm with the OK handler, so OK reads
            // whichever extra view model is current when it runs.
            mainVm.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == RetrievePwdViewModel.PushPlugProperty.Name)
                {
                    // The previous extra view is removed first. Clearing the method after one was
                    // shown leaves no extra view and skips asking the provider.
                    if (addition != null)
                    {
                        panel.Children.Remove(addition);
                        addition = null;
                        if (mainVm.PushPlug == null)
                            return;
                    }
                    additionVm = pwdProvider.GetAddition(mainVm.PushPlug);
                    DetailLogicalView view = ViewFactory.CreateDetailView(additionVm.GetType(), "DetailsView", null);
                    view.Data = additionVm;
                    addition = view.Control;
                    panel.Children.Add(addition);
                }
            };

            panel.Children.Add(baseView.Control);
            
            DXDialog window = new DXDialog() { Width = 400, Height = 220, Title= "找回密码", ResizeMode = ResizeMode.CanResize,Content = panel,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };
            window.Loaded += (o, e) =>
            {
                window.OkButton.Content = "确定".L10N();
                window.CancelButton.Content = "取消".L10N();
            };
            // Any exception, including the ValidationException for a missing method, is shown, and
            // the dialog stays open because e.Cancel is set.
            window.OkButtonClick += (o, e) => {
                try
                {
                    if (mainVm.PushPlug == null)
                        throw new ValidationException("未选择找回方式");
                    pwdProvider.Validate(mainVm.Account, mainVm.PushPlug, additionVm);
                    MessageBox.Show(pwdProvider.SendPwd(mainVm.Account, additionVm, mainVm.PushPlug));
                }
                catch (Exception ex)
                {
                    // When the client connects to data directly the top-level message is shown;
                    // otherwise the innermost exception's message is shown.
                    MessageBox.Show(AppRuntime.Location.ConnectDataDirectly ? ex.Message : ex.GetBaseException().Message);
                    e.Cancel = true;
                    window.Activate();
                    return;
                }
            };
            window.ShowDialog();
        }
    }

    public class RetrievePwdViewModelViewConfig : WPFViewConfig<RetrievePwdViewModel>
    {
        protected override void ConfigView()
        {
            View.Property(p => p.Account).Show(ShowInWhere.All);
            
            View.Property(p=>p.PushPlug).UseDynamicEditor(c =>
            {
                // Items are listed by their Key, and PushPlug receives the selected item's Value
                // through the binding on SelectedValue.
                ComboBox box = new ComboBox() { ItemsSource = AppRuntime.Service.Resolve<IRetrievePasswordProvider>().GetPushPlugs(), DisplayMemberPath = "Key", SelectedValuePath="Value" };
                box.SetBinding(Selector.SelectedValueProperty, c.Meta.DisplayPath());
                return box;
            })
            .HasLabel("找回方式").Show(ShowInWhere.All);
        }
    }

}
