/*
 * Lists production notes and opens a matching detail form when the user double-clicks one. The
 * double-click handler takes the selected SilkWOProdNote and asks GetControl for a form.
 * GetControl picks the form from the process name of the workstation held by the
 * ProduceTaskViewModel in DataContext. The handler then closes the workbench view registered for
 * MainViewModel and reopens that same module key with the new form as its content.
 */
using System.Windows.Controls;
using System.Windows.Input;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs
{
    /// <summary>
    /// 工序信息查询作业的用户控件。
    /// </summary>    
    public partial class ProduceTaskControl : System.Windows.Controls.UserControl
    {
        public ProduceTaskControl()
        {
            InitializeComponent();
        }

        #region "事件处理过程"

        /// <summary>
        /// 列表项双击事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctlTaskList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The handler assumes it is attached to a ListBox, and reads the double-clicked item
            // through SelectedItem.
            ListBox ctl = sender as ListBox;
            var selectData = ctl.SelectedItem as SilkWOProdNote;        // 获取被双击的选项
            // Double-clicking empty space, or an item that is not a SilkWOProdNote, gives null. In
            // that case the current view is left unchanged.
            if (selectData == null) return;

            // The form is built before anything is closed. If GetControl throws for an unsupported
            // process, the existing view stays open.
            var manageControl = GetControl(selectData);

            // The MainViewModel module's Key is the workbench slot that will host the detail form.
            ModuleMeta module = CommonModel.Modules.FindModule(typeof(MainUIs.ViewModels.MainViewModel));
            var viewContent = ClientRuntime.Workbench.GetViewContent(module?.Key);
            // Closes the view currently shown under that key, so ShowView below opens it again
            // with new content.
            ClientRuntime.Workbench.Close(viewContent.ViewId);

            ClientRuntime.Workbench.ShowView(module?.Key, v =>
            {
                // The title is the localized module label, and the content is the already-prepared
                // form.
                v.Title = module.Label.L10N();
                return manageControl;
            });
        }

        #endregion

        #region "内部方法"

        /// <summary>
        /// 根据不同的工序的名称的类型，创建不同的控件。
        /// </summary>
        private UserControl GetControl(SilkWOProdNote selectData)
        {
            // The switch uses the process of the workstation held by the ProduceTaskViewModel, not
            // the process on the selected note.
            var workStation = ((this.DataContext as ProduceTaskViewModel)).Workstation;
            // Several process names share one form. For example, both Tw and TwistingTms give a
            // TwistingProcessForm.
            switch (workStation.Process.PrimaryName)
            {
                case ProcessNameEnum.Drawing:
                    var wireDrawProcessForm = new WireDrawProcessForm();
                    // Each case gives its view model the selected note and the same workstation,
                    // so every form sees the same context.
                    wireDrawProcessForm.DataContext = new WireDrawProcessViewModel(selectData) { Workstation = workStation };
                    return wireDrawProcessForm;
                case ProcessNameEnum.Curved:
                case ProcessNameEnum.CurvedBraiding:
                    var curvedSilkProcessForm = new CurvedSilkProcessForm();
                    curvedSilkProcessForm.DataContext = new CurvedSilkProcessViewModel(selectData) { Workstation = workStation };
                    return curvedSilkProcessForm;
                case ProcessNameEnum.Tw:
                case ProcessNameEnum.TwistingTms:
                    var twistingProcessForm = new TwistingProcessForm();
                    twistingProcessForm.DataContext = new TwistingProcessViewModel(selectData) { Workstation = workStation };
                    return twistingProcessForm;
                case ProcessNameEnum.KD:
                    var kdkWeaveProcessForm = new KdkWeaveProcessForm();
                    kdkWeaveProcessForm.DataContext = new KdkWeaveProcessViewModel(selectData) { Workstation = workStation };
                    return kdkWeaveProcessForm;
                case ProcessNameEnum.HeatTreat:
                    var heatTreatProcessForm = new HeatTreatProcessForm();
                    heatTreatProcessForm.DataContext = new HeatTreatProcessViewModel(selectData) { Workstation = workStation };
                    return heatTreatProcessForm;
                case ProcessNameEnum.MixingMtls:
                    var mixingMtlsProcessForm = new MixingMtlsProcessForm();
                    mixingMtlsProcessForm.DataContext = new MixingMtlsProcessViewModel(selectData) { Workstation = workStation };
                    return mixingMtlsProcessForm;
                case ProcessNameEnum.Granulation:
                    var granulationProcessForm = new GranulationProcessForm();
                    granulationProcessForm.DataContext = new GranulationProcessViewModel(selectData) { Workstation = workStation };
                    return granulationProcessForm;
                // These seven process names all map to the raw-material form.
                case ProcessNameEnum.BoxW:
                case ProcessNameEnum.ChGranule:
                case ProcessNameEnum.MSC:
                case ProcessNameEnum.OIC:
                case ProcessNameEnum.OIC2:
                case ProcessNameEnum.RawMIC:
                case ProcessNameEnum.Tf:
                    var rawMaterialProcessForm = new RawMaterialProcessForm();
                    rawMaterialProcessForm.DataContext = new RawMaterialProcessViewModel(selectData) { Workstation = workStation };
                    return rawMaterialProcessForm;
                default:
                    // Any other process name raises a ValidationException. Its localized message
                    // names the note's process and its production note's primary process name.
                    throw new CYVIVO.Domain.Validation.ValidationException("工序[{0}]的工序名称标识为[{1}],没有相关的信息查询界面。".L10nFormat(selectData.ProcessName, selectData.ProductionNote.Process.PrimaryName.ToLabel()));
            }
        }

        #endregion
    }
}
