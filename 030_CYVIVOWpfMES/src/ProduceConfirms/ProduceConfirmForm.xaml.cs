/*
 * A user control whose return button reopens the production-notes main view in the workbench.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CYVIVO.View.Workbench;
using CYVIVO.MetaModel;
using System;

namespace CYVIVO.Wpf.MES.ProduceConfirms
{
    /// <summary>
    /// ProduceConfirmForm.xaml 的交互逻辑
    /// </summary>
    public partial class ProduceConfirmForm : UserControl
    {
        public ProduceConfirmForm()
        {
            InitializeComponent();
        }

        private void ReturnMainBtn_Click(object sender, RoutedEventArgs e)
        {
            // The module metadata is found by its view model type, and its key identifies the view
            // in the workbench.
            ModuleMeta mouduleMeta=CommonModel.Modules.FindModule(typeof(CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels.MainViewModel));
            IViewContent content= ClientRuntime.Workbench.GetViewContent(mouduleMeta?.Key);
            // Any view already open under that key is closed before it is shown again.
            if (content != null)
                ClientRuntime.Workbench.Close(content.ViewId);
            // The callback titles the view with the module's label, passed through L10N, and
            // returns a new MainUIForm as its content.
            ClientRuntime.Workbench.ShowView(mouduleMeta?.Key, (v) =>
            {
                v.Title = mouduleMeta.Label.L10N();
                var view = new ProductionNotes.MainUIs.MainUIForm();
                return view;
            });
        }
    }
}
