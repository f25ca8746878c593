/*
 * Initialization migration on the OQC connection that creates two bill numbering rules and binds
 * each one to a bill type's number config. The rule with prefix OQC goes to OobInspBill and the
 * rule with prefix FQC goes to ShippingInspBill; both use the same DateFormat.d8 and count
 * arguments. Up first ensures AppRuntime.InvOrg has a value and then runs the two setups in turn.
 * Down is empty.
 */
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.OQC.OobInspBills;
using CYVIVO.OQC.ShippingInspBills;

namespace CYVIVO.OQC.DbMigrations
{
    internal class _20220609_000000_OQC : ManualDbMigration
    {
        public override string DbSetting => OqcEntityDataProvider.ConnectionStringName;
        public override string Description => "OQC单据编码规则初始化";
        public override ManualMigrationType Type => ManualMigrationType.Initialization;

        protected override void Down()
        {
        }

        protected override void Up()
        {
            RunCode(db =>
            {
                // Assigns 1 only when AppRuntime.InvOrg has no value, so rule and config creation
                // run with one set.
                if (!AppRuntime.InvOrg.HasValue)
                    AppRuntime.InvOrg = 1;

                // 【编码配置】
                InitOqcInspBillNoConfig();
                // The two setups are independent, so a null rule in the first does not stop the
                // second.
                InitShippingInspBillNoConfig();
            });
        }

        /// <summary>初始化出货检验单编码配置。</summary>
        private void InitOqcInspBillNoConfig()
        {
            // 【编码规则】
            var numberRule = this.Resolve<NumberRuleExtController>().CreateFormNoNumberRule("出货检验编码规则", "OQC", DateFormat.d8, 3);
            // A null rule skips the config step, leaving that bill type without a number config
            // from this migration.
            if (numberRule != null)
            {
                var noConfigValue = new NoConfigValue { NumberRuleId = numberRule.Id };
                // The config value carries only the new rule's Id; InitModuleConfig binds it to
                // OobInspBill under NoConfig.
                this.Resolve<ConfigExtController>().InitModuleConfig<OobInspBill, NoConfig, NoConfigValue>(noConfigValue);
            }
        }

        /// <summary>初始化成品检验单编码配置。</summary>
        private void InitShippingInspBillNoConfig()
        {
            // 【编码规则】
            var numberRule = this.Resolve<NumberRuleExtController>().CreateFormNoNumberRule("成品检验编码规则", "FQC", DateFormat.d8, 3);
            if (numberRule != null)
            {
                var noConfigValue = new NoConfigValue { NumberRuleId = numberRule.Id };
                this.Resolve<ConfigExtController>().InitModuleConfig<ShippingInspBill, NoConfig, NoConfigValue>(noConfigValue);
            }
        }
    }
}
