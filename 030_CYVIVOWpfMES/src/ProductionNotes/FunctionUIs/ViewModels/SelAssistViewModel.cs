using System.Collections.Generic;
using CYVIVO.Items.AuxWeights;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 辅材选择的模型：AssistWeightItems 为可选的辅材（工序的辅材重量），SelAssistWeight 为选中的辅材
    /// </summary>
    public class SelAssistViewModel
    {
        /// <summary>可选的辅材</summary>
        public List<AssistWeight> AssistWeightItems { get; set; }

        /// <summary>选中的辅材</summary>
        public AssistWeight SelAssistWeight { get; set; }
    }
}
