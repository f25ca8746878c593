/*
 * A property editor for a dashboard's inspection-group setting. When loaded, it binds the lookup's
 * edit value two-way to the property that PropertyEditorBinder names, converting through
 * ListToStringConverter. It then fills the lookup with inspection groups from IqcBillController.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Editors;
using CYVIVO.IQC.IqcBills;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.QMS.Common.Converters;

namespace CYVIVO.Wpf.IQC.IqcBills.WaitingInspDashBoards
{
    /// <summary>
    /// DashInspBoardLookupEdit.xaml 的交互逻辑
    /// </summary>
    public partial class DashInspBoardLookupEdit
    {
        public DashInspBoardLookupEdit()
        {
            InitializeComponent();
            Loaded += (o, e) =>
            {
                var property = PropertyEditorBinder.GetPropertyName(this);
                groupLookupEdit.SetBinding(BaseEdit.EditValueProperty, new Binding(property)
                {
                    Mode = BindingMode.TwoWay,
                    Converter = new ListToStringConverter()
                });
                // The groups are fetched on every Loaded, so showing the editor again fetches the
                // list again.
                groupLookupEdit.ItemsSource = AppRuntime.Service.Resolve<IqcBillController>().GetInspGroups();
            };
        }
    }
}
