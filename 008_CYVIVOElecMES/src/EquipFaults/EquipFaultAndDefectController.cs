/*
 * Reads and saves links between equipment bad codes, equipment models and defects. It offers a
 * criteria-driven paged search, an exact lookup by bad code, and a plain save through the
 * repository factory.
 */
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.EMS.Equipments.Models;

namespace CYVIVO.Elec.MES.EquipFaults
{
    public class EquipFaultAndDefectController : DomainController
    {
        /// <summary>根据选择条件查询设备故障和缺陷分类对应关系</summary>
        /// <param name="criteria">设备故障和缺陷分类关系查询条件</param>
        public virtual EntityList<EquipFaultAndDefect> GetEquipFaultAndDefects(EquipFaultAndDefectCriteria criteria)
        {
            // Each filter below is added only when its criterion is set, so an empty criteria
            // object adds no filters and returns a page of all links.
            var query = this.Query<EquipFaultAndDefect>();
            if (!string.IsNullOrEmpty(criteria.EquipBadCode))
                query.Where(p => p.EquipBadCode.Contains(criteria.EquipBadCode));
            if (criteria.EquipModelId.HasValue)
                query.Where(p => p.EquipModelId == criteria.EquipModelId);
            if (!string.IsNullOrEmpty(criteria.EquipModelName))
                query.Join<EquipModel>((f, m) => f.EquipModelId == m.Id && m.Name.Contains(criteria.EquipModelName));
            if (criteria.DefectCategoryId.HasValue)
                query.Where(p => p.Defect.DefectCategoryId == criteria.DefectCategoryId);
            if (criteria.DefectId.HasValue)
                query.Where(p => p.DefectId == criteria.DefectId);
            // Both date bounds are inclusive and either may be set alone.
            if (criteria.CreateDate.BeginValue.HasValue)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate.EndValue.HasValue)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            // View properties are loaded eagerly together with the requested page.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>按设备不良代码取设备故障和缺陷分类对应关系</summary>
        public virtual EquipFaultAndDefect GetEquipFromCode(string code)
        {
            // Returns null when no link has this exact code. If several links share the code, the
            // query does not fix which one comes first.
            return this.Query<EquipFaultAndDefect>().Where(p => p.EquipBadCode == code).FirstOrDefault();
        }

        /// <summary>保存设备故障和缺陷分类对应关系</summary>
        /// <param name="faultDefect">设备故障和缺陷分类对应关系</param>
        public virtual void SaveEquipFaultAndDefect(EquipFaultAndDefect faultDefect)
        {
            RepositoryFactory.Save(faultDefect);
        }
    }
}
