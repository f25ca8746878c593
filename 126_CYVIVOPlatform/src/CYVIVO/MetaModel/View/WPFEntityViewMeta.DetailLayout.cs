/*
 * Extends the basic UseDetail with per-column width limits and child-list orientation, applying
 * column count and size first.
 */
namespace CYVIVO.MetaModel.View
{
    public partial class WPFEntityViewMeta
    {
        /// <summary>明细视图的列数、（对话框中的）大小、每列的最大与最小宽度，以及子列表是否横向排放</summary>
        public WPFEntityViewMeta UseDetail(int? columnsCount, double? width, double? height, double? columnMaxWidth, double? columnMinWidth = null, bool childrenHorizontal = false)
        {
            // Goes to the four-parameter overload, so maximum height is untouched. Null width
            // limits keep earlier values, but childrenHorizontal is always written.
            this.UseDetail(columnsCount, width, height);
            if (columnMaxWidth.HasValue) this.DetailColumnMaxWidth = columnMaxWidth;
            if (columnMinWidth.HasValue) this.DetailColumnMinWidth = columnMinWidth;
            this.IsLayoutChildrenHorizonal = childrenHorizontal;
            return this;
        }
    }
}
