/*
 * A manual Init migration against the ApsCore connection that seeds purchase advice numbering. Up
 * runs one code block: it first gives AppRuntime.InvOrg a value if none is set. It then asks
 * NumberRuleExtController to create a form number rule. Only when that rule comes back with an Id
 * does it store the rule's Id as the PurchaseAdvice module config. Down does nothing, so rolling
 * back leaves the created rule and config in place.
 */
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Services;
using System;
using CYVIVO.APS.Kitting.PurchaseAdvices;
using CYVIVO.APS.Kitting.PurchaseAdvices.Configs;
using CYVIVO.APS.Kitting.PurhcaseAdvices.Configs;

namespace CYVIVO.APS.Kitting.DbMigrations
{
    public class _20221021_000000_InitAPSKittingData : CYVIVO.Data.DbMigration.ManualDbMigration
    {
        public override string DbSetting
        {
            get
            {
                // Runs against the database named by ApsCoreEntityDataProvider's connection
                // string.
                return ApsCoreEntityDataProvider.ConnectionStringName;
            }
        }

        public override string Description
        {
            get
            {
                return "添加快码组初始数据。".L10N();
            }
        }

        public override ManualMigrationType Type
        {
            get
            {
                return ManualMigrationType.Init;
            }
        }

        /// <summary>
        /// Left empty, so reverting this migration removes no data.
        /// </summary>
        protected override void Down()
        {
            
        }

        protected override void Up()
        {
            RunCode(db =>
            {
                // Sets InvOrg to 1 only when it is null; an existing value is kept.
                if (AppRuntime.InvOrg == null)
                {
                    AppRuntime.InvOrg = 1;
                }

                #region 采购建议单号规则
                InitPurhcaseAdviceNoConfig();
                #endregion                
            });
        }
        /// <summary>
        /// 采购建议规则初始化
        /// </summary>
        private void InitPurhcaseAdviceNoConfig()
        {
            NumberRuleExtController numberRuleExtController = AppRuntime.Service.Resolve<NumberRuleExtController>();
            // Creates a distributed form number rule with prefix "P" and a YYMM date part.
            var numberRule = numberRuleExtController.CreateFormNoNumberRule("采购建议单编码生成规则", "P", DateFormat.YYMM,4,RuleType.Distributed);
            // Config is written only for a returned rule whose Id is not 0; a null or unsaved rule
            // results in no config.
            if (numberRule != null && numberRule.Id != 0)
            {
                PurchaseAdviceNoConfigValue configValue = new PurchaseAdviceNoConfigValue();
                configValue.NumberRuleId = numberRule.Id;                
                // Links the new number rule to PurchaseAdvice through its module config value.
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<PurchaseAdvice, PurhcaseAdviceNoConfig, PurchaseAdviceNoConfigValue>(configValue);
            }
        }
    }
}
