/*
 * Resolves PackageController on every read and asks it for the package rule detail; JsonIgnore on
 * both serializers keeps this lookup out of serialization.
 */
using CYVIVO.Packages;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 包装标签的标签模板
    /// </summary>
    public partial class PackingLabelEx
    {
        /// <summary>
        /// 标签模板Id：标签包装规则中本包装类型明细的打印模板；没有规则、包装类型或模板时为 0
        /// </summary>
        [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public double LabelTemplateId
        {
            get
            {
                if (!ItemPackageRuleId.HasValue || !PackingTypeId.HasValue) return 0;
                var detail = AppRuntime.Service.Resolve<PackageController>().GetItemPackageRuleDetail(ItemPackageRuleId.Value, PackingTypeId.Value);
                return detail?.PrintTemplateId ?? 0;
            }
        }
    }
}
