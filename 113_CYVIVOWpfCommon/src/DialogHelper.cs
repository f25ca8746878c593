/*
 * Works out the pixel height of an entity's detail dialog. The metadata can fix the height;
 * otherwise the height comes from how many detail properties are shown and how they wrap into
 * rows.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Common
{
    /// <summary> 弹出窗体辅助类。 </summary>
    public class DialogHelper
    {
		/// <summary> 获取窗体高度。</summary>
        /// <param name="wpfMeta">窗体 <see cref="WPFEntityViewMeta"/> 。</param>
        public static int GetHeight(WPFEntityViewMeta wpfMeta)
        {
            if (wpfMeta.DialogHeight.HasValue) return (int)wpfMeta.DialogHeight.Value;
            var detailPropertiesCount = wpfMeta.EntityProperties.Where(p => p.IsShowIn(Domain.ShowInWhere.Detail)).Count();
            var rowCount = GetRowCount(wpfMeta.DetailColumnsCount, detailPropertiesCount);
			
            // Each row adds 25 to a base of 200. For example, 10 detail fields in 2 columns give 5
            // rows, so the height is 5*25+200 = 325.
            return rowCount * 25 + 200;
        }

		/// <summary> 获取行数。</summary>
        public static int GetRowCount(int colCount, int detailPropertiesCount)
        {
            // With a set column count this is a ceiling division: 7 fields in 3 columns give
            // (7+2)/3 = 3 rows. With zero columns the row count depends on the field count, e.g.
            // 12 fields give (12+1)/2 = 6.
            if (colCount != 0) return (detailPropertiesCount + colCount - 1) / colCount;
            if (detailPropertiesCount <= 8) return detailPropertiesCount;
            if (detailPropertiesCount <= 16) return (detailPropertiesCount + 1) / 2;
            return (detailPropertiesCount + 2) / 3;
        }
    }
}
