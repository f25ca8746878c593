/*
 * Looks up inspection modes by name, lists them ordered by code, and finds the normal mode through
 * a named constant.
 */
using System.Linq;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;

namespace CYVIVO.Defects.InspectionItems
{
    /// <summary>
    /// 检验方式的查询。
    /// </summary>
    public class InspectionItemController : DomainController
    {
        /// <summary>
        /// 正常检验方式的名称
        /// </summary>
        public const string NormalInspectionModeName = "正常";

        /// <summary>
        /// 按名称取检验方式，没有时为 null。
        /// </summary>
        public virtual InspectionMode GetInspectionMode(string name)
        {
            // Name is unique on InspectionMode, so at most one row matches; a name with no match
            // returns null.
            return this.Query<InspectionMode>().Where(p => p.Name == name).FirstOrDefault();
        }

        /// <summary>
        /// 正常检验方式（名称为“正常”），没有时为 null。
        /// </summary>
        public virtual InspectionMode GetInspectionModes()
        {
            // Resolves the normal mode by its fixed name, so renaming that record in the data
            // makes this return null.
            return GetInspectionMode(NormalInspectionModeName);
        }

        /// <summary>
        /// 全部检验方式，按编码排序。
        /// </summary>
        public virtual EntityList<InspectionMode> GetInspectionModeList()
        {
            return this.Query<InspectionMode>().OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 编码或名称含关键字的检验方式（关键字为空时全部），按编码排序。
        /// 检验方式不分检验环节，inspectionType 不参与过滤。
        /// </summary>
        public virtual EntityList<InspectionMode> GetInspectionModes(InspectionType? inspectionType, string keyword)
        {
            var query = this.Query<InspectionMode>();
            if (!string.IsNullOrEmpty(keyword))
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            // Ordered by code, like GetInspectionModeList.
            return query.OrderBy(p => p.Code).ToList();
        }
    }
}
