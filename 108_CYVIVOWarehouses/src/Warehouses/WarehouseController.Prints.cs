/*
 * Looks up print templates in the enabled state, optionally narrowed by entity type (contains),
 * file name keyword (contains) and print type, and returns one page of them.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Domain;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 仓库相关的打印模板
    /// </summary>
    public partial class WarehouseController
    {
        /// <summary>
        /// 取某实体类型、某打印类型（为空时不限）的启用模板，按文件名关键字过滤
        /// </summary>
        public virtual EntityList<PrintTemplate> GetPrintTemplatesByType(string entityType, string keyword, PagingInfo pagingInfo, PrintType? printType = null)
        {
            var query = Query<PrintTemplate>().Where(p => p.State == State.Enabled);
            if (!string.IsNullOrEmpty(entityType)) query.Where(p => p.EntityType.Contains(entityType));
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.FileName.Contains(keyword));
            if (printType != null) query.Where(p => p.PrintType == printType.Value);
            // The paging info is applied only at this final step, after the optional conditions
            // above have been considered.
            return query.ToList(pagingInfo);
        }
    }
}
