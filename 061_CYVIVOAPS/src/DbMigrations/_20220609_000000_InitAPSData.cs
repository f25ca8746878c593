/*
 * Manual InitData migration on the APS core connection that seeds document-number rules and their
 * module configs. Up runs inside RunCode, first giving AppRuntime.InvOrg the value 1 when it has
 * none, then calls seven private initializers. Each initializer resolves NumberRuleExtController
 * to create a named rule with its own prefix. Only if a rule with a nonzero Id comes back does it
 * resolve ConfigExtController and store that Id in a config value bound to an entity type. The
 * initializers share nothing but AppRuntime and do not use each other's results.
 */
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.ProcessTechRoutes.Configs;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProductionOrders.Configs;
using CYVIVO.Common;
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.ProcessTechs.Configs;
using System;

namespace CYVIVO.APS.DbMigrations
{
    /// <summary>
    /// DbSetting, Description and Type tell the migration runner which connection, label and
    /// migration kind apply.
    /// </summary>
    public class _20220609_000000_InitAPSData : ManualDbMigration
    {
        public override string DbSetting
        {
            get
            {
                // Same connection string name the item plan import uses for its per-row
                // transactions.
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
                return ManualMigrationType.InitData;
            }
        }

        protected override void Down()
        {
            
        }

        protected override void Up()
        {
            RunCode(db =>
            {
                // An InvOrg already set in the running app is kept; the initializers below always
                // run with InvOrg holding a value.
                if (!AppRuntime.InvOrg.HasValue)
                {
                    AppRuntime.InvOrg = 1;
                }

                #region 生成单号规则和配置

                // A rule that comes back null or with Id 0 only skips that initializer's config
                // step; the remaining initializers still run.
                InitProductOrderNoConfig();
                InitProdTaskNoConfig();
                InitProcessTechNoConfig();
                InitProcessTechRouteNoConfig();
                InitProcessTechRouteNodeNoConfig();
                InitMergeProOrderNoConfig();
                InitCombinedOrderCodeNoConfig();
                #endregion

            });
        }

        /// <summary>
        /// 初始化订单编码生成规则
        /// </summary>
        private void InitProductOrderNoConfig()
        {
            var numberRuleExtController = AppRuntime.Service.Resolve<NumberRuleExtController>();
            // Date-based form: prefix MO, DateFormat.yyyyMM, the integer 4 and
            // RuleType.EveryFormatYear; the plan, merge and combined-order rules use the same
            // five-argument form with their own prefix and integer.
            var numberRule = numberRuleExtController.CreateFormNoNumberRule("订单编码生成规则", "MO", DateFormat.yyyyMM, 4, RuleType.EveryFormatYear);
            // A null rule or one with Id 0 has no stored identity to reference, so the config is
            // left unset rather than pointing at Id 0.
            if (numberRule != null && numberRule.Id != 0)
            {
                var productOrderNoConfigValue = new ProductOrderNoConfigValue();
                productOrderNoConfigValue.NumberRuleId = numberRule.Id;
                // The generic arguments pick the owning entity (ProductOrder), the config type and
                // its value type; the value carries only NumberRuleId.
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<ProductOrder, ProductOrderNoConfig, ProductOrderNoConfigValue>(productOrderNoConfigValue);
            }
        }

        /// <summary>
        /// 初始化计划单号编码生成规则
        /// </summary>
        private void InitProdTaskNoConfig()
        {
            var numberRuleExtController = AppRuntime.Service.Resolve<NumberRuleExtController>();
            var numberRule = numberRuleExtController.CreateFormNoNumberRule("计划单号生成规则", "TO", DateFormat.yyyyMM, 5, RuleType.EveryFormatYear);
            if (numberRule != null && numberRule.Id != 0)
            {
                var planNoConfigValue = new PlanNoConfigValue();
                planNoConfigValue.NumberRuleId = numberRule.Id;
                // Stored under ProductOrder like the order number config, but as a PlanNoConfig
                // holding a separate rule Id, so the two numbers come from different rules.
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<ProductOrder, PlanNoConfig, PlanNoConfigValue>(planNoConfigValue);
            }
        }

