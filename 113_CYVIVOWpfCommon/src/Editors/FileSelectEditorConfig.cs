using System;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Common.Editors
{
    /// <summary>
    /// 选择文件编辑器的设置
    /// </summary>
    [Serializable]
    public class FileSelectEditorConfig : BaseEditorConfig
    {
        /// <summary>文件类型的筛选（打开文件对话框的 Filter，为空时为所有文件）</summary>
        public string Filter { get; set; }
    }
}
