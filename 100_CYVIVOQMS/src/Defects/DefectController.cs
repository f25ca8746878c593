/*
 * Read-only queries over defects, categories and grades. Only the defect queries request view
 * properties, so only defects come back with their grade and category display fields filled.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Defects
{
    /// <summary>
    /// 缺陷代码、缺陷类别、缺陷等级的查询。
    /// </summary>
    public class DefectController : DomainController
    {
        /// <summary>
        /// 按 Id 取缺陷（带类别、等级的显示字段）；没有 Id 时为空列表。
        /// </summary>
        public virtual EntityList<Defect> GetDefectList(IEnumerable<double> ids)
        {
            // Duplicates are dropped first: ids {3, 3, 7} query for 3 and 7. Null or empty input
            // returns an empty list without querying.
            var idList = ids == null ? new List<double>() : ids.Distinct().ToList();
            if (idList.Count == 0) return new EntityList<Defect>();
            return this.Query<Defect>()
                .Where(p => idList.Contains(p.Id))
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按 Id 取缺陷（同 GetDefectList）。
        /// </summary>
        public virtual EntityList<Defect> GetDefectsByIds(IEnumerable<double> ids)
        {
            // Delegates to GetDefectList, so both methods behave the same way.
            return GetDefectList(ids);
        }

        /// <summary>
        /// 全部缺陷，按编码排序。
        /// </summary>
        public virtual EntityList<Defect> GetAllDefect()
        {
            return this.Query<Defect>().OrderBy(p => p.Code).ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 全部缺陷类别，按编码排序。
        /// </summary>
        public virtual EntityList<DefectCategory> GetAllDefectCategory()
        {
            // Categories and grades have no view properties, so they are read without eager-load
            // options.
            return this.Query<DefectCategory>().OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 全部缺陷等级，按编码排序。
        /// </summary>
        public virtual EntityList<DefectGrade> GetAllDefectGrade()
        {
            return this.Query<DefectGrade>().OrderBy(p => p.Code).ToList();
        }
    }
}
