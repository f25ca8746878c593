/*
 * Generates mixed batch numbers from the number rule stored in the mixed-batch module config.
 */
using System;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.INV.MixedBatch
{
    /// <summary>
    /// 草丝混批控制器
    /// </summary>
    public class GrassSilkMixedBatchController : DomainController
    {
        /// <summary>
        /// 按[草丝混批申请]配置的条码规则生成一个新混批号
        /// </summary>
        public virtual string GetMixedBatchNo()
        {
            var config = ConfigService.GetConfig<GrassSilkMixedBatchNoConfigValue>(new GrassSilkMixedBatchNoConfig(), typeof(GrassSilkMixedBatch));
            // The default config value has no rule, so a module left unconfigured reaches this
            // check and throws.
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到混批号生成规则,请检查[草丝混批申请]的配置项");
            // Asks the number rule for a segment of one number and returns its first element, or
            // null if none comes back.
            return this.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
        }
    }
}
