using System.Collections.Generic;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Tech.Processs;

namespace CYVIVO.Wpf.MES.Controls
{
    /// <summary>
    /// 切换工序的模型：列出工序名字标识在 primaryNames 中的工序，SelProcess 为选中的工序
    /// </summary>
    public class ProcessSelectorViewModel
    {
        public ProcessSelectorViewModel(Process currentProcess, List<ProcessNameEnum> primaryNames)
        {
            SelProcess = currentProcess;
            Processes = AppRuntime.Service.Resolve<ProcessController>().GetProcessByPrimaryNames(primaryNames, null);
        }

        /// <summary>可选的工序</summary>
        public EntityList<Process> Processes { get; }

        /// <summary>选中的工序</summary>
        public Process SelProcess { get; set; }
    }
}
