/*
 * A manual migration of the New type that runs on the PDCA connection and sets up bill numbering
 * for improvements. Up first makes sure AppRuntime.InvOrg has a value. It then creates a
 * form-number rule and, if one is returned, registers that rule as the NoConfig value for
 * Improvement. Down does nothing, so this migration cannot be rolled back.
 */
using System;

using CYVIVO.Data.DbMigration;
using CYVIVO.Core.Common;
using CYVIVO.Common.NumberRules;
using CYVIVO.PDCA.Report;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Algorithm;
using CYVIVO.Common;
using CYVIVO.Data;

namespace CYVIVO.PDCA.DbMigrations
{
    class _20220609_000000_PDCA : ManualDbMigration
    {
        public override string DbSetting
        {
            get
            {
                return PdcaEntityDataProvider.ConnectionStringName;
            }
        }

        public override string Description
        {
            get { return "PDCA单据数据库初始化"; }
        }

        public override ManualMigrationType Type
        {
            get { return ManualMigrationType.New; }
        }

        protected override void Down()
        {
        }

        protected override void Up()
        {
            RunCode(db =>
            {
                // InvOrg is set to 1 only when it is null; an existing value is left as it is.
                if (AppRuntime.InvOrg == null) AppRuntime.InvOrg = 1;

                InitImprovementBillNoConfig();
            });
        }

        private void InitImprovementBillNoConfig()
        {
            // Asks NumberRuleExtController for a form-number rule with the prefix "GS", a
            // year-month-day date format and the argument 3, under RuleType.International.
            var rule = AppRuntime.Service.Resolve<NumberRuleExtController>().CreateFormNoNumberRule("质量改进管理编码规则",
             "GS", DateFormat.YearMonthDay, 3, RuleType.International);

            // When no rule comes back, the config step is skipped and Improvement gets no NoConfig
            // value from this migration.
            if (rule != null)
            {
                NoConfigValue value = new NoConfigValue();
                value.NumberRuleId = rule.Id;
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<Improvement, NoConfig, NoConfigValue>(value);
            }
        }
    }
}
