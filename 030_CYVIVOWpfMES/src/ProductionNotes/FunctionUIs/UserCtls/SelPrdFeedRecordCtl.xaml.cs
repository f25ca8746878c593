/*
 * Code-behind for the feed-record picker that ReturnAssemblyCtl opens; each selection change in
 * lbxMain calls QueryFeedRecordDtls on the SelPrdFeedRecordViewModel in DataContext.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using System.Windows.Controls;
using static CYVIVO.View.Workbench.WorkbenchExtension;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// SelPrdFeedRecordCtl.xaml 的交互逻辑
    /// </summary>
    public partial class SelPrdFeedRecordCtl : UserControl
    {
        public SelPrdFeedRecordCtl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The as-cast is not null-checked, so DataContext must already be a
        /// SelPrdFeedRecordViewModel whenever the list raises this event.
        /// </summary>
        private void lbxMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.DataContext as SelPrdFeedRecordViewModel).QueryFeedRecordDtls();
        }
    }
}