        /// <summary>
        /// 初始化制程工艺编码生成规则
        /// </summary>
        private void InitProcessTechNoConfig()
        {
            var numberRuleExtController = AppRuntime.Service.Resolve<NumberRuleExtController>();
            // Three-argument form with no DateFormat or RuleType; the process tech, route and
            // route node rules all use it, with prefixes ZGY, ZR and ZN.
            var numberRule = numberRuleExtController.CreateFormNoNumberRule("制程工艺编码生成规则", "ZGY", 2);
            if (numberRule != null && numberRule.Id != 0)
            {
                var processNoConfigValue = new ProcessTechNoConfigValue();
                processNoConfigValue.NumberRuleId = numberRule.Id;
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<ProcessTech, ProcessTechNoConfig, ProcessTechNoConfigValue>(processNoConfigValue);
            }
        }

        /// <summary>
        /// 初始化制程工艺路线编码生成规则
        /// </summary>
        private void InitProcessTechRouteNoConfig()
        {
            var numberRuleExtController = AppRuntime.Service.Resolve<NumberRuleExtController>();
            var numberRule = numberRuleExtController.CreateFormNoNumberRule("制程工艺路线编码规则", "ZR", 2);
            if (numberRule != null && numberRule.Id != 0)
            {
                var processRouteNoConfigValue = new TechRouteNoConfigValue();
                processRouteNoConfigValue.NumberRuleId = numberRule.Id;
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<ProcessTechRoute, TechRouteNoConfig, TechRouteNoConfigValue>(processRouteNoConfigValue);
            }
        }

        /// <summary>
        /// 初始化制程路线节点编码生成规则
        /// </summary>
        private void InitProcessTechRouteNodeNoConfig()
        {
            var numberRuleExtController = AppRuntime.Service.Resolve<NumberRuleExtController>();
            var numberRule = numberRuleExtController.CreateFormNoNumberRule("制程路线节点编码规则", "ZN", 4);
            if (numberRule != null && numberRule.Id != 0)
            {
                var processRouteNoConfigValue = new TechRouteNodeNoConfigValue();
                processRouteNoConfigValue.NumberRuleId = numberRule.Id;
                // Registered under ProcessTechRoute, the same entity as the route numbering config
                // above, yet with its own rule Id.
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<ProcessTechRoute, TechRouteNodeNoConfig, TechRouteNodeNoConfigValue>(processRouteNoConfigValue);
            }
        }

        /// <summary>
        /// 初始化合单编码生成规则
        /// </summary>
        private void InitMergeProOrderNoConfig()
        {
            var numberRuleExtController = AppRuntime.Service.Resolve<NumberRuleExtController>();
            var numberRule = numberRuleExtController.CreateFormNoNumberRule("合单生成规则", "H", DateFormat.yyyyMM, 4, RuleType.EveryFormatYear);
            if (numberRule != null && numberRule.Id != 0)
            {
                var mergeProOrderNoConfigValue = new MergeProOrderNoConfigValue();
                mergeProOrderNoConfigValue.NumberRuleId = numberRule.Id;
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<ProductOrder, MergeProOrderNoConfig, MergeProOrderNoConfigValue>(mergeProOrderNoConfigValue);
            }
        }

        /// <summary>
        /// 初始化组合订单编码生成规则
        /// </summary>
        private void InitCombinedOrderCodeNoConfig()
        {
            var numberRuleExtController = AppRuntime.Service.Resolve<NumberRuleExtController>();
            // Prefix C with the same date format, integer and RuleType as the merge rule with
            // prefix H.
            var numberRule = numberRuleExtController.CreateFormNoNumberRule("组合订单生成规则", "C", DateFormat.yyyyMM, 4, RuleType.EveryFormatYear);
            if (numberRule != null && numberRule.Id != 0)
            {
                var cOdereConfigValue = new CombinedOrderCodeNoConfigValue();
                cOdereConfigValue.NumberRuleId = numberRule.Id;
                AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<ProductOrder, CombinedOrderCodeNoConfig, CombinedOrderCodeNoConfigValue>(cOdereConfigValue);
            }
        }
    } 
}
