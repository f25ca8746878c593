/*
 * Code-behind for a XAML form; InitWorkstation builds a workstation from the given process types
 * and the current identity and hands it to the production-note selector.
 */
using System.Windows;
using DevExpress.Xpf.Core;
using CYVIVO.Resources;
using CYVIVO.Tech.Processs;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.MES.WIP;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs
{
    /// <summary>
    /// SmallLabelPrintForm.xaml 的交互逻辑
    /// </summary>
    public partial class SmallLabelPrintForm
    {
        public SmallLabelPrintForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With no arguments, processTypes is an empty array, so the workstation gets no process
        /// types.
        /// </summary>
        public virtual void InitWorkstation(params ProcessType[] processTypes)
        {
            var workstation = new Workstation();
            workstation.ProcessTypes.AddRange(processTypes);
            workstation.EmployeeId = AppRuntime.IdentityId;

            ProdNoteWorkstationSelector.SelectOperation(workstation, null);
        }
    }
}
