using System.Linq;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;

namespace CYVIVO.Packages.Packings
{
    /// <summary>
    /// 生产使用方案
    /// </summary>
    public class ProductionUsagePlanController : DomainController
    {
        /// <summary>
        /// 获取生产使用方案根据编码
        /// </summary>
        /// <param name="code">编码</param>
        /// <returns></returns>
        public virtual ProductionUsagePlan GetProductionUsagePlan(string code)
        {
            // Returns null when no plan has this code.
            return Query<ProductionUsagePlan>()
                    .Where(p => p.Code == code)
                    .FirstOrDefault();
        }

        /// <summary>
        /// 获取生产使用方案列表根据关键字
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="pagingInfo"></param>
        /// <param name="inspectionType">检验类型</param>
        /// <returns></returns>
        public virtual EntityList<ProductionUsagePlan> GetProductionUsagePlans(string keyword, PagingInfo pagingInfo, InspectionType inspectionType)
        {
            var _invorg = AppRuntime.InvOrg;
            // A missing organisation becomes null, so it never matches "1010".
            var invOrg = _invorg != null ? _invorg.ToString() : null;
            var query = Query<ProductionUsagePlan>();

            // The inspection-type filter applies only when the inventory organisation is "1010";
            // every other organisation, or none, gets all plans unfiltered.
            if (invOrg == "1010") query = query.Where(p => p.InspectionType == inspectionType);

            // A non-empty keyword narrows the result to plans whose code or name contains it.
            if (!string.IsNullOrWhiteSpace(keyword)) query = query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
