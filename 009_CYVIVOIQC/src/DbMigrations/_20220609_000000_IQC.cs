/*
 * Manual RunOnce migration against the IQC connection that creates bill-number rules and binds
 * each rule to a bill type's NoConfig. Up does all of its work inside RunCode. It first gives
 * AppRuntime.InvOrg a value, then sets up rules for IQC bills, supplier ship bills, resident bills
 * and pick bills, in that order. Each Init method asks NumberRuleExtController for a form-number
 * rule with a name, a prefix and a yyMM date format. Only when a rule comes back does it store the
 * rule id in a new NoConfigValue and register that value through ConfigExtController. Down is
 * empty, so nothing is undone on rollback.
 */
using CYVIVO.Services;
using CYVIVO.Data.DbMigration;
using CYVIVO.Data;
using CYVIVO.Core.Common;
using CYVIVO.IQC.IqcBills;

namespace CYVIVO.IQC.DbMigrations
{
    internal class _20220609_000000_IQC : ManualDbMigration
    {
        public override string DbSetting => IqcEntityDataProvider.ConnectionStringName;
        public override string Description => "IQC单据数据库初始化";

        public override ManualMigrationType Type => ManualMigrationType.RunOnce;

        protected override void Down()
        {
        }

        protected override void Up()
        {
            RunCode(db =>
            {
                // When no inventory organisation is set, it is fixed to 1 before any rule or
                // config is created, so those calls run under that organisation.
                if (!AppRuntime.InvOrg.HasValue)
                {
                    AppRuntime.InvOrg = 1;
                }
                InitIqcBillNoConfig();
                InitSupplierBillNoConfig();
                InitResidentBillNoConfig();
                InitIqcPickBillNoConfig();
            });
        }

        private void InitIqcBillNoConfig()
        {
            var numberRule = AppRuntime.Service.Resolve<NumberRuleExtController>().CreateFormNoNumberRule("来料检验编码规则", "IQC"
                , CYVIVO.Common.Algorithm.DateFormat.yyMM);
            // A null rule skips registration, so no NoConfig is initialised for IQC bills in this
            // run.
            if (numberRule != null)
            {
                var noConfigValue = new CYVIVO.Common.Configs.CommonConfigs.NoConfigValue();
                noConfigValue.NumberRuleId = numberRule.Id;
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<IqcBill, CYVIVO.Common.Configs.CommonConfigs.NoConfig, CYVIVO.Common.Configs.CommonConfigs.NoConfigValue>(noConfigValue);
            }
        }

        private void InitSupplierBillNoConfig()
        {
            var numberRule = AppRuntime.Service.Resolve<NumberRuleExtController>().CreateFormNoNumberRule("供应商检验编码规则", "GF"
                , CYVIVO.Common.Algorithm.DateFormat.yyMM);
            if (numberRule != null)
            {
                var noConfigValue = new CYVIVO.Common.Configs.CommonConfigs.NoConfigValue();
                noConfigValue.NumberRuleId = numberRule.Id;
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<CYVIVO.IQC.IqcSupplierShipBills.SupplierShipBill, CYVIVO.Common.Configs.CommonConfigs.NoConfig, CYVIVO.Common.Configs.CommonConfigs.NoConfigValue>(noConfigValue);
            }
        }

        private void InitResidentBillNoConfig()
        {
            var numberRule = AppRuntime.Service.Resolve<NumberRuleExtController>().CreateFormNoNumberRule("驻厂检验编码规则", "ZC"
                , CYVIVO.Common.Algorithm.DateFormat.yyMM);
            if (numberRule != null)
            {
                var noConfigValue = new CYVIVO.Common.Configs.CommonConfigs.NoConfigValue();
                noConfigValue.NumberRuleId = numberRule.Id;
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<CYVIVO.IQC.ResidentBills.ResidentBill, CYVIVO.Common.Configs.CommonConfigs.NoConfig, CYVIVO.Common.Configs.CommonConfigs.NoConfigValue>(noConfigValue);
            }
        }

        private void InitIqcPickBillNoConfig()
        {
            // Unlike the other three rule calls, this one passes an extra argument of 3 to
            // CreateFormNoNumberRule.
            var numberRule = AppRuntime.Service.Resolve<NumberRuleExtController>().CreateFormNoNumberRule("来料挑选编码规则", "TX"
                , CYVIVO.Common.Algorithm.DateFormat.yyMM, 3);
            if (numberRule != null)
            {
                var noConfigValue = new CYVIVO.Common.Configs.CommonConfigs.NoConfigValue();
                noConfigValue.NumberRuleId = numberRule.Id;
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<CYVIVO.IQC.IqcPickBills.IqcPickBill, CYVIVO.Common.Configs.CommonConfigs.NoConfig, CYVIVO.Common.Configs.CommonConfigs.NoConfigValue>(noConfigValue);
            }
        }
    }
}
