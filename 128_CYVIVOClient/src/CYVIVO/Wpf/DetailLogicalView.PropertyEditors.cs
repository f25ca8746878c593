using System.Collections.Generic;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf
{
    public partial class DetailLogicalView
    {
        /// <summary>表单中的属性编辑器，按表单中的顺序（表单重新生成时重新填写）</summary>
        public List<PropertyEditor> PropertyEditors { get; } = new List<PropertyEditor>();
    }
}
