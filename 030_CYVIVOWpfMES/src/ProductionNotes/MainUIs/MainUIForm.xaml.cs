/*
 * Code-behind for the main menu. It creates a MainViewModel as the data context and greys out the
 * buttons the user has no permission for. Each menu click builds a new form and view model pair
 * and hands it to ShowView. ShowView closes the workbench view under the main module's key and
 * reopens that key with the new control, so the chosen screen takes the menu's place. The Andon
 * button instead opens a separate module, and Quit asks for confirmation before shutting down.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.View;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceWeighs;
using System;

namespace CYVIVO.Wpf.MES.ProductionNotes.MainUIs
{
    /// <summary>
    /// Interaction logic for MainUIForm.xaml
    /// </summary>
    public partial class MainUIForm
    {
        public MainUIForm()
        {
            InitializeComponent();
            ViewModel = new MainViewModel();
            DataContext = ViewModel;
            // Runs after InitializeComponent so the named buttons already exist.
            SetBtnEnabled();
        }

        public virtual MainViewModel ViewModel { get; set; }

        public void SetBtnEnabled()
        {
            // The module key comes from the MainViewModel type and is passed as both of the first
            // two arguments of each permission check. A button without its named command is
            // disabled and painted gray. Nothing here re-enables a button, so permitted buttons
            // keep their XAML state.
            var module = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainViewModel));
            if (!PermissionService.HasCommand(module,module, "生产任务"))
            {
                ProduceTask.IsEnabled = false;
                ProduceTask.Background = new SolidColorBrush(Colors.Gray);
            }
            if (!PermissionService.HasCommand(module, module, "生产称重"))
            {
                ProduceWeigh.IsEnabled = false;
                ProduceWeigh.Background = new SolidColorBrush(Colors.Gray);
            }
            if (!PermissionService.HasCommand(module, module, "成本中心入库"))
            {
                CostCenterAsnReturn.IsEnabled = false;
                CostCenterAsnReturn.Background = new SolidColorBrush(Colors.Gray);
            }
            if (!PermissionService.HasCommand(module, module, "副产品入库"))
            {
                ByProductIn.IsEnabled = false;
                ByProductIn.Background = new SolidColorBrush(Colors.Gray);
            }
            if (!PermissionService.HasCommand(module, module, "指派任务"))
            {
                AppointTask.IsEnabled = false;
                AppointTask.Background = new SolidColorBrush(Colors.Gray);
            }
        }


        /// <summary>
        /// 退出程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Quit_Click(object sender, MouseButtonEventArgs e)
        {
            // If the user declines, the handler returns and the application keeps running.
            if (
                !ClientRuntime.MessageService.AskQuestion("是否退出系统？".L10N()))
            {
                return;
            }
            ClientApp.Current.Shutdown();
        }

        private void ProduceTask_Click(object sender, MouseButtonEventArgs e)
        {
            // Fresh control and view model instances are created on every click, so no state
            // carries over from an earlier visit.
            ShowView(new ProduceTaskControl(), new ProduceTaskViewModel());
        }

        private void AndonManage_Click(object sender, MouseButtonEventArgs e)
        {
            // The module is looked up by an assembly-qualified type name; if it is not registered,
            // the click does nothing.
            var module = CYVIVO.MetaModel.CommonModel.Modules.FindModule("CYVIVO.Wpf.Andon.AndonManageViewModel,CYVIVO.Wpf.Andon");
            if (module != null)
            {
                AppRuntime.Service.Resolve<IMenuService>().OpenModule(module.Key);
            }
        }

        private void ProduceWeigh_Click(object sender, MouseButtonEventArgs e)
        {
            ShowView(new ProduceWeighForm(), new ProduceWeighViewModel());
        }

        private void CostCenter_Click(object sender, MouseButtonEventArgs e)
        {
            ShowView(new CostCenterAsnReturns.CostCenterAsnReturnForm(), new CostCenterAsnReturns.CostCenterAsnReturnViewModel());
        }

        private void ByProductIn_Click(object sender, MouseButtonEventArgs e)
        {
            ShowView(new ByProductIns.ByProductInForm(), new ByProductIns.ByProductInViewModel());
        }

        private void AppointTask_Click(object sender, MouseButtonEventArgs e)
        {
            ShowView(new AppointTasks.AppointTaskForm(),new AppointTasks.AppointTaskViewModel());
        }

        /// <summary>
        /// The new control gets its DataContext inside the factory callback, that is, when the
        /// workbench builds the view.
        /// </summary>
        private void ShowView(UserControl userCtl, object vm)
        {
            var module = MetaModel.CommonModel.Modules.FindModule(typeof(MainViewModel));
            var viewV = ClientRuntime.Workbench.GetViewContent(module?.Key);
            // The current view under the main module key is closed before the same key is shown
            // again with the new control.
            ClientRuntime.Workbench.Close(viewV.ViewId);
            ClientRuntime.Workbench.ShowView(module?.Key, v =>
            {
                // The title stays the main module's localized label, not the label of the
                // sub-screen.
                v.Title = module.Label.L10N();
                UserControl result = userCtl;
                result.DataContext = vm;
                return result;
            });
        }
    }
}
