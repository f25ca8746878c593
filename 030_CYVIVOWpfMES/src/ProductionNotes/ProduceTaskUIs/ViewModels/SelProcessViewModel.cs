/*
 * Lets the user switch the work unit by picking a process and then one of its machines. The
 * constructor loads the processes whose primary names are in the given list and preselects the
 * workstation's current process and machine. It then runs QueryResources so the machine list
 * matches that process. Only Resources raises PropertyChanged, so after changing SelProcess the
 * caller must call QueryResources itself.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Wpf.MES.WIP;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels
{
    /// <summary>
    /// 切换工作单元的模型：列出工序名字标识在 primaryNames 中的工序，选中工序后列出它的机台（QueryResources）
    /// </summary>
    public class SelProcessViewModel : INotifyPropertyChanged
    {
        private EntityList<WipResource> _resources;

        public SelProcessViewModel(Workstation workstation, List<ProcessNameEnum> primaryNames)
        {
            Processes = AppRuntime.Service.Resolve<ProcessController>().GetProcessByPrimaryNames(primaryNames, null);
            // A null workstation leaves both selections null, and QueryResources then produces an
            // empty machine list.
            SelProcess = workstation?.Process;
            SelResource = workstation?.Resource;
            QueryResources();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>可选的工序</summary>
        public EntityList<Process> Processes { get; }

        /// <summary>选中的工序</summary>
        public Process SelProcess { get; set; }

        /// <summary>选中工序的机台</summary>
        public EntityList<WipResource> Resources
        {
            get { return _resources; }
            private set { _resources = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Resources))); }
        }

        /// <summary>选中的机台</summary>
        public WipResource SelResource { get; set; }

        /// <summary>查询选中工序的机台；选中的机台不在其中时清空</summary>
        public void QueryResources()
        {
            Resources = SelProcess == null ? new EntityList<WipResource>()
                : AppRuntime.Service.Resolve<LinesideWarehouseController>().GetWipResources(SelProcess.Id);
            // A machine kept from before is dropped when its Id is not among the newly loaded
            // machines, for example after switching to a process that does not use it.
            if (SelResource != null && !Resources.Exists(r => r.Id == SelResource.Id)) SelResource = null;
        }
    }
}
