/*
 * Looks up the re-check packing rule detail that applies to a customer and box type. It returns
 * null when no customer is given or when no detail is maintained.
 */
using CYVIVO.Domain;
using CYVIVO.Packages.Packages;

namespace CYVIVO.Packages.Rules
{
    /// <summary>
    /// 复核装箱规则控制器
    /// </summary>
    public class RePackageController : DomainController
    {
        /// <summary>
        /// 取客户在该箱型下的复核装箱规则明细；没有维护时为 null
        /// </summary>
        public virtual RePackageRuleDetail GetRePackageRuleDetail(double? customerId, BoxType boxType)
        {
            // A missing customer returns before any query runs.
            if (!customerId.HasValue) return null;
            var id = customerId.Value;
            // When several details match, only the first one found is returned.
            return Query<RePackageRuleDetail>()
                .Where(p => p.RePackageRule.CustomerId == id && p.BoxType == boxType)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
