/*
 * One-off initial-data migration on the recheck connection that creates the numbering rule for
 * recheck inspection bills and registers it as their number config. Up does all the work inside
 * RunCode, and Down does nothing, so rolling back does not remove the rule.
 */
using CYVIVO.Core.Common;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Algorithm;
using System;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;

namespace CYVIVO.Recheck.DbMigrations
{
    class _20220609_000000_Recheck : ManualDbMigration
    {
        public override string DbSetting => RecheckEntityDataProvider.ConnectionStringName;
        public override string Description => "超期复检初始化数据";
        public override ManualMigrationType Type => ManualMigrationType.InitialData;

        protected override void Down()
        {
        }

        protected override void Up()
        {
            RunCode(db =>
            {
                // An inventory org value must exist before the rule is created; 1 is used only
                // when none is set.
                if (!AppRuntime.InvOrg.HasValue) AppRuntime.InvOrg = 1;
                //超期复检编码规则
                InitRecheckBillNoConfig();
            });
        }
        private void InitRecheckBillNoConfig()
        {

            NumberRule numberRule1 = AppRuntime.Service.Resolve<NumberRuleExtController>().CreateFormNoNumberRule("超期复检编码规则", "RCI", DateFormat.Dot, 4);
            // When rule creation yields null, no number config is initialized.
            if (numberRule1 != null)
            {
                var valueModel = new NoConfigValue();
                valueModel.NumberRuleId = numberRule1.Id;
                // Puts the new rule's Id into a NoConfigValue and initializes it as the NoConfig
                // of RecheckInspBill.
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<RecheckInspBills.RecheckInspBill, NoConfig, NoConfigValue>(valueModel);
            }
        }
    }
}
