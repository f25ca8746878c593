using System.Windows.Controls;

namespace CYVIVO.Wpf.Controls
{
    /// <summary>
    /// 表单面板：明细表单（FormLayout）中排放标签与编辑器的网格，每个明细分组一个
    /// </summary>
    public class FormPanel : Grid
    {
    }
}
