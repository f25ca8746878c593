/*
 * Manual database migration, run after deployment against the PQC connection, that sets up bill
 * numbering for the three PQC bill types: first, patrol and sampling inspection. Up first makes
 * sure an inventory organization is set. Then, for each bill type, it asks the number rule
 * controller to create a rule and, if one comes back, stores that rule's id in the bill type's
 * number config. The three helpers differ only in rule name, prefix and bill type.
 */
using System;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Services;
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Common;
using CYVIVO.PQC.FirstInspBills;
using CYVIVO.PQC.PatrolInspBills;
using CYVIVO.PQC.SamplingInspBills;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.PQC.DbMigrations
{
    class _20220609_000000_PQC : ManualDbMigration
    {
        public override string DbSetting => PqcEntityDataProvider.ConnectionStringName;

        public override string Description => "PQC单据数据库初始化";

        public override ManualMigrationType Type => ManualMigrationType.AfterDeployment;

        protected override void Down()
        {

        }

        protected override void Up()
        {
            // The db argument is not used; all the work goes through controllers resolved from the
            // service container.
            RunCode((db) =>
            {
                // With no inventory organization set, the code falls back to 1 so that the calls
                // below run with a value; an existing value is left as it is.
                if (!AppRuntime.InvOrg.HasValue)
                    AppRuntime.InvOrg = 1;
                InitFirstInspBillNoConfig();
                InitPatrolBillNoConfig();
                InitSamplingBillNoConfig();

            });
        }

        private void InitFirstInspBillNoConfig()
        {
            var numberRule = AppRuntime.Service.Resolve<NumberRuleExtController>().CreateFormNoNumberRule("首检编码规则", "SJ", DateFormat.yyMMdd, 3);
            // A null rule skips the config step, so this migration leaves first inspection bills
            // without a number config.
            if (numberRule != null)
            {
                // The config value only points at the new rule by its id. InitModuleConfig then
                // records it as the NoConfig for FirstInspBill.
                CommonConfigs.NoConfigValue value = new CommonConfigs.NoConfigValue();
                value.NumberRuleId = numberRule.Id;
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<FirstInspBill,CommonConfigs.NoConfig,CommonConfigs.NoConfigValue>(value);
            }
        }

        private void InitPatrolBillNoConfig()
        {
            var numberRule = AppRuntime.Service.Resolve<NumberRuleExtController>().CreateFormNoNumberRule("巡检编码规则", "XJ", DateFormat.yyMMdd, 3);
            // As with first inspection bills, a null rule means patrol bills get no number config
            // from this migration.
            if (numberRule != null)
            {
                CommonConfigs.NoConfigValue value = new CommonConfigs.NoConfigValue();
                value.NumberRuleId = numberRule.Id;
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<PatrolInspBill, CommonConfigs.NoConfig, CommonConfigs.NoConfigValue>(value);
            }
        }

        private void InitSamplingBillNoConfig()
        {
            var numberRule = AppRuntime.Service.Resolve<NumberRuleExtController>().CreateFormNoNumberRule("抽检编码规则", "CJ", DateFormat.yyMMdd, 3);
            // As with the other two bill types, a null rule means sampling bills get no number
            // config from this migration.
            if (numberRule != null)
            {
                CommonConfigs.NoConfigValue value = new CommonConfigs.NoConfigValue();
                value.NumberRuleId = numberRule.Id;
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<SamplingInspBill, CommonConfigs.NoConfig, CommonConfigs.NoConfigValue>(value);
            }
        }
    }
}
