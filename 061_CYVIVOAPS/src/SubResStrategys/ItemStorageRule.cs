/*
 * Uniqueness rule for strategy details: no two SubResStrategyDtl rows may share the same parent
 * strategy, sub-resource type and sub-resource.
 */
using System.ComponentModel;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.APS.SubResStrategys;

namespace CYVIVO.APS.SubResStrategys
{
    /// <summary>
    /// 重复索引验证
    /// </summary>
    [DisplayName("副资源策略明细的非重复校验规则")]
    [Description("副资源策略明细不能相同")]
    public class ItemStorageRule : NotDuplicateRule<SubResStrategyDtl>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ItemStorageRule()
        {
            // The three properties form one combined key. Within strategy 5, two rows with type 3
            // and resource 7 clash, but the same pair under another strategy does not, and
            // Priority is not compared.
            this.Properties.Add(SubResStrategyDtl.SubResStrategyIdProperty);
            this.Properties.Add(SubResStrategyDtl.SubResourceTypeIdProperty);
            this.Properties.Add(SubResStrategyDtl.SubResourceIdProperty);
            this.MessageBuilder = (e) => {
                var dtl = e as SubResStrategyDtl;
                return "已存在副资源类型为[{0}]，副资源为[{1}]的策略明细"
                    .L10nFormat(dtl.SubResourceType.Code, dtl.SubResource.Code);
            };
        }
    }
}
