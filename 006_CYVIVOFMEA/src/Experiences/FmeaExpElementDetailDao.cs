/*
 * Builds the ordered, paged detail query for FmeaExpElementDetailCriteria, filtering details by
 * fields of their parent FmeaExpElement.
 */
namespace CYVIVO.FMEA.Experiences
{
    using CYVIVO.Core.Common.Dao;
    using CYVIVO.MetaModel;
    using CYVIVO.Domain;
    using System.Linq;
    
	/// <summary>
	/// FMEA经验库聚焦元素明细数据访问
	/// </summary>
	public class FmeaExpElementDetailDao : BaseDao<FmeaExpElementDetail> //数据访问
	{
        /// <summary>
        /// 根据查询条件获取FMEA经验库聚焦元素明细
        /// </summary>
        public virtual EntityList<FmeaExpElementDetail> GetList(FmeaExpElementDetailCriteria criteria)
        {
            var query = this.Query();
            // The join matches each detail to its element by FmeaExpElementId, so every filter
            // below can test element columns.
            query.Join<FmeaExpElement>((detail, element) => detail.FmeaExpElementId == element.Id);
            if (criteria.FmeaExperienceId.HasValue)
                query.Where<FmeaExpElement>((detail, element) => element.FmeaExperienceId == criteria.FmeaExperienceId);
            if (criteria.FmeaExpElementName.IsNotEmpty())
                query.Where<FmeaExpElement>((detail, element) => element.FocusElement.Contains(criteria.FmeaExpElementName));
            if(criteria.Version != null)
                query.Where<FmeaExpElement>((detail,element)=> element.Version == criteria.Version);
            // Example: FmeaExperienceId 5, name "valve" and Version null give an experience test
            // and a FocusElement substring test, with no version test; view properties are
            // requested in the same load.
            return query
                .OrderBy(criteria.OrderInfoList)
                .ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
