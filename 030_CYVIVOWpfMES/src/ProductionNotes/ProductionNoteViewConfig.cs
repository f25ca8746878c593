/*
 * Configures the ProductionNote selection view to list the work order number, customer contract
 * number, machine id and process id.
 */
using CYVIVO.Tech.Processs;
using System.Windows.Controls;
using CYVIVO.MES.ProductionNotes;

namespace CYVIVO.Wpf.MES.ProductionNotes
{
    internal class ProductionNoteViewConfig : WPFViewConfig<ProductionNote>
    {
        protected override void ConfigSelectionView()
        {
            View.Property(p => p.No);//生产工单号
            View.Property(p => p.ContractNo);//客户合同号
            View.Property(p => p.MachineId);//机台
            View.Property(p => p.ProcessId);//工序
        }
    }
}
