/*
 * Generates one bill number by reading the number-rule configuration for the given entity type and
 * asking the number rule controller for a single value from that rule.
 */
using System;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;

namespace CYVIVO.PQC.PatrolInspBills
{
    public partial class PatrolInspBillController
    {
        /// <summary>
        /// 按单据实体类型的单号规则配置（NoConfig）生成一个巡检单号
        /// </summary>
        public virtual string GetPatrolInspBillNo(Type entityType)
        {
            var config = ConfigService.GetConfig(new NoConfig(), entityType);

            // A missing configuration or rule throws, naming the entity type.
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到{0}单号生成规则，请检查规则配置".L10nFormat(entityType.Name));

            // Only one number is requested; an empty result returns null.
            return AppService.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
        }
    }
}
