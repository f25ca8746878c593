using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Grid;

namespace CYVIVO.Wpf.Controls
{
    /// <summary>
    /// 列表视图的表格（ListLogicalView.Control）：实体列表显示在其中，列为视图中在列表显示的属性
    /// </summary>
    public class PagingGridControl : GridControl
    {
        /// <summary>表格的列（列表视图按 FieldName 生成的 GridColumn）</summary>
        public new IList<GridColumn> Columns => base.Columns.OfType<GridColumn>().ToList();
    }
}
